using System;
using System.Drawing;
using System.Linq;
using Cyronex.UI.Tree;
using MXreport.TemplateElements;

namespace MXreport.ReportDataView
{
	/// <summary>
	/// The template editor's data view. A click on a column header opens the column's properties
	/// window below it; a column dragged to another place moves the template's column with it.
	/// </summary>
	public class ReportDataView : TreeViewAdv
	{
		private ColumnPropertiesWindow propertiesWindow;

		public ReportDataView()
		{
			ColumnClicked += (s, e) => ShowColumnProperties(e.Column);
			ColumnReordered += (s, e) => ReorderTemplateColumns();
		}

		/// <summary>False while the editor is disabled (e.g. during a refresh): header clicks open nothing.</summary>
		public bool AllowColumnProperties { get; set; }

		/// <summary>The lowest header height that HeaderAutoHeight fits the header to.</summary>
		public int DefaultHeaderRowHeight { get; set; }

		/// <summary>True fits the header height to the headers after a column is changed or removed.</summary>
		public bool HeaderAutoHeight { get; set; }

		/// <summary>A column was changed in its properties window or removed.</summary>
		public event EventHandler<TreeColumnProprtiesEventArgs> Changed;

		public TreeColumn GetTreeColumn(ReportColumn column)
		{
			return Columns.FirstOrDefault(c => c.Helper() != null && c.Helper().ReportColumn == column);
		}

		/// <summary>Closes the column properties window without saving.</summary>
		public void FreeColumnPropertiesWindow()
		{
			if (propertiesWindow == null)
				return;
			propertiesWindow.Dispose();
			propertiesWindow = null;
		}

		/// <summary>
		/// Removes the column from the view, with its node controls, and from the template's plain
		/// columns, and raises Changed.
		/// </summary>
		public void RemoveColumn(TreeColumnProprtiesEventArgs e)
		{
			TreeColumn tc = GetTreeColumn(e.ReportColumn);
			if (tc != null)
			{
				foreach (var control in NodeControls.Where(c => c.ParentColumn == tc).ToList())
					NodeControls.Remove(control);
				Columns.Remove(tc);
			}
			e.ReportColumn.Template.PlainColumns.Remove(e.ReportColumn);
			OnChanged(e);
		}

		private void OnChanged(TreeColumnProprtiesEventArgs e)
		{
			if (HeaderAutoHeight)
				ColumnHeaderHeight = Math.Max(DefaultHeaderRowHeight, CalcHeaderAutoHeight());
			Changed?.Invoke(this, e);
		}

		private void ShowColumnProperties(TreeColumn column)
		{
			ColumnHelper helper = column.Helper();
			if (!AllowColumnProperties || helper == null)
				return;
			FreeColumnPropertiesWindow();
			var window = new ColumnPropertiesWindow { TreeColumn = column, ReportColumn = helper.ReportColumn };
			ReportColumnExtender extender = helper.ReportColumn.Extender;
			window.CreateProperties(extender == null ? helper.PropertyTypes : helper.PropertyTypes.Concat(extender.GetColumnPropertyTypes()).ToArray());
			window.Changed += (s, e) =>
			{
				if (!e.ReportColumn.Grouped)
					column.Header = e.ReportColumn.DisplayName;
				OnChanged(e);
			};
			window.RemoveClicked += (s, e) => RemoveColumn(e);
			window.FormClosed += (s, e) => { if (propertiesWindow == window) propertiesWindow = null; };
			window.Location = PointToScreen(new Point(GetColumnX(column), ColumnHeaderHeight));
			propertiesWindow = window;
			window.Show(FindForm());
		}

		/// <summary>Puts the template's plain columns in the order the view now shows them.</summary>
		private void ReorderTemplateColumns()
		{
			var ordered = Columns.Select(c => c.Helper()?.ReportColumn).Where(rc => rc != null && rc.Template.PlainColumns.Contains(rc)).ToList();
			if (ordered.Count == 0)
				return;
			ReportColumnCollection plain = ordered[0].Template.PlainColumns;
			plain.Clear();
			plain.AddRange(ordered);
			OnChanged(new TreeColumnProprtiesEventArgs(ChangeType.Modified, ordered[0], RefreshMethod.NotRequired));
		}
	}
}
