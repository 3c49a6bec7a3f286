using System;
using System.Collections.Generic;
using Cyronex.Utils.Logger;
using System.ComponentModel;
using System.Windows.Forms;
using MXreport.ValueEditors;
using MXreport.TemplateElements;
using Cyronex.Utils.DbUtils;

namespace MXreport
{
	public class ValueEditorForm : Form
	{
		private static int MAX_CLAUSES = 5;
		private static int loadingTick = 0;
		private static int executingQueries = 0;

		private ReportTemplate reportTemplate;

		private IContainer components;
		private Panel pnlBottom;
		private Button btnCancel;
		private Button btnOK;
		private Label lblLoading;
		private Timer tmrLoading;
		private Panel pnlAddMore;
		private LinkLabel lblAddMore;
		private Panel pnlMatchRule;
		private Panel pnlHeader;
		private Label label1;
		private Label label4;
		private Label label2;
		private Label label3;
		private Panel pnlClient;
		private ComboBox cbMatchRule;
		private Panel panel2;
		private Panel panel1;

		public ValueEditorForm()
		{
			InitializeComponent();
			cbMatchRule.SelectedIndex = 0;
			clause = new ConditionClause();
		}

		public ReportTemplate ReportTemplate
		{
			set { reportTemplate = value; }
			get { return reportTemplate; }
		}

		public void DisableExtendedOptions()
		{
			foreach (Control c in pnlClient.Controls) {
				if (c is ClausePanel) {
					(c as ClausePanel).DisableExtendedOptions();
				}
			}
		}

		public ConditionClause Clause
		{
			set
			{
				clause.Assign(value);
				UpdateControls();
			}
			get
			{
				return clause;
			}
		}

		private void UpdateControls()
		{
			AddClausePanel(clause);
			foreach (ConditionClause cc in clause.Supplementary) {
				AddClausePanel(cc);
			}
			if (clause.Supplementary.Count > 0 && clause.Supplementary[0].LogicalOperator == ConditionLogicalOperator.loOR) {
				cbMatchRule.SelectedIndex = 1;
			}
			EnDisableControls();
			AdjustFormHeight();
		}

		private bool ValidateData()
		{
			foreach (ClausePanel cp in pnlClient.Controls) {
				if (!cp.ValidateValue()) {
					return false;
				}
			}
			return true;
		}

		private void SaveData()
		{
			foreach (ClausePanel cp in pnlClient.Controls) {
				if (cp.Clause != clause) {
					cp.Clause.LogicalOperator = cbMatchRule.SelectedIndex == 0 ? ConditionLogicalOperator.loAND : ConditionLogicalOperator.loOR;
				}
				cp.SaveValues();
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!ValidateData()) {
				return;
			}
			SaveData();
			DialogResult = DialogResult.OK;
		}

		private void EnDisableControls()
		{
			btnOK.Enabled = true;
			ShowHideAddClauseLabel();
		}

		private void ValueEditorForm_Activated(object sender, EventArgs e)
		{
			EnDisableControls();
		}

		private void tmrLoading_Tick(object sender, EventArgs e)
		{
			loadingTick = (loadingTick + 1) % 5;
			lblLoading.Text = new string('.', loadingTick) + "loading data";
			lblLoading.Visible = true;
		}

		private ConditionClause clause;
		private bool specialClause;
		private void AddClausePanel(ConditionClause clause)
		{
			ClausePanel cp = new ClausePanel();
			cp.Dock = DockStyle.Top;
			cp.CanRemove = pnlClient.Controls.Count > 0;
			cp.ReportTemplate = reportTemplate;
			cp.OnRemoveClicked += cp_OnRemoveClicked;
			cp.OnStartAuxDataExecuting += cp_OnStartAuxDataExecuting;
			cp.OnCompleteAuxDataExecuting += cp_OnCompleteAuxDataExecuting;
			pnlClient.Controls.Add(cp);
			pnlClient.Controls.SetChildIndex(cp, 0);
			cp.Clause = clause;
			if (clause.Element != null && clause.IsReadOnly) {
				cp.DisableElementSelector();
				specialClause = true;
			}
		}

		private void cp_OnCompleteAuxDataExecuting(object sender, RunWorkerCompletedEventArgs e)
		{
			if (executingQueries > 0) {
				executingQueries--;
			}
			if (executingQueries == 0) {
				tmrLoading.Stop();
				lblLoading.Visible = false;
			}

			DbStringsReader dbReader = sender as DbStringsReader;
			#if DEBUG
			System.Diagnostics.Debug.Assert(dbReader != null, "DbStringsReader is null");
			#endif

			if (e.Error != null)
			{
				Logger.Error("Error while executing sql: " + e.Error.Message);
				return;
			}

			Element elem = (Element)dbReader.Object;

			elem.AuxiliaryList.Table = dbReader.Table;
			elem.AuxiliaryList.Unlock();

			ValueEditorForm vef = ActiveForm as ValueEditorForm;
			if (vef == null && Visible)  // dialog is shown but not active yet
			{
				vef = this;
			}

			if (vef != null) {
				foreach (Control c in pnlClient.Controls) {
					ClausePanel cp = c as ClausePanel;
					if (cp != null) {
						cp.SetAuxData(elem);
					}
				}
			}
		}

		private void cp_OnStartAuxDataExecuting(object sender, System.EventArgs e)
		{
			executingQueries++;
			tmrLoading.Enabled = true;
		}

		private void cp_OnRemoveClicked(object sender, System.EventArgs e)
		{
			ClausePanel cp = sender as ClausePanel;
			#if DEBUG
			System.Diagnostics.Debug.Assert(cp != null);
			#endif
			clause.Supplementary.Remove(cp.Clause);
			cp.Dispose();
			EnDisableControls();
			AdjustFormHeight();
		}

		private void AdjustFormHeight()
		{
			int height = 0;
			foreach (Control c in pnlClient.Controls) {
				height += c.Height;
			}
			SetClientSizeCore(ClientSize.Width, height + pnlHeader.Height + pnlBottom.Height
				+ (CanAddClause ? pnlAddMore.Height : 0) + (MatchRule ? pnlMatchRule.Height : 0));
		}

		private bool MatchRule
		{
			get
			{
				return pnlClient.Controls.Count > 1;
			}
		}

		private bool CanAddClause
		{
			get
			{
				return pnlClient.Controls.Count < MAX_CLAUSES && reportTemplate.GetType() == typeof(ReportEngines.CDR.CDRReportTemplate) && !specialClause;
			}
		}

		private void ShowHideAddClauseLabel()
		{
			pnlAddMore.Visible = CanAddClause;
			pnlMatchRule.Visible = MatchRule;
		}

		private void lblAddMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (!CanAddClause) {
				return;
			}
			ConditionClause cc = new ConditionClause();
			clause.Supplementary.Add(cc);
			AddClausePanel(cc);
			EnDisableControls();
			AdjustFormHeight();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			pnlBottom = new Panel();
			panel2 = new Panel();
			lblLoading = new Label();
			btnCancel = new Button();
			btnOK = new Button();
			tmrLoading = new Timer(components);
			pnlAddMore = new Panel();
			lblAddMore = new LinkLabel();
			pnlMatchRule = new Panel();
			panel1 = new Panel();
			cbMatchRule = new ComboBox();
			pnlHeader = new Panel();
			label1 = new Label();
			label4 = new Label();
			label2 = new Label();
			label3 = new Label();
			pnlClient = new Panel();
			pnlBottom.SuspendLayout();
			pnlAddMore.SuspendLayout();
			pnlMatchRule.SuspendLayout();
			pnlHeader.SuspendLayout();
			SuspendLayout();
			//
			// pnlBottom
			//
			pnlBottom.Controls.Add(panel2);
			pnlBottom.Controls.Add(lblLoading);
			pnlBottom.Controls.Add(btnCancel);
			pnlBottom.Controls.Add(btnOK);
			pnlBottom.Dock = DockStyle.Bottom;
			pnlBottom.Location = new System.Drawing.Point(0, 164);
			pnlBottom.Name = "pnlBottom";
			pnlBottom.Size = new System.Drawing.Size(776, 38);
			pnlBottom.TabIndex = 0;
			//
			// panel2
			//
			panel2.BorderStyle = BorderStyle.FixedSingle;
			panel2.Dock = DockStyle.Top;
			panel2.Location = new System.Drawing.Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(776, 1);
			panel2.TabIndex = 5;
			//
			// lblLoading
			//
			lblLoading.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			lblLoading.ForeColor = System.Drawing.SystemColors.ControlDark;
			lblLoading.Location = new System.Drawing.Point(610, 7);
			lblLoading.Name = "lblLoading";
			lblLoading.Size = new System.Drawing.Size(142, 22);
			lblLoading.TabIndex = 4;
			lblLoading.Tag = "0";
			lblLoading.Text = "loading data from DB";
			lblLoading.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			lblLoading.Visible = false;
			//
			// btnCancel
			//
			btnCancel.Anchor = AnchorStyles.Bottom;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(391, 6);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 1;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			//
			// btnOK
			//
			btnOK.Anchor = AnchorStyles.Bottom;
			btnOK.Location = new System.Drawing.Point(310, 6);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 0;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += btnOK_Click;
			//
			// tmrLoading
			//
			tmrLoading.Interval = 500;
			tmrLoading.Tag = "0";
			tmrLoading.Tick += tmrLoading_Tick;
			//
			// pnlAddMore
			//
			pnlAddMore.Controls.Add(lblAddMore);
			pnlAddMore.Dock = DockStyle.Bottom;
			pnlAddMore.Location = new System.Drawing.Point(0, 144);
			pnlAddMore.Name = "pnlAddMore";
			pnlAddMore.Size = new System.Drawing.Size(776, 20);
			pnlAddMore.TabIndex = 13;
			//
			// lblAddMore
			//
			lblAddMore.AutoSize = true;
			lblAddMore.Location = new System.Drawing.Point(8, 3);
			lblAddMore.Name = "lblAddMore";
			lblAddMore.Size = new System.Drawing.Size(71, 13);
			lblAddMore.TabIndex = 0;
			lblAddMore.TabStop = true;
			lblAddMore.Text = "add condition";
			lblAddMore.LinkClicked += lblAddMore_LinkClicked;
			//
			// pnlMatchRule
			//
			pnlMatchRule.Controls.Add(panel1);
			pnlMatchRule.Controls.Add(cbMatchRule);
			pnlMatchRule.Dock = DockStyle.Top;
			pnlMatchRule.Location = new System.Drawing.Point(0, 0);
			pnlMatchRule.Name = "pnlMatchRule";
			pnlMatchRule.Size = new System.Drawing.Size(776, 36);
			pnlMatchRule.TabIndex = 15;
			//
			// panel1
			//
			panel1.BorderStyle = BorderStyle.FixedSingle;
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new System.Drawing.Point(0, 35);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(776, 1);
			panel1.TabIndex = 1;
			//
			// cbMatchRule
			//
			cbMatchRule.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cbMatchRule.DropDownStyle = ComboBoxStyle.DropDownList;
			cbMatchRule.FormattingEnabled = true;
			cbMatchRule.Items.AddRange(new object[] {
				"Match all of the following (and)",
				"Match any of the following (or)"});
			cbMatchRule.Location = new System.Drawing.Point(561, 9);
			cbMatchRule.Name = "cbMatchRule";
			cbMatchRule.Size = new System.Drawing.Size(195, 21);
			cbMatchRule.TabIndex = 0;
			//
			// pnlHeader
			//
			pnlHeader.Controls.Add(label1);
			pnlHeader.Controls.Add(label4);
			pnlHeader.Controls.Add(label2);
			pnlHeader.Controls.Add(label3);
			pnlHeader.Dock = DockStyle.Top;
			pnlHeader.Location = new System.Drawing.Point(0, 36);
			pnlHeader.Name = "pnlHeader";
			pnlHeader.Size = new System.Drawing.Size(776, 32);
			pnlHeader.TabIndex = 16;
			//
			// label1
			//
			label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			label1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			label1.Location = new System.Drawing.Point(36, 4);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(58, 26);
			label1.TabIndex = 5;
			label1.Text = "Use as parameter";
			label1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			//
			// label4
			//
			label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			label4.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			label4.Location = new System.Drawing.Point(426, 11);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(163, 19);
			label4.TabIndex = 8;
			label4.Text = "Value";
			label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			//
			// label2
			//
			label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			label2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			label2.Location = new System.Drawing.Point(97, 11);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(163, 19);
			label2.TabIndex = 6;
			label2.Text = "Field";
			label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			//
			// label3
			//
			label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			label3.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			label3.Location = new System.Drawing.Point(270, 11);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(146, 19);
			label3.TabIndex = 7;
			label3.Text = "Operator";
			label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			//
			// pnlClient
			//
			pnlClient.Dock = DockStyle.Fill;
			pnlClient.ForeColor = System.Drawing.SystemColors.ControlText;
			pnlClient.Location = new System.Drawing.Point(0, 68);
			pnlClient.Name = "pnlClient";
			pnlClient.Size = new System.Drawing.Size(776, 76);
			pnlClient.TabIndex = 17;
			//
			// ValueEditorForm
			//
			AcceptButton = btnOK;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(776, 202);
			Controls.Add(pnlClient);
			Controls.Add(pnlHeader);
			Controls.Add(pnlMatchRule);
			Controls.Add(pnlAddMore);
			Controls.Add(pnlBottom);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ValueEditorForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Clause Editor";
			Activated += ValueEditorForm_Activated;
			pnlBottom.ResumeLayout(false);
			pnlAddMore.ResumeLayout(false);
			pnlAddMore.PerformLayout();
			pnlMatchRule.ResumeLayout(false);
			pnlHeader.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
