// Stands in for the maker's UI library (Cyronex.UI.Actions): commands shared by menu items, tool buttons
// and buttons, which take over the action's text, image, tooltip, shortcut and enabled state.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cyronex.UI.Actions
{
    public class Action : Component
    {
        private readonly List<Component> targets = new List<Component>();
        private string text, toolTipText;
        private Image image;
        private Keys shortcutKeys;
        private bool enabled = true;

        internal ActionList List { get; set; }

        public event EventHandler Execute;

        public string Text { get { return text; } set { text = value; UpdateTargets(); } }
        public string ToolTipText { get { return toolTipText; } set { toolTipText = value; UpdateTargets(); } }
        public Image Image { get { return image; } set { image = value; UpdateTargets(); } }
        public Keys ShortcutKeys { get { return shortcutKeys; } set { shortcutKeys = value; UpdateTargets(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; UpdateTargets(); } }

        /// <summary>False also while the whole list is disabled.</summary>
        internal bool IsEnabled { get { return enabled && (List == null || List.Enabled); } }

        /// <summary>Raises Execute, unless the action is disabled.</summary>
        public void DoExecute()
        {
            if (IsEnabled && Execute != null)
                Execute(this, EventArgs.Empty);
        }

        internal void AddTarget(Component target)
        {
            targets.Add(target);
            if (target is ToolStripItem item)
                item.Click += (s, e) => DoExecute();
            else if (target is Control control)
                control.Click += (s, e) => DoExecute();
            UpdateTargets();
        }

        internal void UpdateTargets()
        {
            foreach (Component target in targets)
            {
                if (target is ToolStripItem item)
                {
                    if (text != null) item.Text = text;
                    if (toolTipText != null) item.ToolTipText = toolTipText;
                    if (image != null) item.Image = image;
                    if (item is ToolStripMenuItem menuItem)
                        menuItem.ShortcutKeys = shortcutKeys;
                    item.Enabled = IsEnabled;
                }
                else if (target is Control control)
                {
                    if (text != null) control.Text = text;
                    control.Enabled = IsEnabled;
                }
            }
        }
    }

    public class ActionCollection : Collection<Action>
    {
        private readonly ActionList owner;

        internal ActionCollection(ActionList owner) { this.owner = owner; }

        protected override void InsertItem(int index, Action item)
        {
            base.InsertItem(index, item);
            item.List = owner;
            item.UpdateTargets();
        }
    }

    /// <summary>
    /// Binds actions to items, and runs an action on its shortcut keys while the container form has
    /// the focus (its menu and toolbar may be hidden).
    /// </summary>
    public class ActionList : Component, ISupportInitialize
    {
        private ContainerControl containerControl;
        private bool enabled = true;

        public ActionList()
        {
            Actions = new ActionCollection(this);
        }

        public ActionCollection Actions { get; private set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                foreach (Action action in Actions)
                    action.UpdateTargets();
            }
        }

        public ContainerControl ContainerControl
        {
            get { return containerControl; }
            set
            {
                if (containerControl != null)
                    containerControl.KeyDown -= Container_KeyDown;
                containerControl = value;
                if (containerControl is Form form)
                    form.KeyPreview = true;
                if (containerControl != null)
                    containerControl.KeyDown += Container_KeyDown;
            }
        }

        public void SetAction(Component target, Action action)
        {
            if (action.List == null)
                action.List = this;
            action.AddTarget(target);
        }

        private void Container_KeyDown(object sender, KeyEventArgs e)
        {
            foreach (Action action in Actions)
            {
                if (action.ShortcutKeys != Keys.None && action.ShortcutKeys == e.KeyData && action.IsEnabled)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    action.DoExecute();
                    return;
                }
            }
        }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
