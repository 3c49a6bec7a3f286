/*
 * Logs a user in to a server's "/newapi/" endpoint with multi-factor authentication, and remembers
 * a trusted device for each server and user in the current user's registry. The mfa constructor
 * runs the whole flow. It reads the stored device id and key, tries a trusted-device login when an
 * id is stored and a plain login otherwise, and opens the one-time-code form when the server asks
 * for a code. MFAprocessor posts each form-encoded request, deserializes the JSON reply and copies
 * its fields into public state that the caller reads after each call. The form gets the same
 * MFAprocessor, and the state it hands back decides what is saved to the registry.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using System.Collections.Generic;
using Cyronex.Utils;
using System.Web.Script.Serialization;
using System.Linq;
using System.Windows.Forms;

namespace MXreport
{
    /// <summary>
    /// Everything happens in the constructor. Afterwards status holds the outcome: 1 means logged
    /// in, 0 means failed or cancelled, and other values are copied from MFAprocessor.
    /// </summary>
    class mfa
    {
        /// <summary>
        /// Built from the server and user name, so each account on each server keeps its own
        /// trusted device.
        /// </summary>
        string RegistryPath;
        const string RgPath = @"SOFTWARE\Cyronex\MxReport\MFA\";

        FormUrlEncodedContent content_userInitialLogin;
        FormUrlEncodedContent content_IDCodeToken;
        /// <summary>
        /// Holds the server's replies for the whole login. It is replaced by the form's instance
        /// after a confirmed one-time-code dialog.
        /// </summary>
        MFAprocessor MFP;
        public int status = 0;
        public string message;

        string uname;
        string passw;
        string Address;
        string registry_trustedDeviceId;
        string registry_trustedDeviceKey;

        otcForm fmOTC = new otcForm();

        public mfa(string url, string username, string password)
        {
            // The url argument is a bare host; the scheme and the API path are added here.
            Address = "https://"+url + "/newapi/";

            uname = username;
            passw = password;
            status = 0;
            MFP = new MFAprocessor(Address);
            RegistryPath = RgPath + url + "\\" + uname;
            // CreateSubKey opens the key, or creates an empty one on first use, so reading never
            // fails on a missing key.
            RegistryKey reg_key = Registry.CurrentUser.CreateSubKey(RegistryPath);
            // Values are stored encrypted; saveToRegistry writes them with EncryptAes.
            registry_trustedDeviceId = CryptoUtils.DecryptAes((string)reg_key.GetValue("trustedDeviceId"));
            registry_trustedDeviceKey = CryptoUtils.DecryptAes((string)reg_key.GetValue("trustedDeviceKey"));
            // An empty id means no device is remembered. forgetTrustedDevice then resets MFP and
            // overwrites the stored values.
            if (registry_trustedDeviceId != "")
            {
                MFP.trustedDeviceKey = registry_trustedDeviceKey;
                MFP.trustedDeviceId = registry_trustedDeviceId;
                MFP.trustedDevice = true;
            }
            else
            {
                forgetTrustedDevice();
            }
            reg_key.Close();
            reg_key.Dispose();

            // Every request has the same shape: a JSON string in the "data" field next to a
            // "command" field.
            string Json_object = "{ \"userLogin\": \"" + username + "\", \"password\": \"" + password + "\"}";

            content_userInitialLogin = new FormUrlEncodedContent(new[]
            {
                    new KeyValuePair<string, string>("data", Json_object),
                    new KeyValuePair<string, string>("command", "login")
            });

            // Built even when no device id is stored, because the form reuses this content.
            Json_object = "{ \"userLogin\": \"" + uname + "\", \"password\": \"" + passw + "\", \"trustedDeviceId\": \"" + registry_trustedDeviceId + "\"}";
            fmOTC.content_userLoginTrusted = new FormUrlEncodedContent(new[]
            {
                    new KeyValuePair<string, string>("data", Json_object),
                    new KeyValuePair<string, string>("command", "login")
            });

            if (MFP.trustedDevice)
            {
                MFP.userLoginTrusted(fmOTC.content_userLoginTrusted);
                // The server wants a one-time code instead, or no reply set "detailed". Forgetting
                // clears MFP.trustedDevice, so the code path below is taken.
                if ((MFP.detailed == "loginOTCAuthRequired") | (MFP.detailed == null))
                {
                    forgetTrustedDevice();
                }
                if (MFP.detailed == "loginTrustedDeviceAuthRequired")      //с сервера пришел запрос на подтверждение trusted устройства
                {
                    byte[] Key = System.Convert.FromBase64String(registry_trustedDeviceKey);                                    //ключ в base64 преобразовать в массив байт
                    string s_mykey = System.Text.Encoding.UTF8.GetString(Key);                                                  //ключ для шифра

                    byte[] Salt = System.Convert.FromBase64String(MFP.authSessionToken);                                        //токен в base64 преобразовать в массив байт
                    string s_mysalt = System.Text.Encoding.UTF8.GetString(Salt);                                                //строка для соли при генерации ключа

                    int keyLength = s_mykey.Length;              //длина итогового ключа
                    int iterations = 1000;

                    // The device code is PBKDF2 with SHA-512 and 1000 iterations over the decoded
                    // key text. The decoded session token is the salt, and the output has as many
                    // bytes as the key text has characters.
                    var keyFinal = new Rfc2898DeriveBytes(s_mykey, Encoding.ASCII.GetBytes(s_mysalt), iterations, HashAlgorithmName.SHA512);
                    var key_result = keyFinal.GetBytes(keyLength);
                    // Lower-case hex doubles the length: a 32-character key gives 32 bytes, which
                    // is 64 hex digits.
                    string s_keyresult = BitConverter.ToString(key_result).Replace("-", "").ToLower();

                    // The token goes back in the base64 form it arrived in, not the decoded salt
                    // string.
                    Json_object = "{ \"trustedDeviceId\": \"" + registry_trustedDeviceId + "\", \"trustedDeviceCode\": \"" + s_keyresult + "\",\"authSessionToken\": \"" + MFP.authSessionToken + "\"}";

                    content_IDCodeToken = new FormUrlEncodedContent(new[]
                    {
                    new KeyValuePair<string, string>("session", MFP.session),
                    new KeyValuePair<string, string>("data", Json_object),
                    new KeyValuePair<string, string>("command", "adm_login_mfa")
                    });
                    // The reply is parsed into MFP, and its status is copied just below.
                    MFP.trustedDeviceLogin(content_IDCodeToken);
                }
                status = MFP.status;
            }
            else
            {
                // The username and password arguments are not used by userLogin itself; only the
                // prepared content is sent.
                MFP.userLogin(username, password, content_userInitialLogin);
                status = MFP.status;
                message = MFP.message;
            }
            
            
            // forgetTrustedDevice sets status to 0 and MFP.success to false, so a forgotten device
            // reaches this block only if the server reply set them again.
            if (MFP.success | (status == 1))
            {
                // Entered when no key is stored or trusted mode was dropped. Otherwise the trusted
                // login already finished and its status stands.
                if ((registry_trustedDeviceKey == "") | (MFP.trustedDevice == false))
                {
                    // Forgetting first means an old device is gone even if the dialog is
                    // cancelled. In that case status stays 0 from forgetTrustedDevice.
                    if (MFP.detailed == "loginOTCAuthRequired")
                    {
                        forgetTrustedDevice();
                        fmOTC.MFP = MFP;
                        // Sets MFP.status to 3 before the dialog; status here is only updated
                        // after OK.
                        MFP.status = 3;
                        DialogResult dr = fmOTC.ShowDialog();
                        if (dr == DialogResult.OK)
                        {
                            MFP = fmOTC.MFP;
                            // Stores the id and key from the server's last reply when the device
                            // was trusted, and clears them otherwise.
                            if (MFP.trustedDevice)
                                saveToRegistry(MFP.trustedDeviceId, MFP.trustedDeviceKey);
                            else saveToRegistry("", "");
                            status = MFP.status;
                        }
                    }
                    else status = 1;
                }
                else status = MFP.status;
            }
        }

        /// <summary>
        /// Resets this class's status and MFP's trusted-device fields together, and overwrites the
        /// stored values with encrypted empty strings so a stale device is not reused.
        /// </summary>
        void forgetTrustedDevice()
        {
            status = 0;
            MFP.success = false;
            MFP.trustedDevice = false;
            MFP.trustedDeviceId = "";
            MFP.trustedDeviceKey = "";
            saveToRegistry("", "");
        }

        /// <summary>
        /// Writes both values on every call, so a device id and key are never saved apart.
        /// </summary>
        void saveToRegistry(string Id, string Key)
        {
            RegistryKey reg_key = Registry.CurrentUser.CreateSubKey(RegistryPath);
            reg_key.SetValue("trustedDeviceId", CryptoUtils.EncryptAes(Id));
            reg_key.SetValue("trustedDeviceKey", CryptoUtils.EncryptAes(Key));
            reg_key.Close();
            reg_key.Dispose();
        }

    }

    /// <summary>
    /// Holds the state of one login conversation. Each call posts, parses and overwrites only the
    /// fields the reply contains; missing fields keep earlier values.
    /// </summary>
    public class MFAprocessor
    {
        string URI;
        public string authSessionToken;
        public string session;
        /// <summary>
        /// 0 means failed, 1 logged in, 3 an error reply or a pending code.
        /// </summary>
        public int status = 0;
        public bool success = false;
        public string message;

        public bool trustedDeviceModeServer;
        public string detailed;
        public bool trustedDevice;

        public int otcLength;
        public string otccode;
        public string loginResult;
        int otcResendDelay;
        int trustedDeviceLifeTime;
        public string mfaAuthResult;
        public string trustedDeviceId;
        public string trustedDeviceKey;


        public MFAprocessor(string url)
        {
            URI = url;
        }

        /// <summary>
        /// Like the other request methods, it blocks until the server answers and then updates the
        /// fields through ResponseParser.
        /// </summary>
        public void trustedDeviceLogin(FormUrlEncodedContent content_IDCodeToken)
        {
            Dictionary<string, object> Json_result = (Dictionary<string, object>)PostAndGet(content_IDCodeToken);
            ResponseParser(Json_result);
        }

        public void userLogin(string username, string password, FormUrlEncodedContent content_userInitialLogin)
        {
            Dictionary<string, object> Json_result = (Dictionary<string, object>)PostAndGet(content_userInitialLogin);
            ResponseParser(Json_result);
        }

        /// <summary>
        /// otccode, authSessionToken and session must already be set, the last two from an earlier
        /// reply.
        /// </summary>
        public void OTC(bool trusteddevice)
        {
            Dictionary<string, object> Json_result = (Dictionary<string, object>)PostAndGet(content_OTC(trusteddevice));
            ResponseParser(Json_result);
        }

        FormUrlEncodedContent content_OTC(bool trusteddevice)
        {
            // With code "123456" and trusteddevice true the data becomes {"otc": "123456",
            // "authSessionToken": ..., "trustThisDevice":true}.
            string Json_object = "{ \"otc\": \"" + otccode + "\",\"authSessionToken\": \"" + authSessionToken + "\",\"trustThisDevice\":";
            if (trusteddevice)
            {
                Json_object = Json_object + "true}";
            }
            else
            {
                Json_object = Json_object + "false}";
            }
            return new FormUrlEncodedContent(new[]
            {
                    new KeyValuePair<string, string>("session", session),
                    new KeyValuePair<string, string>("data", Json_object),
                    new KeyValuePair<string, string>("command", "adm_login_mfa")
            });

        }

        /// <summary>
        /// After parsing, status is overwritten from success. So an error reply's 3, or a loginOk's
        /// 1 without success, ends up as 0.
        /// </summary>
        public void userLoginTrusted(FormUrlEncodedContent content_userLoginTrusted)
        {
            Dictionary<string, object> Json_result = (Dictionary<string, object>)PostAndGet(content_userLoginTrusted);
            ResponseParser(Json_result);
            if (success) status = 1; else status = 0;
        }

        /// <summary>
        /// Callers cast the result to a dictionary. JavaScriptSerializer returns that type for a
        /// JSON object, so a reply that is not an object fails the cast.
        /// </summary>
        public object PostAndGet(FormUrlEncodedContent content)
        {
            string Json_string = post(content).Content.ReadAsStringAsync().Result;
            return JsonToObject<Object>(Json_string); 
        }

        /// <summary>
        /// Blocks on Result. The body is read whatever the HTTP status code is.
        /// </summary>
        HttpResponseMessage post(FormUrlEncodedContent content)
        {
            HttpClient client = new HttpClient();
            return client.PostAsync(URI, content).Result;
        }

        T JsonToObject<T>(string p_Json)
        {
            JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
            return javaScriptSerializer.Deserialize<T>(p_Json);
        }

        /// <summary>
        /// Token and session are passed in rather than taken from the fields. The reply does not
        /// change this object's state.
        /// </summary>
        public void otc_resend(string authSessionToken, string session)
        {
            string Json_object = "{ \"authSessionToken\": \"" + authSessionToken + "\"}";

            FormUrlEncodedContent myFormUrlEncodedContent = new FormUrlEncodedContent(new[]
            {
                    new KeyValuePair<string, string>("session", session),
                    new KeyValuePair<string, string>("data", Json_object),
                    new KeyValuePair<string, string>("command", "adm_otc_resend")
            });
            Dictionary<string, object> Json_result = (Dictionary<string, object>)PostAndGet(myFormUrlEncodedContent);          
        }

        /// <summary>
        /// Keys are handled in the order they are read. Both error and loginResult set status, so
        /// the last one read decides; success can only raise it to 1.
        /// </summary>
        void ResponseParser(Dictionary<string, object> Json_list)
        {
            foreach (KeyValuePair<string, object> myItem in Json_list)
            {
                switch (myItem.Key)
                {
                    case "error":
                        status = 3;
                        // The error value is a JSON array, and its first element becomes the
                        // message.
                        var array = ((System.Collections.IEnumerable)myItem.Value).Cast<object>().Select(x => x.ToString()).ToArray();
                        message = array[0];
                        break;

                    case "loginResult":
                        loginResult = Convert.ToString(myItem.Value);
                        // loginResult values other than these two leave status unchanged.
                        switch (loginResult)
                        {
                            case "loginFailed":
                                status = 0;
                                break;
                            case "loginOk":
                                status = 1;
                                break;
                            default:
                                break;
                        }
                        break;
                    case "mfaAuthResult":
                        mfaAuthResult = Convert.ToString(myItem.Value);
                        break;
                    case "trustedDeviceId":
                        trustedDeviceId = Convert.ToString(myItem.Value);
                        break;
                    case "trustedDeviceKey":
                        trustedDeviceKey = Convert.ToString(myItem.Value);
                        break;
                    case "success":
                        success = Convert.ToBoolean(myItem.Value);
                        // A false success leaves status as the earlier keys set it.
                        if (success)
                            status = 1;  
                        break;
                    case "session":
                        session = Convert.ToString(myItem.Value);
                        break;
                    // Nested "mfa" object; keys other than these six are ignored.
                    case "mfa":
                        foreach (KeyValuePair<string, object> myProperty in (Dictionary<string, object>)myItem.Value)
                        {
                            switch (myProperty.Key)
                            {
                                case "detailed":
                                    detailed = Convert.ToString(myProperty.Value);
                                    break;
                                case "authSessionToken":
                                    authSessionToken = Convert.ToString(myProperty.Value);
                                    break;
                                case "trustedDeviceMode":
                                    trustedDeviceModeServer = Convert.ToBoolean(myProperty.Value);
                                    break;
                                case "otcLength":
                                    otcLength = Convert.ToInt32(myProperty.Value);
                                    break;
                                case "otcResendDelay":
                                    otcResendDelay = Convert.ToInt32(myProperty.Value);
                                    break;
                                case "trustedDeviceLifeTime":
                                    trustedDeviceLifeTime = Convert.ToInt32(myProperty.Value);
                                    break;
                            }
                        }
                        break;
                    // A top-level "detailed" is accepted as well as the nested one, and whichever
                    // is read last wins.
                    case "detailed":
                        detailed = Convert.ToString(myItem.Value);
                        break;
                    default:
                        break;
                }
            }

        }
    }
}
