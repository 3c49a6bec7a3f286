/*
 * Shows an SSO login page in an embedded browser and closes the dialog with OK or Abort depending
 * on how the sign-in ends. The constructor builds the start address from the host, path and token,
 * then starts a one-second countdown. The load handler initializes the browser, subscribes to
 * completed navigations and then navigates. Only a page whose address ends in "/saml/acs" decides
 * the result, judged by its status and body. If the token lifetime runs out first, the countdown
 * aborts the dialog.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Cyronex.Utils.Logger;

namespace MXreport
{
    public partial class ssoForm : Form
    {
        private readonly IPAddress address;
        private readonly string url;
        private readonly string token;
        private readonly int tokenLifetime;


        public ssoForm(IPAddress address, string url, string token, int tokenLifetime)
        {
            InitializeComponent();
            this.address = address;
            this.url = string.Format("https://{0}{1}?token={2}", address.ToString(), url, token);
            this.token = token;
            this.tokenLifetime = tokenLifetime;
            // The passed lifetime replaces the field initializer of 180.
            timeLeft = tokenLifetime;
            timer.Start();
        }

        private async void ssoForm_Load(object sender, EventArgs e   )
        {
            toolStripStatusLabel.Text = "";

            // CoreWebView2 exists only after this await, and the handler is attached before Source
            // is set so the first navigation is observed.
            await webView21.EnsureCoreWebView2Async(null);

            webView21.CoreWebView2.NavigationCompleted += async (s, ev) =>
            {
                string urlNow = this.webView21.Source?.AbsoluteUri;
                toolStripStatusLabel.Text = urlNow;
                Application.DoEvents();
                Logger.Trace(string.Format("http code: {0}, url:{1}", ev.HttpStatusCode, urlNow));
                // Intermediate pages and redirects are ignored.
                if (urlNow == null || !urlNow.EndsWith("/saml/acs"))
                {
                    return;
                }
                // Success needs a successful navigation, status 200 and no error in the page body;
                // anything else at this page ends in Abort.
                bool ssoFailed = !(ev.IsSuccess && ev.HttpStatusCode == 200);
                // SSO display error in DOM and 200 reply status
                try
                {
                    string scriptResult = await webView21.ExecuteScriptAsync("document.body.innerText");
                    Logger.Trace("scriptResult: " + scriptResult);

                    // ExecuteScriptAsync returns the body text as a JSON string literal, so the
                    // quotes are stripped and escapes undone before parsing it as an error object.
                    string json = Regex.Unescape(scriptResult.Trim('"'));

                    SsoErrorResponse errorResponse = JsonToObject<SsoErrorResponse>(json);
                    if (errorResponse != null && errorResponse.error?.msg != null)
                    {
                        ssoFailed = true;
                        Logger.Error("SSO Error: " + errorResponse.error.msg);
                    }
                    else if (ssoFailed)
                    {
                        Logger.Error("SSO Error: Unknown response");
                    }
                }
                catch (Exception exc)
                {
                    // A body that isn't JSON is expected on success, so the parse error is logged
                    // only when the navigation already failed.
                    if (ssoFailed)
                    {
                        Logger.Error("JSON parsing error: " + exc);
                    }
                }
                if (!ssoFailed)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
                DialogResult = DialogResult.Abort;
                Close();
            };

            webView21.Source = new Uri(this.url);
        }

        private int timeLeft = 180;

        private void timer_Tick(object sender, EventArgs e)
        {
            timeLeft--;
            // Closing happens below zero, so a lifetime of 3 aborts on the fourth tick, and the
            // label then shows the reset value.
            if (timeLeft < 0)
            {
                timer.Stop();
                timeLeft = tokenLifetime;
                Logger.Warning(string.Format("SSO token lifetime {0} sec expired", tokenLifetime));
                DialogResult = DialogResult.Abort;
                Close();
            }
            toolStripTimerLabel.Text = string.Format("{0} sec", timeLeft);
            Application.DoEvents();
        }
        private T JsonToObject<T>(string p_Json)
        {
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            return serializer.Deserialize<T>(p_Json);
        }
        /// <summary>
        /// Matches a body like {"error":{"msg":"..."}}; a body without error.msg is not counted as
        /// an error.
        /// </summary>
        public class SsoErrorResponse
        {
            public ErrorInfo error { get; set; }
            public class ErrorInfo
            {
                public string msg { get; set; }
            }
        }


    }
}
