/*
 * Base for the editor strips that ColumnPropertiesWindow stacks for one report column. Assigning
 * ReportColumn runs InitControl, the window then calls LoadData to fill the controls, and SaveData
 * to write them back. The default hooks do nothing and ask for no refresh.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MXreport.ReportDataView
{
	public class BaseColumnProperty : UserControl
	{
		#region Public Properies
		public ReportColumn ReportColumn
		{
			get { return reportColumn; }
			// InitControl runs on every assignment, even the same column again, so overrides must
			// rebuild their controls from scratch.
			set 
			{ 
				reportColumn = value;
				InitControl();
			}
		}
		public Cyronex.UI.Tree.TreeColumn TreeColumn { get; set; }

		public ColumnPropertiesWindow PropertiesWindow { get; set; }
		public bool SomethingChanged { get; protected set; }
		#endregion
		#region Private
		private ReportColumn reportColumn;
		private System.ComponentModel.IContainer components;
		#endregion
		#region Constructors
		public BaseColumnProperty()
		{
			InitializeComponent();
		}
		#endregion
		#region Protected Funcs
		/// <summary>
		/// Returns how much of the view must be redrawn. The window keeps the largest value across
		/// all strips, so NotRequired never lowers another strip's request.
		/// </summary>
		internal virtual RefreshMethod SaveData()
		{
			return RefreshMethod.NotRequired;
		}

		internal virtual void LoadData()
		{
		}
	
		internal virtual void InitControl()
		{
		}

		/// <summary>
		/// When the focused strip returns false, ColumnPropertiesWindow.Close returns without
		/// closing.
		/// </summary>
		internal virtual bool CanHideParentWindow
		{
			get { return true; }
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BaseColumnProperty
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Transparent;
			this.Name = "BaseColumnProperty";
			this.Size = new Size(317, 28);
			this.ResumeLayout(false);
		}
	}

}
