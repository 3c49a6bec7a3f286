/*
 * Renders one report column's cell for each tree node, and defines the per-node data object that
 * supplies values, fonts, images and row painting. Draw asks the NodeHelper stored in node.Tag for
 * the label, fills a NodeDrawEventArgs, and lets external handlers and then the helper adjust it.
 * Unless a DrawItem handler clears DefaultDraw, it then paints the background, focus rectangle,
 * optional image and text. In the first visible column it first lets the helper paint or veto the
 * whole row. MeasureSize reads the label with a size-measure reason through the same font lookup,
 * and extension helpers do the low-level drawing on a DrawContext.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Cyronex.UI;
using Cyronex.UI.Tree;
using Cyronex.UI.Tree.NodeControls;
using System.Linq;

namespace MXreport.ReportDataView
{

    #region Node Controls
    internal class NodeDisplayControl : ReportNodeControl
    {
        /// <summary>
        /// Pixels reserved for the node image in the first column: added to the measured width and
        /// cut from the left of the text bounds in Draw.
        /// </summary>
        private static int imageWidth = 20;
        private static Dictionary<Color, System.Drawing.Brush> _brushes = new Dictionary<Color, Brush>();
        /// <summary>
        /// Fixed part of the text flags; SetFormatFlags starts again from this value each time, so
        /// an old alignment or trimming flag never lingers after a change.
        /// </summary>
        private TextFormatFlags _baseFormatFlags;
        private TextFormatFlags _formatFlags;
        private Pen _focusPen;
        private StringFormat _format;
        private Font _font;
        private HorizontalAlignment _textAlign;
        private StringTrimming _trimming;
        private System.Boolean _showImage;

        private bool _displayHiddenContentInToolTip = true;

        public NodeDisplayControl(ReportColumn column)
        {
            this.Column = column;
            this.IncrementalSearchEnabled = true;
            _focusPen = new Pen(Color.Black);
            _focusPen.DashStyle = DashStyle.Dot;
            // _format must exist before SetFormatFlags and the Trimming setter run, because both
            // write its Alignment and Trimming.
            _format = new StringFormat(StringFormatFlags.FitBlackBox
                                        | StringFormatFlags.MeasureTrailingSpaces
                                        | StringFormatFlags.LineLimit
                                        | StringFormatFlags.NoClip);

            _baseFormatFlags = TextFormatFlags.PreserveGraphicsClipping
                                | TextFormatFlags.PreserveGraphicsTranslateTransform;
            this.SetFormatFlags();
            this.LeftMargin = 0;
            // Going through the property rebuilds the flags, so ellipsis trimming reaches the
            // TextRenderer flags that Draw uses.
            this.Trimming = StringTrimming.EllipsisCharacter;
            this.UseCompatibleTextRendering = true;
        }

        /// <summary>
        /// Keeps the StringFormat and the TextFormatFlags in step with TextAlign and Trimming; Draw
        /// renders with _formatFlags.
        /// </summary>
        private void SetFormatFlags()
        {
            _format.Alignment = TextHelper.TranslateAligment(this.TextAlign);
            _format.Trimming = this.Trimming;
            _formatFlags = _baseFormatFlags
                            | TextHelper.TranslateAligmentToFlag(this.TextAlign)
                            | TextHelper.TranslateTrimmingToFlag(this.Trimming);
            // Vertical centring is always added, so text sits in the middle of the row bounds.
            _formatFlags = _formatFlags | TextFormatFlags.VerticalCenter;
        }

        /// <summary>
        /// Represents font of the node. Can be <c>null</c>. In this case the default control font is used.
        /// </summary>
        public Font Font
        {
            // A null backing field stands for the default, so callers never get null back.
            get
            {
                if (_font == null)
                    return Control.DefaultFont;
                return _font;
            }
            set
            {
                // Assigning the default font stores null, so ShouldSerializeFont reports false and
                // the designer does not persist it.
                if (value == Control.DefaultFont)
                    _font = null;
                else
                    _font = value;
            }
        }

        protected bool ShouldSerializeFont()
        {
            return _font != null;
        }

        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlign
        {
            get { return _textAlign; }
            // Each change rebuilds the format flags, so the next Draw uses the new alignment.
            set
            {
                _textAlign = value;
                this.SetFormatFlags();
            }
        }

        [DefaultValue(StringTrimming.None)]
        public StringTrimming Trimming
        {
            get { return _trimming; }
            set
            {
                _trimming = value;
                this.SetFormatFlags();
            }
        }

        [DefaultValue(false)]
        public bool ShowImage
        {
            get { return _showImage; }
            set { _showImage = value; }
        }

        [DefaultValue(true)]
        public bool DisplayHiddenContentInToolTip
        {
            get { return _displayHiddenContentInToolTip; }
            set { _displayHiddenContentInToolTip = value; }
        }

        System.Boolean _useCompatibleTextRendering;
        [DefaultValue(false)]
        public bool UseCompatibleTextRendering
        {
            get { return _useCompatibleTextRendering; }
            set { _useCompatibleTextRendering = value; }
        }

        /// <summary>
        /// When true, FormatLabel keeps only the first line of a multi-line value and appends an
        /// ellipsis.
        /// </summary>
        [DefaultValue(false)]
        public bool TrimMultiLine { get; set; }

        System.Boolean _incrementalSearchEnabled;
        [DefaultValue(false)]
        public bool IncrementalSearchEnabled
        {
            get { return _incrementalSearchEnabled; }
            set { _incrementalSearchEnabled = value; }
        }

        /// <summary>
        /// Calculates the preffered size of the label. Size is the size of the text + size of the image
        /// </summary>
        /// <param name="node">Item</param>
        /// <returns>Size in pixels</returns>
        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            // The label is fetched with the ForSizeMeasure reason, so the helper can return a
            // different value for layout than for display.
            return this.GetLabelSize(node, context);
        }

        protected Size GetLabelSize(TreeNodeAdv node, DrawContext context)
        {
            return this.GetLabelSize(node, context, this.GetLabel(node, NodeGetValueReason.ForSizeMeasure));
        }

        /// <summary>
        /// Starts from the context font and lets the node's helper replace it; the base NodeHelper
        /// leaves it unchanged.
        /// </summary>
        protected Font GetDrawingFont(TreeNodeAdv node, DrawContext context)
        {
            Font font = context.Font;
            this.GetTextFont(node.Helper(), ref font);
            return font;
        }

        /// <summary>
        /// With UseCompatibleTextRendering, TextRenderer measures; otherwise Graphics.MeasureString
        /// measures and fractional sizes are rounded up, e.g. 42.1 x 13.2 becomes 43 x 14.
        /// </summary>
        protected Size GetLabelSize(TreeNodeAdv node, DrawContext context, string label)
        {
            PerformanceAnalyzer.Start("GetLabelSize");
            CheckThread();
            Font font = this.GetDrawingFont(node, context);
            Size size = Size.Empty;
            if (this.UseCompatibleTextRendering)
                size = TextRenderer.MeasureText(label, font);
            else
            {
                SizeF sizeF = context.Graphics.MeasureString(label, font);
                size = new Size((int)Math.Ceiling(sizeF.Width), (int)Math.Ceiling(sizeF.Height));
            }
            PerformanceAnalyzer.Finish("GetLabelSize");
            // Image space is added only in the first column, matching the shift Draw applies to
            // the text bounds there.
            if (this.ShowImage && IsFirstColumn)
            {
                size.Width += imageWidth;
            }
            // Size.IsEmpty holds only when width and height are both 0; the fallback uses this
            // control's Font property, not the node's drawing font.
            return size.IsEmpty ? new Size(10, Font.Height) : size;
        }

        public bool IsFirstVisibleColumn
        {
            // OnDrawRow runs only when this is true, so each row gets its row-level painting once.
            get { return this.Parent.FirstVisibleColumn == this.ParentColumn; }
        }

        public bool IsFirstColumn
        {
            // Uses the first column regardless of visibility; this decides where image space is
            // reserved.
            get { return this.Parent.Columns.First() == this.ParentColumn; }
        }

        public event EventHandler<NodeBeforeDrawEventArgs> BeforeDrawItem;
        private void OnBeforeDrawItem(NodeBeforeDrawEventArgs e)
        {
            // External handlers run before the node's helper, so the helper sees their changes and
            // can override them.
            if (this.BeforeDrawItem != null)
                this.BeforeDrawItem(this, e);
            e.Node.Helper().BeforeDrawItem(this, e);
        }

        public event EventHandler<NodeDrawEventArgs> DrawItem;
        private void OnDrawItem(NodeDrawEventArgs e)
        {
            if (this.DrawItem != null)
                this.DrawItem(this, e);
            e.Node.Helper().DrawItem(this, e);
        }

        private Color GetTextColor(DrawContext context)
        {
            // A disabled context wins over any selection state.
            if (!context.Enabled)
                return SystemColors.GrayText;
            switch (context.DrawSelection)
            {
                case DrawSelectionMode.Active:
                case DrawSelectionMode.FullRowSelect:
                    return SystemColors.HighlightText;
                case DrawSelectionMode.Inactive:
                    return SystemColors.ControlText;
            }
            return SystemColors.WindowText;
        }

        private System.Drawing.Brush GetBackgroundBrush(DrawContext context)
        {
            // Unselected cells get the window brush; an inactive selection gets the InactiveBorder
            // system brush.
            switch (context.DrawSelection)
            {
                case DrawSelectionMode.Active:
                case DrawSelectionMode.FullRowSelect:
                    return SystemBrushes.Highlight;
                case DrawSelectionMode.Inactive:
                    return SystemBrushes.InactiveBorder;
            }
            return SystemBrushes.Window;
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            // The cell whose editor is open for the current node is not painted, so the editor is
            // not drawn over.
            if (context.CurrentEditorOwner == this && node == this.Parent.CurrentNode)
                return;
            // If the helper clears defaultDraw, this column's cell is skipped for the row;
            // OnDrawRow has also set the Graphics clip to the row rectangle.
            if(this.IsFirstVisibleColumn)
            {
                if (!this.OnDrawRow(node, context))
                    return;
            }
            // Label, colours, brush and image are set before BeforeDrawItem, so its handlers can
            // change any of them; bounds are set only afterwards.
            NodeDrawEventArgs args = new NodeDrawEventArgs(node, context, this.IsFirstColumn);
            args.Font = context.Font;
            args.Text = this.GetLabel(node, NodeGetValueReason.ForDisplay);
            args.TextColor = this.GetTextColor(context);
            args.BackgroundBrush = this.GetBackgroundBrush(context);
            args.Image = GetImage(node);
            args.ReportColumn = this.Column;
            args.DrawFocus = context.DrawFocus;
            args.DrawSelection = context.DrawSelection;
            this.OnBeforeDrawItem(args);
            // Text bounds start one pixel lower and are one pixel shorter, while the focus
            // rectangle covers the full cell; e.g. cell (0,20,100,18) gives text (0,21,100,17) and
            // focus (0,20,100,18).
            args.Bounds = new Rectangle(context.Bounds.Left, context.Bounds.Top + 1, context.Bounds.Width, context.Bounds.Height - 1);
            args.FocusRect = new Rectangle(args.Bounds.X, context.Bounds.Y, args.Bounds.Width, context.Bounds.Height);
            OnDrawItem(args);
            // A DrawItem handler that sets DefaultDraw to false takes over the whole cell,
            // background included.
            if(!args.DefaultDraw)
                return;
            context.DrawBackground(args.BackgroundBrush, args.Bounds);
            if (context.DrawFocus)
                context.DrawFocusRect(args.FocusRect);
            if (this.ShowImage && IsFirstColumn)
            {
                // The text is shifted right by imageWidth even when the helper returns no image,
                // so first-column text stays aligned.
                args.Bounds = new Rectangle(args.Bounds.Left + imageWidth, args.Bounds.Top,
                                            args.Bounds.Width - imageWidth, args.Bounds.Height);
                if (args.Image != null)
                {
                    // DrawImage places the image 2 pixels in from the context bounds' top-left
                    // corner, inside the reserved strip.
                    context.DrawImage(args.Image);
                }
            }
            // Text is drawn with TextRenderer whichever measuring method
            // UseCompatibleTextRendering selected.
            TextRenderer.DrawText(context.Graphics, args.Text, args.Font, args.Bounds, args.TextColor, _formatFlags);
        }

        private static Brush GetBrush(Color color)
        {
            Brush brush;
            if (_brushes.ContainsKey(color))
                brush = _brushes[color];
            else
            {
                brush = new SolidBrush(color);
                _brushes.Add(color, brush);
            }
            return brush;
        }

        /// <summary>
        /// Gets the cell value of the Column of current node.
        /// Node into which the data will be placed must have the node passed as parameter
        /// all methods that rely on node data will fail if node tag is not set
        /// </summary>
        /// <param name="node"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public object GetValue(TreeNodeAdv node, NodeGetValueReason reason)
        {
            // The value for this column and reason comes from the node's NodeHelper.
            return node.Helper().GetValue(this.Column, reason);
        }

        /// <summary>
        /// Returns a string that is what is supposed to be rendered in the node
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public string GetLabel(TreeNodeAdv node, NodeGetValueReason reason)
        {
            // A node without a Tag, or a null value, yields an empty string.
            if (node != null && node.Tag != null)
            {
                object val = this.GetValue(node, reason);
                if (val != null)
                    return this.FormatLabel(val);
            }
            return string.Empty;
        }

        protected virtual String FormatLabel(Object obj)
        {
            // Only '\n' splits lines, e.g. "Total\nNet" becomes "Total..."; a single-line value is
            // returned unchanged, and a null ToString result passes through as null.
            String s = obj.ToString();
            if (TrimMultiLine && s != null)
            {
                // Change multi-line columns to first line
                String[] splits = s.Split(new Char[] { '\n' });
                if (splits.Length > 1)
                    return splits[0] + "...";
            }
            return s;
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first; the pen and StringFormat were created by this instance.
            base.Dispose(disposing);
            if (disposing)
            {
                _focusPen.Dispose();
                _format.Dispose();
            }
        }

        private NodeHelper GetNodeData(TreeNodeAdv node)
        {
            Debug.Assert(node.Tag is NodeHelper);
            return node.Tag as NodeHelper;
        }

        private void GetTextFont(NodeHelper node, ref Font font)
        {
            node.GetTextFont(this, this.Column, ref font);
        }

        private static Image GetImage(TreeNodeAdv node)
        {
            return node.Helper().GetImage();
        }

        #region Display Data Related methods

        protected virtual bool OnDrawRow(TreeNodeAdv node, DrawContext context)
        {
            // Row width is the sum of the visible column widths, or the tree's width if that is
            // larger, e.g. columns of 120 and 80 in a 300-pixel tree give 300.
            int rowWidth = this.Parent.Columns
                                .Where((TreeColumn c) => c.IsVisible)
                                .Sum((TreeColumn c) => c.Width);

            rowWidth = (Parent.Width > rowWidth) ? Parent.Width : rowWidth;
            // The row starts at Indent times node level and spans the computed width; the clip is
            // set to it before the helper may paint.
            context.Bounds = new Rectangle(this.Parent.Indent * node.Level, context.Bounds.Top, rowWidth, context.Bounds.Height);
            context.Graphics.SetClip(context.Bounds);
            bool defaultDraw = true;
            (node.Tag as NodeHelper).DrawRow(context, ref defaultDraw);
            return defaultDraw;
        }
        #endregion

    }
    #endregion // #region Node Controls

    /// <summary>
    /// Data Item that can be attached as Tag to TreeNodeAdv
    /// </summary>
    internal partial class NodeHelper
    {
        /// <summary>
        /// Set by AddChild; TreeDataModel.GetPath climbs these links to the root.
        /// </summary>
        internal NodeHelper ParentNode { get; set; }
        internal SmartRow Row { get; set; }

        protected static readonly string strRefreshRequires = ".....";

        #region Constructors

        /// <summary>
        /// TreeDataModel builds its root with a null row.
        /// </summary>
        internal NodeHelper(SmartRow row)
        {
            this.Row = row;
        }

        private List<NodeHelper> children = new List<NodeHelper>();
        internal List<NodeHelper> Children
        {
            get { return children; }
            // Replacing the list does not set ParentNode on the new items; only AddChild does.
            set { children = value; }
        }

        /// <summary>
        /// Sets the back link GetPath relies on; it raises no model event, which
        /// TreeDataModel.OnNodeInserted does separately.
        /// </summary>
        internal void AddChild(NodeHelper child)
        {
            children.Add(child);
            child.ParentNode = this;
        }

        /// <summary>
        /// A node with no children counts as a leaf.
        /// </summary>
        internal bool IsLeaf { get { return this.Children.Count == 0; } }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// The base paints no row and leaves cell drawing on; an override can paint the row and set
        /// defaultDraw to false to skip this column's cell.
        /// </summary>
        internal virtual void DrawRow(DrawContext context, ref bool defaultDraw)
        {
            defaultDraw = true;
        }

        /// <summary>
        /// Leaving font untouched keeps the context font.
        /// </summary>
        internal virtual void GetTextFont(object sender, ReportColumn column, ref Font font)
        {
        }

        internal virtual void BeforeDrawItem(object sender, NodeBeforeDrawEventArgs e)
        {
        }

        internal virtual void DrawItem(object sender, NodeDrawEventArgs e)
        {
        }

        /// <summary>
        /// Splits the column width evenly among the cells of the extender's last header row, e.g.
        /// width 300 and 4 cells give 75-pixel cells, so x = 160 maps to index 2.
        /// </summary>
        internal virtual ColumnHeaderCell GetExtenderCellAt(ReportColumn column, int columnWidth, int x)
        {
            if (column.Extender == null || column.Extender.HeaderRows == null || column.Extender.HeaderRows.Count == 0)
                return null;
            // A width of 0 is rejected here; x equal to columnWidth yields index cnt, and an empty
            // row gives an infinite cell width and index 0, both turned into null by the bounds
            // check below.
            if (x < 0 || x > columnWidth || columnWidth == 0)
                return null;
            var headerCells = column.Extender.HeaderRows.Last().Cells;
            int cnt = headerCells.Count;
            float cellWidth = (float)columnWidth / (float)cnt;
            int ind = (int)(x / cellWidth);
            if (ind >= 0 && ind < headerCells.Count)
                return headerCells[ind];
            return null;
        }

        /// <summary>
        /// Base nodes have no image; Draw still reserves the image strip when ShowImage is set.
        /// </summary>
        internal virtual Image GetImage()
        {
            return null;
        }
        #endregion

    }

    public static class NodeHelperUtils
    {
        internal static NodeHelper Helper(this TreeNodeAdv node)
        {
            // Returns null when Tag is missing or is not a NodeHelper, so callers that use the
            // result need a helper-tagged node.
            return node.Tag as NodeHelper;
        }
    }

    /// <summary>
    /// Mutable cell description that Draw fills and BeforeDrawItem handlers may adjust; Node and
    /// IsFirstVisibleColumn are fixed at construction.
    /// </summary>
    internal class NodeBeforeDrawEventArgs : System.EventArgs
    {
        internal NodeBeforeDrawEventArgs(TreeNodeAdv node, bool isFirstVisibleColumn)
        {
            this.Node = node;
            this.IsFirstVisibleColumn = isFirstVisibleColumn;
        }
        private ReportColumn reportColumn;
        public ReportColumn ReportColumn
        {
            get { return reportColumn; }
            set { reportColumn = value; }
        }

        Font font;
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        Brush backgroundBrush;
        public Brush BackgroundBrush
        {
            get { return backgroundBrush; }
            set { backgroundBrush = value; }
        }

        Color textColor;
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        Image image;
        public Image Image
        {
            get { return image; }
            set { image = value; }
        }

        bool drawFocus;
        public bool DrawFocus
        {
            get { return drawFocus; }
            set { drawFocus = value; }
        }

        DrawSelectionMode drawSelection;
        public DrawSelectionMode DrawSelection
        {
            get { return drawSelection; }
            set { drawSelection = value; }
        }

        TreeNodeAdv node;
        public TreeNodeAdv Node
        {
            get { return node; }
            private set { node = value; }
        }

        bool isFirstVisibleColumn;
        public bool IsFirstVisibleColumn
        {
            get { return isFirstVisibleColumn; }
            private set { isFirstVisibleColumn = value; }
        }
    }

    /// <summary>
    /// Adds the context, the text and focus rectangles Draw sets after BeforeDrawItem, and
    /// DefaultDraw, which starts true.
    /// </summary>
    internal class NodeDrawEventArgs : NodeBeforeDrawEventArgs
    {
        internal NodeDrawEventArgs(TreeNodeAdv node, DrawContext context, bool isFirstVisibleColumn) : base(node, isFirstVisibleColumn)
        {
            this.Context = context;
        }
        DrawContext context;
        public DrawContext Context
        {
            get { return context; }
            private set { context = value; }
        }

        Rectangle bounds;
        public Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        Rectangle focusRect;
        public Rectangle FocusRect
        {
            get { return focusRect; }
            set { focusRect = value; }
        }

        bool defaultDraw = true;
        public bool DefaultDraw
        {
            get { return defaultDraw; }
            set { defaultDraw = value; }
        }

    }

    public static class DrawContextUtils
    {
        /// <summary>
        /// One dotted pen shared by every focus rectangle and recoloured on each call.
        /// </summary>
        static Pen focusPen;

        static DrawContextUtils()
        {
            focusPen = new Pen(Color.Black);
            focusPen.DashStyle = DashStyle.Dot;
        }
        public static void DrawBackground(this DrawContext context, Brush backgroundBrush, Rectangle rect)
        {
            // A null brush leaves the background unpainted.
            if (backgroundBrush != null)
            {
                context.Graphics.FillRectangle(backgroundBrush, rect);
            }
        }

        public static void DrawFocusRect(this DrawContext context, Rectangle focusRect)
        {
            // DrawRectangle's outline reaches one pixel past width and height, so shrinking by one
            // keeps it inside the cell, e.g. 100x18 is outlined within 100x18 pixels.
            focusRect.Width--;
            focusRect.Height--;
            // Unselected cells get ControlText; selected ones get InactiveCaption.
            if (context.DrawSelection == DrawSelectionMode.None)
                focusPen.Color = SystemColors.ControlText;
            else
                focusPen.Color = SystemColors.InactiveCaption;
            context.Graphics.DrawRectangle(focusPen, focusRect);
        }

        public static void DrawImage(this DrawContext context, Image img)
        {
            if (img != null)
            {
                int x = context.Bounds.Left + 2;
                int y = context.Bounds.Top + 2;
                context.Graphics.DrawImage(img, x, y);
            }
        }
    }

    internal abstract class ReportNodeControl : NodeControl
    {
        /// <summary>
        /// Set only by derived classes, e.g. the NodeDisplayControl constructor.
        /// </summary>
        public ReportColumn Column { get; protected set; }

        protected ReportNodeControl() : base()
        {

        }
    }

    /// <summary>
    /// Carries which ReportColumn changed, the kind of change and the refresh method requested.
    /// </summary>
    public class TreeColumnProprtiesEventArgs : EventArgs
    {
        public ReportColumn ReportColumn { get; private set; }
        public RefreshMethod RefreshMethod { get; private set; }
        public ChangeType ChangeType { get; private set; }

        public TreeColumnProprtiesEventArgs(ChangeType changeType, ReportColumn reportColumn, RefreshMethod refreshMethod)
        {
            this.ChangeType = changeType;
            this.ReportColumn = reportColumn;
            this.RefreshMethod = refreshMethod;
        }
    }
}
