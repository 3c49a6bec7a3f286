// Stands in for the maker's UI library (Cyronex.UI.Docking, after DockPanelSuite's idea): a DockContent
// shown in a DockPanel becomes an MDI child of the panel's form, shown maximized like a document tab.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cyronex.UI.Docking
{
    public enum DocumentStyle { DockingMdi, DockingWindow, DockingSdi, SystemMdi }

    [Flags]
    public enum DockAreas { Float = 1, DockLeft = 2, DockRight = 4, DockTop = 8, DockBottom = 16, Document = 32 }

    /// <summary>The area whose form hosts the shown contents as MDI children; it stays out of their way.</summary>
    public class DockPanel : Control
    {
        public DockContent ActiveAutoHideContent { get; set; }
        public bool AllowEndUserNestedDocking { get; set; }
        public Color DockBackColor { get { return BackColor; } set { BackColor = value; } }
        public DocumentStyle DocumentStyle { get; set; }
        public bool ShowDocumentIcon { get; set; }
        public DockPanelSkin Skin { get; set; } = new DockPanelSkin();

        internal void Add(DockContent content)
        {
            Form host = FindForm();
            host.IsMdiContainer = true;
            // The MDI client takes the panel's place.
            Visible = false;
            content.MdiParent = host;
            content.WindowState = FormWindowState.Maximized;
        }
    }

    public class DockContent : Form
    {
        public bool AllowEndUserDocking { get; set; } = true;
        public bool CloseButton { get; set; } = true;
        public bool CloseButtonVisible { get; set; } = true;
        public DockAreas DockAreas { get; set; } = DockAreas.Document;
        public DockPanel DockPanel { get; private set; }

        public void Show(DockPanel dockPanel)
        {
            DockPanel = dockPanel;
            dockPanel.Add(this);
            Show();
            Activate();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A content without a close button is closed only with its host.
            if (!CloseButton && e.CloseReason == CloseReason.UserClosing)
                e.Cancel = true;
            base.OnFormClosing(e);
        }
    }

    // Colour settings of the skin; this stand-in draws no tabs, so they are only kept.
    public class DockPanelSkin
    {
        public AutoHideStripSkin AutoHideStripSkin { get; set; }
        public DockPaneStripSkin DockPaneStripSkin { get; set; }
    }

    public class AutoHideStripSkin
    {
        public DockPanelGradient DockStripGradient { get; set; }
        public TabGradient TabGradient { get; set; }
    }

    public class DockPaneStripSkin
    {
        public DockPaneStripGradient DocumentGradient { get; set; }
        public DockPaneStripToolWindowGradient ToolWindowGradient { get; set; }
    }

    public class DockPanelGradient
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public LinearGradientMode LinearGradientMode { get; set; }
    }

    public class TabGradient : DockPanelGradient
    {
        public Color TextColor { get; set; }
    }

    public class DockPaneStripGradient
    {
        public DockPanelGradient DockStripGradient { get; set; }
        public TabGradient ActiveTabGradient { get; set; }
        public TabGradient InactiveTabGradient { get; set; }
    }

    public class DockPaneStripToolWindowGradient : DockPaneStripGradient
    {
        public TabGradient ActiveCaptionGradient { get; set; }
        public TabGradient InactiveCaptionGradient { get; set; }
    }
}
