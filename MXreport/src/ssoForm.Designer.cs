namespace MXreport
{
    partial class ssoForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            statusStrip = new System.Windows.Forms.StatusStrip();
            toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripTimerLabel = new System.Windows.Forms.ToolStripStatusLabel();
            timer = new System.Windows.Forms.Timer(components);
            label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)webView21).BeginInit();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // webView21
            // 
            webView21.AllowExternalDrop = true;
            webView21.CreationProperties = null;
            webView21.DefaultBackgroundColor = System.Drawing.Color.White;
            webView21.Dock = System.Windows.Forms.DockStyle.Fill;
            webView21.Location = new System.Drawing.Point(0, 0);
            webView21.Name = "webView21";
            webView21.Size = new System.Drawing.Size(698, 466);
            webView21.TabIndex = 4;
            webView21.ZoomFactor = 1D;
            // 
            // statusStrip
            // 
            statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripStatusLabel, toolStripTimerLabel });
            statusStrip.Location = new System.Drawing.Point(0, 466);
            statusStrip.Name = "statusStrip";
            statusStrip.Size = new System.Drawing.Size(698, 22);
            statusStrip.TabIndex = 5;
            statusStrip.Text = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            toolStripStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripStatusLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            toolStripStatusLabel.Name = "toolStripStatusLabel";
            toolStripStatusLabel.Size = new System.Drawing.Size(622, 17);
            toolStripStatusLabel.Spring = true;
            toolStripStatusLabel.Text = "Status";
            toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripTimerLabel
            // 
            toolStripTimerLabel.Image = Properties.Resources.Clock;
            toolStripTimerLabel.Name = "toolStripTimerLabel";
            toolStripTimerLabel.Size = new System.Drawing.Size(61, 17);
            toolStripTimerLabel.Text = "180 sec";
            // 
            // timer
            // 
            timer.Interval = 1000;
            timer.Tick += timer_Tick;
            // 
            // label1
            // 
            label1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            label1.Location = new System.Drawing.Point(0, 218);
            label1.MinimumSize = new System.Drawing.Size(60, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(698, 31);
            label1.TabIndex = 6;
            label1.Text = "Loading...";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ssoForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(698, 488);
            Controls.Add(webView21);
            Controls.Add(statusStrip);
            Controls.Add(label1);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(700, 500);
            Name = "ssoForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "MXreport SSO Login";
            TopMost = true;
            Load += ssoForm_Load;
            ((System.ComponentModel.ISupportInitialize)webView21).EndInit();
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.ToolStripStatusLabel toolStripTimerLabel;
        private System.Windows.Forms.Label label1;
    }
}
