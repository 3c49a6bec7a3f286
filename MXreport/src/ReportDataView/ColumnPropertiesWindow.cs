/*
 * Shows a borderless, topmost popup that edits one report column. CreateProperties builds it from
 * a list of BaseColumnProperty types. A 50 ms timer fades the popup as the cursor moves away from
 * it and closes it once the cursor is far enough off. OK saves every strip and raises Changed with
 * the strongest refresh request. Cancel and Remove Column raise Canceled, with RemoveClicked
 * raised first for removal.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Cyronex.Utils;
using MXreport.Properties;
using System.Drawing.Drawing2D;
using Cyronex.UI.Tree;

namespace MXreport.ReportDataView
{
	public class ColumnPropertiesWindow : Form
	{
		private Timer autoHideTimer;
		private ReportColumn reportColumn;
		private bool needToSaveChanges;

		private const int CS_DROPSHADOW = 0x00020000;

		private System.ComponentModel.IContainer components;
		private Panel pnlClient;
		private LinkLabel llOK;
		private LinkLabel llRemoveColumn;
		private LinkLabel llClose;
		private Panel pnlCustom;
		private Panel pnlBottom;

		public ReportColumn ReportColumn
		{
			get { return reportColumn; }
			set
			{
				// Assigning the same column again skips RefreshData.
				if (reportColumn == value) return;
				reportColumn = value;
				RefreshData();
			} 
		}
		public TreeColumn TreeColumn { get; set; }

		public ColumnPropertiesWindow()
		{
			InitializeComponent();

			InitAutoHideTimer();
			
			// The timer is not in components, so it is disposed here.
			Disposed += delegate
			{
				if (autoHideTimer != null)
				{
					autoHideTimer.Dispose();
					autoHideTimer = null;
				}	
			};
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams result = base.CreateParams;
				// Adding the Win32 drop-shadow class style lets the borderless window cast a
				// shadow.
				result.ClassStyle |= CS_DROPSHADOW;
				return result;
			}
		}

		/// <summary>
		/// Strips are added in reverse. Later-added Top-docked controls take the higher position,
		/// so properties[0] ends up at the top. ReportColumn is set before LoadData so that
		/// InitControl has already filled the controls. Parent is set before LoadData because
		/// OrigTitleProperty resizes ParentForm there. Height is read after LoadData, so
		/// OrigTitleProperty adds 62 - 35 = 27.
		/// </summary>
		public void CreateProperties(Type[] properties)
		{
			int height = 0;
			foreach (Type property in Enumerable.Reverse(properties))
			{
				BaseColumnProperty pr = (BaseColumnProperty)Activator.CreateInstance(property);
				pr.ReportColumn = ReportColumn;
				pr.TreeColumn = TreeColumn;
				pr.Parent = pnlClient;
				pr.Dock = DockStyle.Top;
				pr.LoadData();
				this.Width = Arith.Max(pr.Width, this.Width);
				height += pr.Height;
			}

			// This replaces any height changes a strip made to the form during LoadData.
			this.Height = pnlBottom.Height + height;
		}

		private void InitAutoHideTimer()
		{
			autoHideTimer = new Timer();
			autoHideTimer.Interval = 50;
			autoHideTimer.Enabled = true;
			autoHideTimer.Tick += autoHideTimer_Tick;
		}

		private void autoHideTimer_Tick(object sender, EventArgs e)
		{
			Point mouseLocation = Cursor.Position;
			Point upperLeft = PointToScreen(new Point(0, 0));
			Point bottomRight = PointToScreen(new Point(Width, Height));
			
			const int distMax = 120;
			const int distMid = distMax / 2;

			// dist is the farthest the cursor lies outside any window edge. It stays 0 while the
			// cursor is inside.
			int dist = 0;
			dist = Arith.Max(dist, upperLeft.X - mouseLocation.X);
			dist = Arith.Max(dist, upperLeft.Y - mouseLocation.Y);
			dist = Arith.Max(dist, mouseLocation.X - bottomRight.X);
			dist = Arith.Max(dist, mouseLocation.Y - bottomRight.Y);

			if (dist >= distMax)
			{
				Close();
				return;
			}
			// Between 60 and 120 px the window fades. For example, at dist 90 the opacity is 0.999
			// - 30/120 = 0.749. Within 60 px it stays at 0.999.
			if (dist > distMid && dist < distMax)
			{
				Opacity = 0.999 - (((double)dist - distMid) / distMax);
				return;
			}
			Opacity = 0.999;
		}

		private void pnlClient_Paint(object sender, PaintEventArgs e)
		{
			// The rectangle is one pixel short so the DrawRectangle border fits inside the panel.
			Rectangle bkgRect = new Rectangle(0, 0, ((Control)sender).Width - 1, ((Control)sender).Height - 1);
			e.Graphics.FillRectangle(new LinearGradientBrush(bkgRect, SystemColors.ControlLightLight, SystemColors.ControlLight, LinearGradientMode.ForwardDiagonal), bkgRect);
			e.Graphics.DrawRectangle(Pens.DarkGray, bkgRect);
		}

		private void llRemoveColumn_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnColumnRemove();
			Cancel();
		}

		private void llClose_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Cancel();
		}


		public void Cancel()
		{
			// Clearing the flag first keeps ClosingHandler from saving. Canceled is raised even if
			// Close is refused by the active strip.
			needToSaveChanges = false;
			Close();
			OnCanceled();
		}

		protected virtual void SaveChanges()
		{
			RefreshMethod refreshMethod = RefreshMethod.NotRequired;
			
			foreach (Control obj in pnlClient.Controls)
				if (obj is BaseColumnProperty)
				{
					RefreshMethod current = (obj as BaseColumnProperty).SaveData();
					// This relies on RefreshMethod values growing with the amount of refresh
					// required.
					if (current > refreshMethod) refreshMethod = current;
				}


			needToSaveChanges = false;
			OnChanged(refreshMethod);
		}

		protected virtual void OKClickedHandler()
		{
			SaveChanges();
			Close();
		}

		/// <summary>
		/// This is declared with new, not override, so a call through a Form reference reaches base
		/// Close and skips the check.
		/// </summary>
		public new void Close()
		{
			if (this.ActiveControl is BaseColumnProperty && !(this.ActiveControl as BaseColumnProperty).CanHideParentWindow)
				return;

			base.Close();
		}

		protected virtual void MouseLeaveHandler()
		{}

		protected virtual void ClosingHandler()
		{
			// Stopping the timer keeps ticks from calling Close again while the window closes.
			autoHideTimer.Enabled = false;
			if (needToSaveChanges) SaveChanges();
		}

		protected virtual void RefreshData()
		{ }

		#region ColumnRemove

		/// <summary>
		/// Raised before Cancel, so a remove is followed by Canceled as well.
		/// </summary>
		internal event EventHandler<TreeColumnProprtiesEventArgs> RemoveClicked;
		internal void OnColumnRemove()
		{
			if (RemoveClicked != null)
				RemoveClicked(this, new TreeColumnProprtiesEventArgs(ChangeType.Removed, ReportColumn, RefreshMethod.NotRequired));
		}
		#endregion

		#region Changed
		internal event EventHandler<TreeColumnProprtiesEventArgs> Changed;
		internal void OnChanged(RefreshMethod refreshMethod)
		{
			if (Changed != null)
				Changed(this, new TreeColumnProprtiesEventArgs(ChangeType.Modified, ReportColumn, refreshMethod));
		}
		#endregion

		#region Canceled
		internal event EventHandler<TreeColumnProprtiesEventArgs> Canceled;
		internal void OnCanceled()
		{
			if (Canceled != null)
				Canceled(this, new TreeColumnProprtiesEventArgs(ChangeType.Canceled, ReportColumn, RefreshMethod.NotRequired));
		}
		#endregion

		private void llOK_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OKClickedHandler();
		}

		private void ColumnPropertiesWindow_Deactivate(object sender, EventArgs e)
		{
		}

		private void ColumnPropertiesWindow_MouseLeave(object sender, EventArgs e)
		{
			MouseLeaveHandler();
		}

		private void ColumnPropertiesWindow_FormClosing(object sender, FormClosingEventArgs e)
		{
			ClosingHandler();
		}

		private void pnlCustom_MouseDown(object sender, MouseEventArgs e)
		{
			// A right click on the custom panel acts as Cancel.
			if (e.Button == MouseButtons.Right)
				Cancel();
		}

		private void ColumnPropertiesWindow_Leave(object sender, EventArgs e)
		{
			Close();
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
			this.pnlClient = new Panel();
			this.pnlCustom = new Panel();
			this.pnlBottom = new Panel();
			this.llRemoveColumn = new LinkLabel();
			this.llClose = new LinkLabel();
			this.llOK = new LinkLabel();
			this.pnlClient.SuspendLayout();
			this.pnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlClient
			// 
			this.pnlClient.BackgroundImageLayout = ImageLayout.Stretch;
			this.pnlClient.Controls.Add(this.pnlCustom);
			this.pnlClient.Controls.Add(this.pnlBottom);
			this.pnlClient.Dock = DockStyle.Fill;
			this.pnlClient.Location = new Point(0, 0);
			this.pnlClient.Name = "pnlClient";
			this.pnlClient.Size = new Size(317, 186);
			this.pnlClient.TabIndex = 4;
			this.pnlClient.Paint += new PaintEventHandler(this.pnlClient_Paint);
			// 
			// pnlCustom
			// 
			this.pnlCustom.BackColor = Color.Transparent;
			this.pnlCustom.Dock = DockStyle.Fill;
			this.pnlCustom.ForeColor = SystemColors.ControlText;
			this.pnlCustom.Location = new Point(0, 0);
			this.pnlCustom.Name = "pnlCustom";
			this.pnlCustom.Size = new Size(317, 159);
			this.pnlCustom.TabIndex = 9;
			// 
			// pnlBottom
			// 
			this.pnlBottom.BackColor = Color.Transparent;
			this.pnlBottom.Controls.Add(this.llRemoveColumn);
			this.pnlBottom.Controls.Add(this.llClose);
			this.pnlBottom.Controls.Add(this.llOK);
			this.pnlBottom.Dock = DockStyle.Bottom;
			this.pnlBottom.Location = new Point(0, 159);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new Size(317, 27);
			this.pnlBottom.TabIndex = 8;
			// 
			// llRemoveColumn
			// 
			this.llRemoveColumn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.llRemoveColumn.AutoSize = true;
			this.llRemoveColumn.BackColor = Color.Transparent;
			this.llRemoveColumn.Location = new Point(3, 5);
			this.llRemoveColumn.Name = "llRemoveColumn";
			this.llRemoveColumn.Size = new Size(85, 13);
			this.llRemoveColumn.TabIndex = 3;
			this.llRemoveColumn.TabStop = true;
			this.llRemoveColumn.Text = "Remove Column";
			this.llRemoveColumn.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llRemoveColumn_LinkClicked);
			// 
			// llClose
			// 
			this.llClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.llClose.AutoSize = true;
			this.llClose.BackColor = Color.Transparent;
			this.llClose.Location = new Point(269, 5);
			this.llClose.Name = "llClose";
			this.llClose.Size = new Size(40, 13);
			this.llClose.TabIndex = 2;
			this.llClose.TabStop = true;
			this.llClose.Text = "Cancel";
			this.llClose.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llClose_LinkClicked);
			// 
			// llOK
			// 
			this.llOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.llOK.AutoSize = true;
			this.llOK.BackColor = Color.Transparent;
			this.llOK.Location = new Point(227, 5);
			this.llOK.Name = "llOK";
			this.llOK.Size = new Size(22, 13);
			this.llOK.TabIndex = 6;
			this.llOK.TabStop = true;
			this.llOK.Text = "OK";
			this.llOK.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llOK_LinkClicked);
			// 
			// ColumnPropertiesWindow
			// 
			this.AcceptButton = this.llOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.llClose;
			this.ClientSize = new Size(317, 186);
			this.Controls.Add(this.pnlClient);
			this.FormBorderStyle = FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "ColumnPropertiesWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "ColumnPropertiesWindow";
			this.TopMost = true;
			this.Deactivate += new EventHandler(this.ColumnPropertiesWindow_Deactivate);
			this.Leave += new EventHandler(this.ColumnPropertiesWindow_Leave);
			this.MouseLeave += new EventHandler(this.ColumnPropertiesWindow_MouseLeave);
			this.FormClosing += new FormClosingEventHandler(this.ColumnPropertiesWindow_FormClosing);
			this.pnlClient.ResumeLayout(false);
			this.pnlBottom.ResumeLayout(false);
			this.pnlBottom.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
