using System;
using System.Drawing;
using System.Windows.Forms;
using Cyronex.Utils.Logger;
using MXreport.Types;

namespace MXreport
{
	/// <summary>
	/// Logs in to the MX: its address and administrator login, optionally with the CDR database of an external
	/// archive. OK only once GD.Instance.ConnectionManager.Connect has succeeded.
	/// </summary>
	class LoginForm : Form
	{
		readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8), AutoSize = true };
		readonly TextBox mxAddress = new TextBox(), mxUser = new TextBox(), mxPassword = new TextBox { UseSystemPasswordChar = true };
		readonly CheckBox useExternal = new CheckBox { Text = "Use external archive", AutoSize = true };
		readonly TextBox dbHost = new TextBox(), dbPort = new TextBox(), dbName = new TextBox(), dbUser = new TextBox(),
			dbPassword = new TextBox { UseSystemPasswordChar = true };
		readonly Label progress = new Label { AutoSize = true, MaximumSize = new Size(360, 0) };
		readonly Button connectButton = new Button { Text = "Connect" };

		public LoginForm()
		{
			Text = "MXreport login";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = MinimizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			// A new MXConnection gives the defaults for the archive port, user and database.
			MXConnection defaults = new MXConnection();
			dbPort.Text = defaults.MySqlPort.ToString();
			dbUser.Text = defaults.MySqlUser;
			dbName.Text = defaults.MySqlDb;
			Add("MX address", mxAddress);
			Add("User", mxUser);
			Add("Password", mxPassword);
			Add("", useExternal);
			Add("Archive server", dbHost);
			Add("Port", dbPort);
			Add("Database", dbName);
			Add("Database user", dbUser);
			Add("Database password", dbPassword);
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Add("", new FlowLayoutPanel { AutoSize = true, Controls = { connectButton, cancelButton } });
			table.Controls.Add(progress);
			table.SetColumnSpan(progress, 2);
			Controls.Add(table);
			AcceptButton = connectButton;
			CancelButton = cancelButton;
			// Archive fields are editable only while the external archive is checked.
			EventHandler archiveChanged = (s, e) => { foreach (TextBox t in new[] { dbHost, dbPort, dbName, dbUser, dbPassword }) t.Enabled = useExternal.Checked; };
			useExternal.CheckedChanged += archiveChanged;
			// Run once so the fields start in the state that matches the box.
			archiveChanged(null, null);
			connectButton.Click += connectButton_Click;
		}

		void Add(string caption, Control control)
		{
			table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
			table.Controls.Add(control);
			if (control is TextBox)
				control.Width = 200;
		}

		void connectButton_Click(object sender, EventArgs e)
		{
			// TryParse always runs, so port is assigned (0 on failure); a bad port is refused only
			// when the archive is used.
			if (!uint.TryParse(dbPort.Text, out uint port) && useExternal.Checked)
			{
				MessageBox.Show(this, "The port must be a number", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			MXConnection connection = MXConnection.FromParameters(mxAddress.Text.Trim(), mxUser.Text, mxPassword.Text, true,
				useExternal.Checked, dbHost.Text.Trim(), port, dbUser.Text, dbPassword.Text, dbName.Text.Trim());
			string error;
			// Disabled while connecting, since DoEvents in the progress callback would otherwise
			// let Connect be clicked again.
			table.Enabled = false;
			try
			{
				bool connected = GD.Instance.ConnectionManager.Connect(connection, message => { progress.Text = message; Application.DoEvents(); });
				error = connected ? null : GD.Instance.ConnectionManager.ErrorMessage;
			}
			catch (Exception ex)
			{
				Logger.Error("Login error: " + ex);
				// The inner exception's message is shown when there is one.
				error = (ex.InnerException ?? ex).Message;
			}
			table.Enabled = true;
			progress.Text = "";
			// Only success sets OK and closes the dialog; on failure it stays open with the
			// entered values.
			if (error == null)
				DialogResult = DialogResult.OK;
			else
				MessageBox.Show(this, error, "Login failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
