using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace MXreport.InternalClasses
{
	/// <summary>
	/// Wraps the MX's interface library MXreport2MX (class MXreport2MX.Api): what the MX tells about itself,
	/// the database tunnel, the licence and the MX activity log.
	/// </summary>
	class SecurityManager : IDisposable
	{
		public enum LoadResult { Success, DllNotFound, Failed }
		public enum AuthenticationMethod { AM_PASSWORD, AM_SSO_SAML }
		public enum ProxyResult { Success, LoginFailed, AccessDenied, ProxyFailed, UnknownError }

		Type api;

		/// <summary>The library next to the program, or the file named by MXREPORT2MX_PATH.</summary>
		public string DllPath { get; } = Environment.GetEnvironmentVariable("MXREPORT2MX_PATH")
			?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MXreport2MX.dll");
		public int ApiVersion { get; private set; }
		public string ErrorMessage { get; private set; } = string.Empty;
		public AuthenticationMethod AuthMethod { get; private set; }
		public string SsoUrl { get; private set; }
		public string SsoToken { get; private set; }
		public int SsoTokenLifetime { get; private set; }
		public bool IsMySqlProxySupported { get; private set; }
		public string MxVersion { get; private set; }
		public string TimeZone { get; private set; }
		public bool CDRAllowed => api != null && (bool)Get("CDRAllowed");
		public bool ICCAllowed => api != null && (bool)Get("ICCAllowed");

		object Get(string property) => api.GetProperty(property).GetValue(null);
		object Call(string method, params object[] args) => api.GetMethod(method).Invoke(null, args);

		/// <summary>Loads the library and has it connect to the MX for the user.</summary>
		public LoadResult LoadDll(IPAddress mx, string user)
		{
			if (!File.Exists(DllPath))
			{
				ErrorMessage = "MXreport2MX library not found: " + DllPath;
				return LoadResult.DllNotFound;
			}
			try
			{
				api = Assembly.LoadFrom(DllPath).GetType("MXreport2MX.Api", true);
				bool initialized = (bool)Call("Init", mx.ToString(), user);
				ErrorMessage = (string)Get("ErrorMessage");
				if (!initialized)
				{
					api = null;
					return LoadResult.Failed;
				}
				ApiVersion = (int)Get("ApiVersion");
				AuthMethod = (AuthenticationMethod)(int)Get("AuthMethod");
				SsoUrl = (string)Get("SsoUrl");
				SsoToken = (string)Get("SsoToken");
				SsoTokenLifetime = (int)Get("SsoTokenLifetime");
				IsMySqlProxySupported = (bool)Get("MySqlProxySupported");
				MxVersion = (string)Get("MxVersion");
				TimeZone = (string)Get("TimeZone");
				return LoadResult.Success;
			}
			catch (Exception ex)
			{
				api = null;
				ErrorMessage = (ex.InnerException ?? ex).Message;
				return LoadResult.Failed;
			}
		}

		/// <summary>Brings up the database tunnel on the named pipe for the MX login.</summary>
		public ProxyResult MySqlProxyUp(string pipeName, string user, string password)
		{
			if (api == null)
				return ProxyResult.UnknownError;
			return (ProxyResult)(int)Call("MySqlProxyUp", pipeName, user, password);
		}

		public bool VerifyLicense(string dbFingerprint) => api != null && (bool)Call("VerifyLicense", dbFingerprint);

		/// <summary>Writes to the MX activity log.</summary>
		public void MXreport2MX_log_mxreport(string message, string duration, int code)
		{
			if (api != null)
				Call("log_mxreport", message, duration, code);
		}

		/// <summary>Stops the tunnel; the library stays loaded in the process.</summary>
		public void Dispose()
		{
			if (api != null)
				Call("MySqlProxyDown");
			api = null;
		}
	}
}
