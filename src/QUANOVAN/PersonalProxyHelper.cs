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
        /// Stores the user, then the password, under install values; the first non-empty result is
        /// returned and stops the second write.
        /// </summary>
        public static string GetProxyUser()
        {
            string ret = "";
            ret = PInvokeShared.SystemHelper.WriteInstallValue("ProxyUser", ProxyUserName, PInvokeShared.SystemHelper.IsAdministrator());
            if (!string.IsNullOrEmpty(ret))
            {
                return ret;
            }
            ret = PInvokeShared.SystemHelper.WriteInstallValue("ProxyPassword", ProxyPassword, PInvokeShared.SystemHelper.IsAdministrator());
            return ret;
        }
        /// <summary>
        /// Credentials are sent even to local addresses, because bypass is off.
        /// </summary>
        public static System.Net.WebProxy CreateProxy()
        {
            return new WebProxy(ProxyAddress)
            {
                BypassProxyOnLocal = false,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(ProxyUserName, ProxyPassword)
            };
        }
        /// <summary>
        /// Any failure, timeout or non-200 status gives false; redirects are followed by
        /// HttpWebRequest before the status is checked.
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
        public static string ProxyUserName = "";
        public static string ProxyPassword = "";
    }
}
