/*
 * Lets the user pick a column's display format from a drop-down. InitControl lists the
 * descriptions of the DisplayFormat values the column's element supports. LoadData selects the one
 * matching the column's current format, and SaveData converts the chosen description back to the
 * enum.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MXreport.DisplayFormats;
using Cyronex.Utils;

namespace MXreport.ReportDataView
{
	public class DisplayFormatProperty : BaseColumnProperty
	{
		private IContainer components;
		private Label label1;
		private ComboBox cbDisplayFormat;

		public DisplayFormatProperty()
		{
			InitializeComponent();
		}

		internal override void LoadData()
		{
			// If no description matches, the selection is left unchanged.
			foreach (string obj in cbDisplayFormat.Items)
		    {
				if (ReportColumn.DisplayFormat == EnumUtils.FromDescription<DisplayFormat>(obj))
		        {
					cbDisplayFormat.SelectedItem = obj;
		        }
		    }
		}

		internal override RefreshMethod SaveData()
		{
			ReportColumn.DisplayFormat = EnumUtils.FromDescription<DisplayFormat>((string)cbDisplayFormat.SelectedItem);
			// A format change always asks for this column to be refreshed.
			return RefreshMethod.ThisColumn;
		}

		internal override void InitControl()
		{
			cbDisplayFormat.BeginUpdate();
			try
			{
				cbDisplayFormat.Items.Clear();
				foreach (DisplayFormat displayFormat in Enum.GetValues(typeof(DisplayFormat)))
					if ((ReportColumn.Element.SupportedFormats & displayFormat) > 0)
					{
						string description = EnumUtils.GetDescription<DisplayFormat>(displayFormat);
						// Values without a description are not offered.
						if (!string.IsNullOrEmpty(description))	cbDisplayFormat.Items.Add(description);
					}
			}
			finally
			{
				cbDisplayFormat.EndUpdate();
			}

			// With zero or one supported format there is nothing to choose, so the box is
			// disabled.
			cbDisplayFormat.Enabled = cbDisplayFormat.Items.Count > 1;
		}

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
			this.label1 = new Label();
			this.cbDisplayFormat = new ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = Color.Transparent;
			this.label1.Location = new Point(5, 5);
			this.label1.Name = "label1";
			this.label1.Size = new Size(76, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Display Format";
			// 
			// cbDisplayFormat
			// 
			this.cbDisplayFormat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cbDisplayFormat.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbDisplayFormat.FormattingEnabled = true;
			this.cbDisplayFormat.Location = new Point(114, 2);
			this.cbDisplayFormat.Name = "cbDisplayFormat";
			this.cbDisplayFormat.Size = new Size(198, 21);
			this.cbDisplayFormat.TabIndex = 7;
			// 
			// DisplayFormatProperty
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cbDisplayFormat);
			this.Name = "DisplayFormatProperty";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
