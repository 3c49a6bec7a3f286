/*
 * Owner-draws a list of report columns as an indented outline: grouped columns are indented by
 * their position and drawn bold, ungrouped ones share one deeper indent, and other items are drawn
 * in small gray text. OnDrawItem asks getItemIndent for each row's depth, which in turn scans the
 * list via getLastGroupIndex.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MXreport.Controls;

namespace MXreport {
	public class GroupingListBox : FlickerlessListBox {
		/// <summary>
		/// Rows with index below this value never get the selected background; the default 1 leaves
		/// only row 0 unhighlighted.
		/// </summary>
		public int FixedItemCount = 1;
		protected override void OnDrawItem(DrawItemEventArgs e) {
			Graphics g = e.Graphics;
			if(Items.Count == 0) {
				base.OnDrawItem(e);
				return;
			}
			//Background color
			if((e.State & DrawItemState.Selected) == DrawItemState.Selected && e.Index > FixedItemCount - 1) {
				g.FillRectangle(new SolidBrush(Color.LightBlue), e.Bounds);
			} else {
				g.FillRectangle(new SolidBrush(Color.White), e.Bounds);
			}

			//foreground color
			string itemText = string.Empty;
			// Each indent level adds four spaces to the drawn text.
			for(int i = 0; i < getItemIndent(e.Index); i++) {
				itemText += "    ";
			}
			itemText += Items[e.Index].ToString();

			Font drawFont = e.Font;
			Brush foregroundBrush = new SolidBrush(ForeColor);
			if(Items[e.Index] is ReportColumn) {
				if(((ReportColumn)Items[e.Index]).Grouped) {
					drawFont = new Font(e.Font, FontStyle.Bold);
				}
			} else {
				drawFont = new Font(drawFont.FontFamily, 7);
				foregroundBrush = new SolidBrush(Color.DarkGray);
			}

			e.Graphics.DrawString(itemText, drawFont, foregroundBrush, new PointF(e.Bounds.X, e.Bounds.Y));
		}

		/// <summary>
		/// Returns the index just before the first ungrouped ReportColumn, or -1 if no ReportColumn
		/// in the list is ungrouped.
		/// </summary>
		protected int getLastGroupIndex() {
			for(int i = 0; i < this.Items.Count; i++) {
				if(this.Items[i] is ReportColumn && !((ReportColumn)this.Items[i]).Grouped) {
					return i - 1;
				}
			}

			return -1;
		}

		protected int getItemIndent(int index) {
			if(index == -1) {
				return -1;
			}
			int indent = 0;

			if(!(this.Items[index] is ReportColumn)) {
				return indent;
			}

			if(((ReportColumn)Items[index]).Grouped) {
				return index;
			} else {
				if(!((ReportColumn)Items[index]).Grouped) {
					// For the items [header, A grouped, B grouped, C ungrouped], getLastGroupIndex
					// returns 2, so C gets an indent of 3, one level deeper than B.
					return getLastGroupIndex() + 1;
				}

			}
			return indent;
		}
	}
}
