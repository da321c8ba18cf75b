/*
 * Keeps proxy address and credentials in static fields shared by the whole program. GetProxyUser
 * fills the credentials from install values, and CreateProxy reads the fields at call time, so
 * values must be set before a proxy is built. IsUrlReachable tests a URL through such a proxy.
 */
using System;
using System.Net;

namespace QUANOVAN
{
    public class ProxyUserOptions
    {
        public string Password
        {
            get;
            set;
        }
        public string UserName
        {
            get;
            set;
        }
        public ProxyUserOptions()
        {
        }
    }
    public static class ProxyHelper
    {
        public static bool UseProxy;
        public static string ProxyAddress;
        /// <summary>
        /// Loads the stored user, then the password, from the install values into ProxyUserName
        /// and ProxyPassword and returns the user; without a stored user nothing is loaded and
        /// ProxyUserName is returned as it is.
        /// </summary>
        public static string GetProxyUser()
        {
            string ret = "";
            ret = PInvokeShared.SystemHelper.ReadInstallValue("ProxyUser", PInvokeShared.SystemHelper.IsAdministrator());
            if (string.IsNullOrEmpty(ret))
            {
                return ProxyUserName;
            }
            ProxyUserName = ret;
            // A missing password is stored as an empty string.
            ProxyPassword = PInvokeShared.SystemHelper.ReadInstallValue("ProxyPassword", PInvokeShared.SystemHelper.IsAdministrator()) ?? "";
            return ret;
        }
        public static System.Net.WebProxy CreateProxy()
        {
            // BypassProxyOnLocal is false, so local addresses also go through the proxy, with
            // explicit credentials instead of the default ones.
            return new WebProxy(ProxyAddress)
            {
                BypassProxyOnLocal = false,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(ProxyUserName, ProxyPassword)
            };
        }
        /// <summary>
        /// Only an HTTP 200 reply counts; any other status or any exception, such as a network or
        /// proxy failure, returns false. The default target is a public site.
        /// </summary>
        public static bool IsUrlReachable(string url = "https://www.google.com")
        {
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)WebRequest.Create(url);
            request.Proxy = CreateProxy();
            try
            {
                using (System.Net.HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Both credentials start empty until GetProxyUser finds a stored user.
        /// </summary>
        public static string ProxyUserName = "";
        public static string ProxyPassword = "";
    }
}
