using System;
using System.Drawing;
using System.Net.Http;
using System.Windows.Forms;

namespace MXreport
{
	/// <summary>
	/// Asks for the MX's one-time code of a multi-factor login. OK sends it (optionally asking the MX to trust
	/// this device); Resend has the MX send a new code and ends the login with status 2.
	/// </summary>
	class otcForm : Form
	{
		public FormUrlEncodedContent content_userLoginTrusted;
		public MFAprocessor MFP { get; set; }

		readonly TextBox codeTextBox = new TextBox { Left = 12, Top = 36, Width = 150 };
		readonly CheckBox trustCheckBox = new CheckBox { Left = 12, Top = 64, Width = 260, Text = "Trust this device" };
		readonly Label messageLabel = new Label { Left = 12, Top = 92, Width = 300, ForeColor = Color.Red };

		public otcForm()
		{
			Text = "MXreport: one-time code";
			ClientSize = new Size(330, 160);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = MinimizeBox = false;
			Button okButton = new Button { Left = 72, Top = 122, Text = "OK" };
			Button resendButton = new Button { Left = 152, Top = 122, Text = "Resend" };
			Button cancelButton = new Button { Left = 232, Top = 122, Text = "Cancel", DialogResult = DialogResult.Cancel };
			okButton.Click += okButton_Click;
			resendButton.Click += resendButton_Click;
			Controls.AddRange(new Control[] { new Label { Left = 12, Top = 12, Width = 300, Text = "Enter the code the MX has sent you:" },
				codeTextBox, trustCheckBox, messageLabel, okButton, resendButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Shown += (s, e) => { codeTextBox.MaxLength = MFP.otcLength > 0 ? MFP.otcLength : 32767; trustCheckBox.Visible = MFP.trustedDeviceModeServer; };
		}

		void okButton_Click(object sender, EventArgs e)
		{
			MFP.otccode = codeTextBox.Text.Trim();
			MFP.OTC(trustCheckBox.Checked);
			if (MFP.status != 1)
			{
				messageLabel.Text = MFP.message;
				return;
			}
			// The MX answers a trusted device with its id and key, which mfa then stores.
			MFP.trustedDevice = !string.IsNullOrEmpty(MFP.trustedDeviceId);
			DialogResult = DialogResult.OK;
		}

		void resendButton_Click(object sender, EventArgs e)
		{
			MFP.otc_resend(MFP.authSessionToken, MFP.session);
			MFP.status = 2;
			DialogResult = DialogResult.OK;
		}
	}
}
