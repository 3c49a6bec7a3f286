/*
 * Models report column headers as rows of cells, each mapping a display title to a data column
 * name and formatting values for display, and attaches a helper object to each tree view column.
 * Assigning a tree column to the helper subscribes its four virtual draw and measure handlers to
 * that column's events. Assigning a report column rebuilds the list of property types the column
 * exposes. A tree column reaches its helper through its Tag with the Helper extension.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cyronex.UI.Tree;
using FastReport.Format;
using System.Drawing;
using System.Linq;

namespace MXreport.ReportDataView {
	class ColumnHeaderCell {
		private string refColumnName;
		private FormatBase format;
		public ColumnHeaderCell() { }
		internal ColumnHeaderCell(string title, string columnName) {
			Title = title;
			DataColumnName = columnName;
			string columnAlias, postfix;
			SplitDataColumnName(out columnAlias, out postfix);
		}

		internal ColumnHeaderCell(string title) {
			Title = title;
		}

		internal string Title { get; set; }

		internal string DataColumnName { get; set; }

		/// <summary>
		/// The alias is the text before the first '$' and the postfix the text after the last '$':
		/// "Sales$2$Q1" gives "Sales" and "Q1", and "Sales" gives "Sales" and an empty postfix.
		/// DataColumnName must be non-null, but the title-only constructor leaves it unset.
		/// </summary>
		internal void SplitDataColumnName(out string columnAlias, out string postfix) {
			int pos = DataColumnName.IndexOf('$');
			if (pos < 0) {
				columnAlias = DataColumnName;
				postfix = string.Empty;
			} else {
				columnAlias = DataColumnName.Substring(0, pos);
				postfix = DataColumnName.Substring(DataColumnName.LastIndexOf('$') + 1);
			}
		}

		internal string RefColumnName {
			get { return refColumnName; }
			set { refColumnName = value; }
		}

		/// <summary>
		/// Uses the assigned FastReport format when there is one, otherwise ToString, and gives an
		/// empty string for null.
		/// </summary>
		internal string FormatValue(object value) {
			if (Format != null)
				return Format.FormatValue(value);
			if (value != null)
				return value.ToString();
			return string.Empty;
		}

		public FormatBase Format {
			get { return format; }
			set { format = value; }
		}
	}

	class ColumnHeaderRow {
		internal List<ColumnHeaderCell> Cells {
			get { return cells; }
			set { cells = value; }
		}

		internal ColumnHeaderCell this[int index] {
			get { return cells[index]; }
		}

		internal void AddCell(ColumnHeaderCell cell) {
			Cells.Add(cell);
		}

		internal ColumnHeaderCell AddCell(string title) {
			ColumnHeaderCell cell = new ColumnHeaderCell(title);
			Cells.Add(cell);
            return cell;
        }

        internal ColumnHeaderCell AddCell(string title, string columnName) {
            ColumnHeaderCell cell = new ColumnHeaderCell(title, columnName);
			Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// The list is created with the row, so AddCell works without first setting Cells;
        /// assigning null to Cells makes AddCell throw.
        /// </summary>
        List<ColumnHeaderCell> cells = new List<ColumnHeaderCell>();
	}

	class ColumnHelper {
		private ReportColumn reportColumn;
		private TreeColumn treeColumn;
		private TreeViewAdv treeView;

		public ReportColumn ReportColumn {
			get { return reportColumn; }
			// The field must be stored before FillProperties runs, because it reads
			// ReportColumn.Element; a null value throws there.
			set {
				reportColumn = value;
				FillProperties();
			}
		}

		public TreeColumn TreeColumn {
			get { return treeColumn; }
			// Subscribing here lets subclasses receive the column's drawing and measuring
			// callbacks through the overridden virtual handlers.
			set {
				treeColumn = value;
				treeColumn.ColumnDrawContent += OnColumnDrawContent;
				treeColumn.ColumnDrawBackground += OnColumnDrawBackground;
				treeColumn.MeasureColumnHeight += OnColumnMeasureHeight;
				treeColumn.MeasureColumnWidth += OnColumnMeasureWidth;
			}
		}

		protected virtual void FillProperties() {
			propertyTypes.Clear();
			FillBasicProperties(this);
		}

		public TreeViewAdv TreeView {
			get { return treeView; }
			set { treeView = value; }
		}


		List<Type> propertyTypes = new List<Type>();

		const TextFormatFlags normalHeaderFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
		const TextFormatFlags clippedHeaderFlags = TextFormatFlags.EndEllipsis |
			TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

		public ColumnHelper() { }

		/// <summary>
		/// The handlers are attached before ReportColumn is set, so FillProperties, which may be
		/// overridden, runs last with all three values in place.
		/// </summary>
		public ColumnHelper(TreeViewAdv treeView, TreeColumn treeColumn, ReportColumn reportColumn) {
			this.TreeView = treeView;
			this.TreeColumn = treeColumn;
			this.ReportColumn = reportColumn;
		}

		public void AddProperties(Type[] types) {
			foreach (Type type in types)
				AddProperty(type);
		}

		/// <summary>
		/// Types not derived from BaseColumnProperty are ignored without error, and duplicates are
		/// not checked, so adding a type twice lists it twice.
		/// </summary>
		public void AddProperty(Type type) {
			if (type.IsSubclassOf(typeof(BaseColumnProperty)))
				propertyTypes.Add(type);
		}

		/// <summary>
		/// Returns a new array each call, so callers cannot change the helper's list.
		/// </summary>
		public Type[] PropertyTypes {
			get { return propertyTypes.ToArray(); }
		}

		protected void DrawText(Graphics gr, Rectangle bounds, Font font, string header) {
			Size size = TextRenderer.MeasureText(gr, header, font, bounds.Size,
				TextFormatFlags.NoPadding);
			Size clippedSize = TextRenderer.MeasureText(gr, header, font, bounds.Size, clippedHeaderFlags);
			// A narrower ellipsis measurement means the text does not fit the bounds, so it is
			// drawn with a trailing ellipsis and no centering. Otherwise it is centered both ways.
			if (clippedSize.Width < size.Width) {
				TextRenderer.DrawText(gr, header, font, bounds, SystemColors.ControlText, clippedHeaderFlags);
			} else {
				TextRenderer.DrawText(gr, header, font, bounds, SystemColors.ControlText, normalHeaderFlags);
			}
		}

		internal virtual void OnColumnDrawContent(object sender, TreeViewHeaderDrawArgs e) {
		}

		internal virtual void OnColumnDrawBackground(object sender, TreeViewHeaderDrawBackgroundArgs e) {
		}

		internal virtual void OnColumnMeasureWidth(object sender, TreeViewHeaderDrawArgs e) {
		}

		internal virtual void OnColumnMeasureHeight(object sender, TreeViewHeaderDrawArgs e) {
		}

		internal static void FillBasicProperties(ColumnHelper columnHelper) {
			columnHelper.AddProperty(typeof(OrigTitleProperty));
			columnHelper.AddProperty(typeof(EditTitleProperty));
			// The title properties are always added, but the display format property only when the
			// element supports some format.
			if (columnHelper.ReportColumn.Element.SupportedFormats != DisplayFormats.DisplayFormat.None)
				columnHelper.AddProperty(typeof(DisplayFormatProperty));
		}
	}

    internal static class TreeColumnHelperUtils {
        /// <summary>
        /// Gives null when the column's Tag is unset or holds something other than a ColumnHelper.
        /// </summary>
        internal static ColumnHelper Helper(this TreeColumn column) {
            return column.Tag as ColumnHelper;
        }
    }
}
