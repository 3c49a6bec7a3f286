// Stand-in for the FastReport report engine: the report object model (objects, bands, pages, styles)
// with the members this project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FastReport.Data;
using FastReport.Format;
using FastReport.Utils;

namespace FastReport
{
    public interface IParent
    {
        void AddChild(Base child);
    }

    /// <summary>A collection that makes its owner the parent of each item added.</summary>
    public class OwnedCollection<T> : Collection<T> where T : Base
    {
        readonly Base owner;
        internal OwnedCollection(Base owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class ObjectCollection : OwnedCollection<Base> { internal ObjectCollection(Base owner) : base(owner) { } }
    public class BandCollection : OwnedCollection<BandBase> { internal BandCollection(Base owner) : base(owner) { } }

    public class Base
    {
        ObjectCollection childObjects;

        public Base() { childObjects = new ObjectCollection(this); }

        public string Name { get; set; } = "";
        public Base Parent { get; internal set; }
        public ObjectCollection ChildObjects => childObjects;
        public Report Report => this as Report ?? Parent?.Report;

        /// <summary>Every object below this one (the report tree, tables' columns/rows/cells included).</summary>
        public IEnumerable<Base> AllObjects => Children.SelectMany(c => new[] { c }.Concat(c.AllObjects));

        internal virtual IEnumerable<Base> Children => ChildObjects;

        public Base FindObject(string name) => AllObjects.FirstOrDefault(o => o.Name == name);

        public virtual void AddChild(Base child) => ChildObjects.Add(child);

        /// <summary>Gives the object a name unique in its report (type name + number), unless it already has one; does nothing outside a report.</summary>
        public void CreateUniqueName()
        {
            Report report = Report;
            if (report == null || Name != "" && report.AllObjects.Count(o => o.Name == Name) < 2)
                return;
            int n = 1;
            while (report.FindObject(GetType().Name + n) != null)
                n++;
            Name = GetType().Name + n;
        }

        /// <summary>A copy of the object (and of its children when deep), detached from any parent.</summary>
        internal virtual Base Clone(bool deep = true)
        {
            Base c = (Base)MemberwiseClone();
            c.Parent = null;
            c.childObjects = new ObjectCollection(c);
            if (deep)
                foreach (Base child in ChildObjects)
                    c.ChildObjects.Add(child.Clone());
            return c;
        }
    }

    public class ComponentBase : Base
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public bool Visible { get; set; } = true;
        public DockStyle Dock { get; set; }
        public Cursor Cursor { get; set; }
    }

    public class ReportComponentBase : ComponentBase
    {
        public Border Border { get; set; } = new Border();
        public Color FillColor { get; set; } = Color.Transparent;
        public bool CanGrow { get; set; }
        public bool GrowToBottom { get; set; }
        public Hyperlink Hyperlink { get; set; } = new Hyperlink();
        public string ClickEvent { get; set; }
        /// <summary>Name of a report style; applied when the report is loaded.</summary>
        public string Style { get; set; }
        public event EventHandler BeforePrint;

        public virtual void ApplyStyle(Style style)
        {
            if (style == null)
                return;
            Border = style.Border.Clone();
            FillColor = style.FillColor;
        }

        internal void OnBeforePrint() => BeforePrint?.Invoke(this, EventArgs.Empty);

        /// <summary>Fills the printed copy with data: evaluates the expressions of the object and its children.</summary>
        internal virtual void GetData(Report report)
        {
            if (!string.IsNullOrEmpty(Hyperlink.Expression))
                Hyperlink.Value = report.Evaluate(Hyperlink.Expression, null);
            foreach (ReportComponentBase child in ChildObjects.OfType<ReportComponentBase>())
                child.GetData(report);
        }

        internal override Base Clone(bool deep = true)
        {
            ReportComponentBase c = (ReportComponentBase)base.Clone(deep);
            c.Border = Border.Clone();
            c.Hyperlink = Hyperlink.Clone();
            return c;
        }
    }

    public class BandBase : ReportComponentBase, IParent { }
    public class ReportTitleBand : BandBase { }
    public class PageHeaderBand : BandBase { }
    public class PageFooterBand : BandBase { }
    public class ReportSummaryBand : BandBase { }

    /// <summary>Printed when its Condition (e.g. "[ds.Column]") changes while its nested DataBand runs through the rows.</summary>
    public class GroupHeaderBand : BandBase
    {
        public string Condition { get; set; }
    }

    public class DataBand : BandBase
    {
        DataSourceBase dataSource;

        public DataBand() { Bands = new BandCollection(this); }

        /// <summary>The data source set, or else the one of the report named by DataSourceName (the .frx attribute).</summary>
        public DataSourceBase DataSource { get => dataSource ?? Report?.GetDataSource(DataSourceName ?? ""); set => dataSource = value; }
        internal string DataSourceName { get; set; }
        public bool KeepDetail { get; set; }
        public bool KeepTogether { get; set; }
        /// <summary>Nested (detail) bands, printed for each row of this band.</summary>
        public BandCollection Bands { get; private set; }

        internal override IEnumerable<Base> Children => ChildObjects.Concat(Bands);

        public override void AddChild(Base child)
        {
            if (child is DataBand band)
                Bands.Add(band);
            else
                base.AddChild(child);
        }

        internal override Base Clone(bool deep = true)
        {
            DataBand c = (DataBand)base.Clone(deep);
            c.Bands = new BandCollection(c);
            return c;
        }
    }

    public class ReportPage : Base, IParent
    {
        bool landscape;

        /// <summary>Turning the page swaps paper width and height.</summary>
        public bool Landscape
        {
            get => landscape;
            set
            {
                if (value != landscape)
                    (PaperWidth, PaperHeight) = (PaperHeight, PaperWidth);
                landscape = value;
            }
        }

        /// <summary>Paper size and margins in millimetres.</summary>
        public float PaperWidth { get; set; } = 210;
        public float PaperHeight { get; set; } = 297;
        public float LeftMargin { get; set; } = 10;
        public float RightMargin { get; set; } = 10;
        public float TopMargin { get; set; } = 10;
        public float BottomMargin { get; set; } = 10;

        /// <summary>When handled, the page prints what the handler shows through Report.Engine instead of its bands.</summary>
        public event EventHandler ManualBuild;

        internal bool HasManualBuild => ManualBuild != null;
        internal void OnManualBuild() => ManualBuild(this, EventArgs.Empty);
    }

    /// <summary>Prints the bands of another page in its place.</summary>
    public class SubreportObject : ReportComponentBase
    {
        public ReportPage ReportPage { get; set; }
    }

    public class TextObjectBase : ReportComponentBase
    {
        public string Text { get; set; } = "";
        public FormatBase Format { get; set; }
        public Padding Padding { get; set; }

        internal override void GetData(Report report)
        {
            base.GetData(report);
            Text = report.Evaluate(Text, Format);
        }
    }

    public class TextObject : TextObjectBase
    {
        public HorzAlign HorzAlign { get; set; }
        public VertAlign VertAlign { get; set; }
        public Font Font { get; set; } = new Font("Arial", 10);
        public Color TextColor { get; set; } = Color.Black;
        public bool AutoWidth { get; set; }

        public override void ApplyStyle(Style style)
        {
            base.ApplyStyle(style);
            if (style == null)
                return;
            Font = style.Font;
            TextColor = style.TextColor;
        }
    }

    public class CheckBoxObject : ReportComponentBase
    {
        public CheckedSymbol CheckedSymbol { get; set; }
        public UncheckedSymbol UncheckedSymbol { get; set; }
        public bool Checked { get; set; }
    }

    public class Hyperlink
    {
        public HyperlinkKind Kind { get; set; }
        public string Expression { get; set; }
        /// <summary>The Expression's value in a printed object.</summary>
        public string Value { get; set; }
        internal Hyperlink Clone() => (Hyperlink)MemberwiseClone();
    }

    public class Border
    {
        public BorderLines Lines { get; set; }
        public Color Color { get; set; } = Color.Black;
        internal Border Clone() => (Border)MemberwiseClone();
    }

    /// <summary>A named set of appearance settings (the .frx &lt;Styles&gt;), copied onto objects by ApplyStyle.</summary>
    public class Style
    {
        public string Name { get; set; }
        public Border Border { get; set; } = new Border();
        public Font Font { get; set; } = new Font("Arial", 10);
        public Color TextColor { get; set; } = Color.Black;
        public Color FillColor { get; set; } = Color.Transparent;
    }

    public enum HorzAlign { Left, Center, Right }
    public enum VertAlign { Top, Center, Bottom }
    [Flags] public enum BorderLines { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }
    public enum CheckedSymbol { Check, Plus }
    public enum UncheckedSymbol { None, Minus }
    public enum HyperlinkKind { URL, Custom }

    // Designer-only settings (EditReportForm's hidden "config" component): plain settable values.
    [Flags] public enum PreviewButtons { None = 0, Print = 1, Find = 2, Zoom = 4, PageSetup = 8, Navigator = 16 }

    public class PreviewSettings
    {
        public PreviewButtons Buttons { get; set; }
        public Icon Icon { get; set; }
        public string Text { get; set; }
    }

    public class ReportSettings
    {
        public bool ShowPerformance { get; set; }
    }

    public class EnvironmentSettings : System.ComponentModel.Component
    {
        public Design.DesignerSettings DesignerSettings { get; set; }
        public Export.Email.EmailSettings EmailSettings { get; set; }
        public PreviewSettings PreviewSettings { get; set; }
        public ReportSettings ReportSettings { get; set; }
        public UIStyle UIStyle { get; set; }
    }
}

namespace FastReport.Design
{
    public class DesignerRestrictions { }

    public class DesignerSettings
    {
        public object ApplicationConnection { get; set; }
        public System.Drawing.Font DefaultFont { get; set; }
        public System.Drawing.Icon Icon { get; set; }
        public DesignerRestrictions Restrictions { get; set; }
        public string Text { get; set; }
    }
}

namespace FastReport.Export.Email
{
    public class EmailSettings
    {
        public string Address { get; set; }
        public string Host { get; set; }
        public string MessageTemplate { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
    }
}

namespace FastReport.Utils
{
    public static class Units
    {
        /// <summary>Report units (pixels at 96 dpi) per centimetre.</summary>
        public const float Centimeters = 37.8f;
    }

    public enum UIStyle { Office2007Black }
}
