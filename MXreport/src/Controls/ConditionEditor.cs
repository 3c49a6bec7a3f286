/*
 * Shows the condition clauses of a report template as an owner-drawn list, one clause per row,
 * with rows indented by group depth and coloured bracket lines marking nested groups. Setting
 * ReportTemplate walks the group tree depth-first and flattens its clauses into Items. While a row
 * is painted, each clickable word is recorded as a hot zone holding a rectangle, an action, a
 * target object and the row index. OnMouseDown finds the hot zone under the cursor on that row and
 * either toggles a logical operator or opens the value dialog. Mouse movement sets a highlighted
 * row, whose clickable words are drawn underlined, and accepted changes raise AfterValueChanged.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Windows.Forms;
using MXreport.TemplateElements;
using MXreport.ValueEditors;
using MXreport.Properties;
using System.Drawing.Drawing2D;
using Cyronex.Utils;
namespace MXreport.Controls
{
  public class ConditionEditor : ListBox
  {
    public enum ConditionsEditMode
    {
        /// <summary>
        /// Разрешается редактирование только параметров (без добавления условий)
        /// </summary>
        ParametersOnly,
        /// <summary>
        /// Разрешается работа с полным набором условий
        /// </summary>
        Full
    }  
    
    private ReportTemplate reportTemplate;
    /// <summary>
    /// Gap added after each drawn word: the width of two spaces plus one pixel. It is measured on
    /// the first OnDrawItem call that finds it zero. Because it is static, every instance uses the
    /// value measured with the font of whichever control draws first.
    /// </summary>
    private static int WORD_INTERVAL;
    /// <summary>
    /// Pixels of horizontal indent per group nesting level. Bracket lines for a level are drawn at
    /// Ident * 35 - 5, and clause text starts at Ident * 35.
    /// </summary>
    private const int IDENT_WIDTH = 35;
    
		
    /// <summary>
    /// A clickable rectangle recorded while a row is drawn. ItemIndex ties it to its row so that
    /// redrawing the row can discard the old zones first.
    /// </summary>
    class HotZone
    {
        public HotZoneAction Action;
        public object Object;
        public Rectangle Zone;
        public int ItemIndex;
        
        public HotZone(HotZoneAction action, object obj, Rectangle zone, int itemIndex)
        {
            this.Action = action;
            this.Object = obj;
            this.Zone = zone;
            this.ItemIndex = itemIndex;
        }
    }
    
    class HotZones : List<HotZone>
    {
      public void RemoveZonesByItemIndex(int ItemIndex)
      {
        // Walks backwards so that RemoveAt does not shift a later matching entry into the slot
        // just checked.
        for (int i = Count-1; i >= 0; i--)
        {
          if (this[i].ItemIndex == ItemIndex)
            RemoveAt(i);
        }
      }

      public void AddZone(ConditionEditor.HotZoneAction action, Object obj, Rectangle zone, int itemIndex)
      {
          Add(new HotZone(action, obj, zone, itemIndex));
      }
      
      /// <summary>
      /// Treats the point as a 1x1 rectangle and returns the first zone on the given row that it
      /// touches, or null. The row filter also ignores any zones still recorded for other rows.
      /// </summary>
      public HotZone GetZoneAtPosition(Point pos, int itemIndex)
      {
          foreach (HotZone zone in this)
              if (zone.ItemIndex == itemIndex && zone.Zone.IntersectsWith(new Rectangle(pos, new Size(1, 1)))) 
                  return zone;
          return null;
      }
    }
    
    /// <summary>
    /// Filled by DrawString during OnDrawItem and emptied by FillConditions. A row that has never
    /// been drawn has no zones and so cannot be clicked.
    /// </summary>
    private ConditionEditor.HotZones hotZones = new ConditionEditor.HotZones();
    
    /// <summary>
    /// Set by HotZoneClicked whenever the clicked zone targets a clause; OperatorPopupMenu_Clicked
    /// then works on it.
    /// </summary>
    private TemplateElements.ConditionClause currentConditionClause;
    
    private ConditionClauseGroupCollection conditions;

    /// <summary>
    /// Row under the mouse; -1 means no row.
    /// </summary>
    private int highlightedClauseIndex = -1;
    
    /// <summary>
    /// Which part of a group bracket a row draws at one nesting level: top corner, plain vertical
    /// line, bottom corner, or a complete bracket for a single-row group.
    /// </summary>
    private enum GroupLineFigure { None, Start, Middle, End, StartEnd };
    
    private enum HotZoneAction { None, EditLink, GroupLogicalOperator, ClauseLogicalOperator, ClauseOperator, ClauseValue, ClauseParam}
    
    public ConditionEditor()
    {
      // With UserPaint the control paints through OnPaint, which calls OnDrawItem for each visible
      // row itself.
      SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
      DrawMode = DrawMode.OwnerDrawVariable;
    }
    
    public System.EventHandler AfterValueChanged { get; set; }
    
    public ReportTemplate ReportTemplate
    {
        get
        {
          return reportTemplate;
        }
        set
        {
            // A null template is stored, but the previous conditions and rows stay in place,
            // because only a non-null value refills the list.
            reportTemplate = value;
            if (reportTemplate != null)
            {
                conditions = reportTemplate.Conditions;
                FillConditions();
            }
        }
    }

    public ConditionClauseGroupCollection Conditions
    {
        get
        {
          return conditions;
        }
    }

    public ConditionsEditMode EditMode { get; set; }
    
    public void RefreshData()
    {
      FillConditions();
    }
    
    public TemplateElements.ConditionClause SelectedClause
    {
      get
      {
        return (TemplateElements.ConditionClause)SelectedItem;
      }
    }
    
    /// <summary>
    /// Adds a group's own clauses before recursing into its children, so every group's subtree ends
    /// up as one contiguous run of rows. The bracket drawing in OnDrawItem assumes this layout.
    /// </summary>
    private void FillConditionGroup(ConditionClauseGroup group)
    {
      foreach (ConditionClause clause in group.Clauses)
    	Items.Add(clause);
      
      foreach (ConditionClauseGroup childGroup in group.Children)
	    	FillConditionGroup(childGroup);
    }

    private void FillConditions()
    {
    	BeginUpdate();
    	try
    	{
    		Items.Clear();
          // Row indices are about to change, so zones tied to the old indices are dropped.
          hotZones.Clear();
          // With no conditions the list stays empty; the finally block still calls EndUpdate.
          if (Conditions == null)
          	return;

    		foreach (ConditionClauseGroup group in Conditions)
    			FillConditionGroup(group);
    	}
    	finally
    	{
    		EndUpdate();
    	}
    }

    private int HighlightedClauseIndex
    {
        get
        {
            return highlightedClauseIndex;
        }
        set
        {
            // Repaints only the old and new highlighted rows, and only when the index actually
            // changes. Each index is range-checked first because -1 or an index beyond a shrunken
            // list has no rectangle.
            if (value != highlightedClauseIndex)
            {
                if (SysUtils.InRange(highlightedClauseIndex, 0, Items.Count-1))
                    Invalidate(GetItemRectangle(highlightedClauseIndex));
                if (SysUtils.InRange(value, 0, Items.Count - 1))
                    Invalidate(GetItemRectangle(value));
            }
            highlightedClauseIndex = value;
      }
    }
    
    /// <summary>
    /// Places o within list. For three items, index 0 gives Start, 1 gives Middle and 2 gives End;
    /// a single-item list gives StartEnd. If o is absent, k is -1 and every test fails, so the
    /// result is None.
    /// </summary>
    private ConditionEditor.GroupLineFigure GetGroupLineElement(IList list, object o)
    {
      int k = list.IndexOf(o);
      
      if ((k == 0) && (list.Count == 1))
        return ConditionEditor.GroupLineFigure.StartEnd;
      else if (k == 0)
        return ConditionEditor.GroupLineFigure.Start;
      else if ((k == list.Count-1) && (list.Count > 0))
        return ConditionEditor.GroupLineFigure.End;
      else if ((k > 0) && (k < list.Count))
        return ConditionEditor.GroupLineFigure.Middle;
      
      return ConditionEditor.GroupLineFigure.None;
    }
    
    private int DrawString(Graphics g, string text, Rectangle bounds, HotZoneAction hotZoneAction, int itemIndex, Object obj, bool AutoSize, Color color)
    {
        return DrawString(g, text, bounds, hotZoneAction, itemIndex, obj, AutoSize, color, false);
    }

    /// <summary>
    /// Draws one word and returns the horizontal space it takes. With AutoSize the width is the
    /// measured width plus one, and the bounds shrink to match; otherwise the full bounds width is
    /// returned. For any action other than None, a hot zone the width of the text is recorded.
    /// </summary>
    private int DrawString(Graphics g, string text, Rectangle bounds, HotZoneAction hotZoneAction, int itemIndex, Object obj, bool AutoSize, Color color, bool bold)
    {
        Font font;
        Brush brush;
        var sf = new StringFormat();
        sf.LineAlignment = StringAlignment.Center;

        FontStyle style = FontStyle.Regular;
        if (bold)
            style |= FontStyle.Bold;
        
        // On the highlighted row, clickable text is underlined and dark blue. A colour other than
        // WindowText replaces this brush further down.
        if ((hotZoneAction != HotZoneAction.None) && (itemIndex == HighlightedClauseIndex))
        {
            font = new Font(Font, style | FontStyle.Underline);
            brush = Brushes.DarkBlue;
        }
        else
        {
            font = new Font(Font, style);
            brush = Brushes.Black;
        }
        
        if (color != SystemColors.WindowText)
          brush = new SolidBrush(color);
        
        // Logical operators are right-aligned in their box, so the hot zone has to be measured
        // from the right edge as well.
        if ((hotZoneAction == HotZoneAction.ClauseLogicalOperator) || (hotZoneAction == HotZoneAction.GroupLogicalOperator))
            sf.Alignment = StringAlignment.Far;

        SizeF size = g.MeasureString(text, font);
        int resultWidth;
        if (AutoSize)
        {
            resultWidth = (int)size.Width + 1;
            bounds.Width = resultWidth;
        }
        else
            resultWidth = bounds.Width;

        if (hotZoneAction != HotZoneAction.None)
        {
            Rectangle r = new Rectangle();
            r.Width = (int)size.Width;
            r.Height = bounds.Height;
            r.Y = bounds.Y;
            if (sf.Alignment == StringAlignment.Far)
                r.X = Math.Max(bounds.Right - r.Width, bounds.Left);
            else
                r.X = bounds.X;
            hotZones.AddZone(hotZoneAction, obj, r, itemIndex);
        }
        
        g.DrawString(text, font, brush, bounds, sf);
        
        return resultWidth;
    }
    
    protected override void  OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      if (SelectedClause != null)
      	EditClause(SelectedClause);
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        
        // Measured here because this is the first place a Graphics and the item font are
        // available.
        if (WORD_INTERVAL == 0)
            WORD_INTERVAL = (int)e.Graphics.MeasureString("  ", e.Font).Width + 1;
      
        // Clears this row's zones before they are added again, so repeated repaints do not pile up
        // duplicate zones.
        hotZones.RemoveZonesByItemIndex(e.Index);
        
        Graphics g = e.Graphics;
        Rectangle r = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
        TemplateElements.ConditionClause clause = e.Index != -1 ? (TemplateElements.ConditionClause)Items[e.Index] : null;

        // The selection tint is shown only in Full mode; in ParametersOnly mode a selected row
        // looks like any other.
        if (((e.State & DrawItemState.Selected) == DrawItemState.Selected) && (EditMode == ConditionEditor.ConditionsEditMode.Full))
            g.FillRectangle(new SolidBrush(Color.FromArgb(232, 232, 250)), e.Bounds);
        else
            g.FillRectangle(new SolidBrush(Color.White), e.Bounds);

        // Index -1 (for example an empty list) paints only the background.
        if (e.Index == -1)
            return;
        
        int x = e.Bounds.X;
        ConditionClauseGroup subGroup = clause.Group;
        ConditionClauseGroup prevSubGroup = null;
        ConditionEditor.GroupLineFigure prevGroupLineElement = ConditionEditor.GroupLineFigure.None;
        // Climbs from the clause's group towards the root, drawing one bracket segment per level;
        // the root group, whose Parent is null, gets no bracket. At each level the figure comes
        // first from the clause's position among that group's own clauses, and read-only clauses
        // get none.
        while (subGroup.Parent != null)
        {
            GroupLineFigure thisGroupElement = ConditionEditor.GroupLineFigure.None;
            x = (ConditionEditor.IDENT_WIDTH * subGroup.Ident) - 5;
            thisGroupElement = (clause.IsReadOnly ? ConditionEditor.GroupLineFigure.None : GetGroupLineElement(subGroup.Clauses, clause));
            // At an outer level the clause is not among the group's own clauses, so the figure is
            // taken from the position of the inner group among the children and then reconciled
            // with the inner figure. Example: the clause is End in its group, and that group is
            // the first child, which gives Start. The two differ and match no special case, so the
            // result is Middle and the outer line runs straight through this row. Equal figures,
            // such as End and End, are kept as they are.
            if ((thisGroupElement == ConditionEditor.GroupLineFigure.None) && (prevSubGroup != null))
            {
                thisGroupElement = GetGroupLineElement(subGroup.Children, prevSubGroup);
                if (thisGroupElement != prevGroupLineElement)
                {
                    if ((thisGroupElement == ConditionEditor.GroupLineFigure.Start) && (prevGroupLineElement == ConditionEditor.GroupLineFigure.StartEnd))
                        thisGroupElement = ConditionEditor.GroupLineFigure.Start;
                    else if ((thisGroupElement == ConditionEditor.GroupLineFigure.End) && (prevGroupLineElement == ConditionEditor.GroupLineFigure.StartEnd))
                        thisGroupElement = ConditionEditor.GroupLineFigure.End;
                    else if (thisGroupElement == ConditionEditor.GroupLineFigure.StartEnd)
                        thisGroupElement = prevGroupLineElement;
                    else
                        thisGroupElement = ConditionEditor.GroupLineFigure.Middle;
                }
            }
            
            Pen Pen;
            // Bracket colour by depth: Ident 0 is red, 1 is blue, and anything deeper is green.
            if (subGroup.Ident == 0)
                Pen = new Pen(Color.Red);
            else if (subGroup.Ident == 1)
                Pen = new Pen(Color.Blue);
            else
                Pen = new Pen(Color.Green);
            
            switch (thisGroupElement)
            {
                case ConditionEditor.GroupLineFigure.Start:
                    {
                        g.DrawLine(Pen, x, r.Top + 2, x + 5, r.Top + 2);
                        g.DrawLine(Pen, x, r.Top + 2, x, r.Bottom);
                        break;
                    }
                case ConditionEditor.GroupLineFigure.Middle:
                    {
                        g.DrawLine(Pen, x, r.Top, x, r.Bottom);
                        break;
                    };
                case ConditionEditor.GroupLineFigure.End:
                    {
                        g.DrawLine(Pen, x, r.Bottom - 2, x + 5, r.Bottom - 2);
                        g.DrawLine(Pen, x, r.Bottom - 2, x, r.Top);
                        break;
                    };
                case ConditionEditor.GroupLineFigure.StartEnd:
                    {
                        g.DrawLine(Pen, x, r.Top + 2, x + 5, r.Top + 2);
                        g.DrawLine(Pen, x, r.Bottom - 2, x + 5, r.Bottom - 2);
                        g.DrawLine(Pen, x, r.Top + 2, x, r.Bottom - 2);
                        break;
                    }
            }
            // A group's logical operator is drawn only on the row where that group's bracket
            // starts. It sits in a 30-pixel box to the left of the line and becomes a clickable
            // zone targeting the group. Read-only groups and groups with loNone show nothing.
            if ((thisGroupElement == ConditionEditor.GroupLineFigure.Start) || (thisGroupElement == ConditionEditor.GroupLineFigure.StartEnd))
            {
                if ((subGroup.LogicalOperator != ConditionLogicalOperator.loNone) && (!subGroup.IsReadOnly))
                    DrawString(g, EnumUtils.GetDescription<ConditionLogicalOperator>(subGroup.LogicalOperator), new Rectangle(x - ConditionEditor.IDENT_WIDTH + 5, r.Top, 30, r.Height), HotZoneAction.GroupLogicalOperator, e.Index, subGroup, false, SystemColors.WindowText, true);
            }
            
            prevGroupLineElement = thisGroupElement;
            prevSubGroup = subGroup;
            subGroup = subGroup.Parent;
        }

        // x still holds the bracket position of the last level handled in the loop. If the loop
        // never ran, x is the row's left edge, and the lock icon is placed 16 pixels to its left.
        if (clause.IsReadOnly)
            g.DrawImage(Resources.Locked, x - 16, r.Top + 2);

        x = r.X;
        x += clause.Group.Ident * IDENT_WIDTH;
        // In ParametersOnly mode, clauses not marked as parameters are greyed out.
        Color fontColor = (EditMode == ConditionsEditMode.ParametersOnly) && (!clause.UseAsParameter) ? Color.FromArgb(64, 64, 64) : SystemColors.WindowText;
        DrawClauseItem(e, r, ref x, clause, fontColor, false);
        // Supplementary clauses continue on the same row after the main clause, and their logical
        // operators are not clickable.
        foreach (TemplateElements.ConditionClause additionalClause in clause.Supplementary)
            DrawClauseItem(e, r, ref x, additionalClause, fontColor, true);
        base.OnDrawItem(e);
    }

    /// <summary>
    /// Draws one clause from left to right, moving CurX past each word and adding WORD_INTERVAL
    /// after it. The words are: the logical operator (Full mode only), the element name with "*"
    /// when the clause is a parameter, the operator name, and the values. Every call uses AutoSize,
    /// so the remaining width passed in is replaced by the measured width.
    /// </summary>
    private void DrawClauseItem(DrawItemEventArgs e, Rectangle r, ref int CurX, TemplateElements.ConditionClause clause, Color fontColor, bool supplementary)
    {
        Graphics g = e.Graphics;
        if ((clause.LogicalOperator != ConditionLogicalOperator.loNone) && (EditMode == ConditionsEditMode.Full))
            CurX += DrawString(g, EnumUtils.GetDescription<ConditionLogicalOperator>(clause.LogicalOperator), new Rectangle(CurX, r.Y, r.Width - CurX - r.X, r.Height), (supplementary || clause.IsReadOnly ? HotZoneAction.None : HotZoneAction.ClauseLogicalOperator), e.Index, clause, true, fontColor, true) + WORD_INTERVAL;
        CurX += DrawString(g, clause.Element.DisplayName + (clause.UseAsParameter ? "*" : ""), new Rectangle(CurX, r.Y, r.Width - CurX - r.X, r.Height), HotZoneAction.None, e.Index, clause, true, fontColor) + WORD_INTERVAL;
        CurX += DrawString(g, clause.Operator.DisplayName, new Rectangle(CurX, r.Y, r.Width - CurX - r.X, r.Height), HotZoneAction.None, e.Index, clause, true, fontColor) + WORD_INTERVAL;
        // Only the values text turns dark red when the values report errors; the earlier words
        // keep their colour.
        if (clause.Values.HasErrors())
        	fontColor = Color.DarkRed;
        String valuesString = clause.Values.ToString();
        CurX += DrawString(g, valuesString, new Rectangle(CurX, r.Y, r.Width - CurX - r.X, r.Height), HotZoneAction.None, e.Index, clause, true, fontColor) + WORD_INTERVAL;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Rectangle rect;
        // Clears the whole clip area to BackColor, then repaints only the rows whose rectangles
        // cross the clip.
        Region backgroundRegion = new Region(e.ClipRectangle);
        e.Graphics.FillRegion(new SolidBrush(BackColor), backgroundRegion);
        if (Items.Count > 0)
        {
            for (int i = 0; i < Items.Count; ++i)
            {
                rect = GetItemRectangle(i);
                if (e.ClipRectangle.IntersectsWith(rect))
                {
                    // GetItemRectangle does not show the selection rectangle if the list box is unfocused
                    // See http://msdn2.microsoft.com/en-us/library/ms178672(vs.80).aspx
                    if ((((SelectionMode == SelectionMode.One) && (SelectedIndex == i))
                                || ((SelectionMode == SelectionMode.MultiSimple) && (SelectedIndices.Contains(i)))
                                || ((SelectionMode == SelectionMode.MultiExtended) && (SelectedIndices.Contains(i)))))
                    {
                        OnDrawItem(new DrawItemEventArgs(e.Graphics, Font,
                            rect, i, DrawItemState.Selected, ForeColor, BackColor));
                    }
                    else
                    {
                        OnDrawItem(new DrawItemEventArgs(e.Graphics, Font,
                            rect, i, DrawItemState.Default, ForeColor, BackColor));
                    }
                    backgroundRegion.Complement(rect);
                }
            }
        }
        
        base.OnPaint(e);
    }
    
    protected override void OnMouseLeave(EventArgs e)
    {
      // Removes the underline from the last hovered row once the pointer leaves the control.
      HighlightedClauseIndex = -1;
      base.OnMouseLeave(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      int itemIndex = -1;
      // While Shift or Ctrl is held, no row is highlighted, matching OnMouseDown, which ignores
      // hot zones with these keys.
      if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
        itemIndex = IndexFromPoint(e.Location);
      HighlightedClauseIndex = itemIndex;
      base.OnMouseMove(e);
    }

    /// <summary>
    /// Swaps loAND and loOR; any other value is left unchanged.
    /// </summary>
    private void ReverseLogicalOperator(ref TemplateElements.ConditionLogicalOperator op)
    {
        if (op == ConditionLogicalOperator.loAND) 
            op = ConditionLogicalOperator.loOR;
        else if (op == ConditionLogicalOperator.loOR)
          	op = ConditionLogicalOperator.loAND;
    }
    
    private void OperatorPopupMenu_Clicked(object sender, EventArgs e)
    {
        // The menu item's Tag must hold an ElementTypeOperator. The current clause's values are
        // passed through a new editor for that operator via SetValues and GetValues; if the
        // factory returns no editor, the values are cleared.
        var o = (ElementTypeOperator)((ToolStripMenuItem)sender).Tag;
        currentConditionClause.Operator = o;
        IEditor valueEditor = EditorAbstractFactory.CreateEditor(o.Editor);
        if (valueEditor != null)
        {
            valueEditor.SetValues(currentConditionClause.Values);
            currentConditionClause.Values = valueEditor.GetValues();
            valueEditor.DisposeControl();
        }
        else
            currentConditionClause.Values.Clear();
        Invalidate();
    }
    
    /// <summary>
    /// The dialog edits a MemberwiseClone, so Cancel leaves the clause untouched. OK copies the
    /// result back with Assign and raises AfterValueChanged. The return value tells whether the
    /// edit was accepted.
    /// </summary>
    public bool EditClause(TemplateElements.ConditionClause clause)
    {
        ValueEditorForm editorForm = new ValueEditorForm();
        editorForm.ReportTemplate = reportTemplate;
        editorForm.Clause = (ConditionClause)clause.MemberwiseClone();
        if (EditMode == ConditionEditor.ConditionsEditMode.ParametersOnly)
        	editorForm.DisableExtendedOptions();
        if (editorForm.ShowDialog() != DialogResult.OK) 
            return false;
        clause.Assign(editorForm.Clause);
        if (AfterValueChanged != null) 
            AfterValueChanged(this, new EventArgs());
        return true;
    }
    
    private void HotZoneClicked(ConditionEditor.HotZone hz)
    {
    	// group is set only for zones targeting a group, and currentConditionClause only for zones
    	// targeting a clause. Each action below relies on the matching one of these.
    	ConditionClauseGroup group = null;
    	if (hz.Object is ConditionClauseGroup)
    		group = (ConditionClauseGroup)hz.Object;
    		
      if (hz.Object is TemplateElements.ConditionClause)
      	currentConditionClause = (TemplateElements.ConditionClause)hz.Object;
    	
      switch (hz.Action)
      {
          case HotZoneAction.GroupLogicalOperator:
              ReverseLogicalOperator(ref group.LogicalOperator);
              Invalidate();
              if (AfterValueChanged != null)
                  AfterValueChanged(this, new EventArgs());
              break;
          case HotZoneAction.ClauseLogicalOperator:
              ReverseLogicalOperator(ref currentConditionClause.LogicalOperator);
              Invalidate();
              if (AfterValueChanged != null)
                  AfterValueChanged(this, new EventArgs());
              break;
          case HotZoneAction.ClauseOperator:
          case HotZoneAction.ClauseValue:
              EditClause(currentConditionClause);
              break;
      }
  }

    /// <summary>
    /// A left click without Shift or Ctrl on a hot zone is handled here, and the base is not
    /// called, so the selection does not change. Any other click goes to normal list box handling.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {            
        HotZone hz = this.hotZones.GetZoneAtPosition(e.Location, IndexFromPoint(e.Location));
        if (((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0) && (hz != null) && (e.Button == MouseButtons.Left)) 
            HotZoneClicked(hz);
        else
            base.OnMouseDown(e);
    }

    
    protected override void OnMouseClick(MouseEventArgs e)
    {
      // Clicking below the last row clears the selection.
      if (IndexFromPoint(e.Location) == -1)
        SelectedItems.Clear();
      base.OnMouseClick(e);
    }

    protected override void OnMeasureItem(MeasureItemEventArgs e)
    {
      // Calls both global frame getters on the conditions, then leaves the item height to the base
      // implementation.
      if (Conditions != null)
      {
        Conditions.GetGlobalDateFrameClause();
        Conditions.GetGlobalTimeFrameClause();
      }
      base.OnMeasureItem(e);
    }
    
	protected override void Dispose(bool disposing)
	{
		// Disposes the designer components container, if one exists, before the base list box
		// releases its own resources.
		if (disposing)
			if (components != null)
				components.Dispose();
		base.Dispose(disposing);
	}
	
		#region Designer

	private System.ComponentModel.IContainer components;

	/// <summary>
	/// Designer setup; it only sets the default control size.
	/// </summary>
	private void InitializeComponent()
	{
	    this.SuspendLayout();
	    // 
	    // ConditionEditor
	    // 
	    this.Size = new System.Drawing.Size(120, 95);
	    this.ResumeLayout(false);
	}

		#endregion
		
	}
}
