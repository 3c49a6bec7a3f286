/*
 * Heads the property window with the column's display name and an info button. The button toggles
 * a panel holding the element's description. Toggling the panel grows or shrinks both this strip
 * and its parent form by the panel's height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MXreport.Properties;

namespace MXreport.ReportDataView
{
	public class OrigTitleProperty : BaseColumnProperty
	{
		private IContainer components;
		private Label lblOrigTitle;
		private Panel pnlBevel;
		private Button btnInfo;
		private Panel pnlInfo;
		private Label lblDescription;

		public OrigTitleProperty()
		{
			InitializeComponent();
		}

		internal override void LoadData()
		{
			lblOrigTitle.Text = string.Format("{0} - Properties", ReportColumn.Element.DisplayName);
			// With no description the info button is hidden, so the panel can never be shown.
			if (!string.IsNullOrEmpty(ReportColumn.Element.Description))
			{
				lblDescription.Text = ReportColumn.Element.Description;
			}
			else
			{
				btnInfo.Visible = false;
			}
			// The panel starts visible from the designer, so this first hide shrinks 62 to 27.
			// Calling it again while already hidden would shrink twice.
			HideInfoPanel();
		}

		private void ToggleInfoPanel()
		{
			if (pnlInfo.Visible)
			{
				HideInfoPanel();
			}
			else
			{
				ShowInfoPanel();
			}
		}

		private void HideInfoPanel()
		{
			pnlInfo.Visible = false;
			this.Height -= pnlInfo.Height;
			// ParentForm must be non-null, so the strip has to be parented before LoadData.
			ParentForm.Height -= pnlInfo.Height;
		}

		private void ShowInfoPanel()
		{
			pnlInfo.Visible = true;
			this.Height += pnlInfo.Height;
			ParentForm.Height += pnlInfo.Height;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// Toggling keeps Hide and Show alternating, so heights return to their earlier values.
			ToggleInfoPanel();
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
			this.lblOrigTitle = new Label();
			this.pnlBevel = new Panel();
			this.btnInfo = new Button();
			this.pnlInfo = new Panel();
			this.lblDescription = new Label();
			this.pnlInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblOrigTitle
			// 
			this.lblOrigTitle.AutoSize = true;
			this.lblOrigTitle.BackColor = Color.Transparent;
			this.lblOrigTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			this.lblOrigTitle.ForeColor = Color.Black;
			this.lblOrigTitle.Location = new Point(3, 3);
			this.lblOrigTitle.Name = "lblOrigTitle";
			this.lblOrigTitle.Size = new Size(117, 13);
			this.lblOrigTitle.TabIndex = 16;
			this.lblOrigTitle.Text = "Column Properties :";
			// 
			// pnlBevel
			// 
			this.pnlBevel.BackColor = Color.DarkGray;
			this.pnlBevel.Dock = DockStyle.Bottom;
			this.pnlBevel.Location = new Point(0, 61);
			this.pnlBevel.Name = "pnlBevel";
			this.pnlBevel.Size = new Size(315, 1);
			this.pnlBevel.TabIndex = 17;
			this.pnlBevel.Visible = false;
			// 
			// btnInfo
			// 
			this.btnInfo.Image = Resources.Information;
			this.btnInfo.Location = new Point(287, 0);
			this.btnInfo.Name = "btnInfo";
			this.btnInfo.Size = new Size(27, 23);
			this.btnInfo.TabIndex = 18;
			this.btnInfo.UseVisualStyleBackColor = true;
			this.btnInfo.Click += new EventHandler(this.button1_Click);
			// 
			// pnlInfo
			// 
			this.pnlInfo.BackColor = SystemColors.Info;
			this.pnlInfo.Controls.Add(this.lblDescription);
			this.pnlInfo.Dock = DockStyle.Bottom;
			this.pnlInfo.Location = new Point(0, 26);
			this.pnlInfo.Name = "pnlInfo";
			this.pnlInfo.Size = new Size(315, 35);
			this.pnlInfo.TabIndex = 19;
			// 
			// lblDescription
			// 
			this.lblDescription.AutoEllipsis = true;
			this.lblDescription.Dock = DockStyle.Fill;
			this.lblDescription.ForeColor = SystemColors.ControlDarkDark;
			this.lblDescription.Location = new Point(0, 0);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size(315, 35);
			this.lblDescription.TabIndex = 2;
			this.lblDescription.UseCompatibleTextRendering = true;
			// 
			// OrigTitleProperty
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(222, 222, 255);
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.pnlInfo);
			this.Controls.Add(this.btnInfo);
			this.Controls.Add(this.pnlBevel);
			this.Controls.Add(this.lblOrigTitle);
			this.ForeColor = Color.DarkGray;
			this.Name = "OrigTitleProperty";
			this.Size = new Size(315, 62);
			this.pnlInfo.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
