/*
 * Maps drive J: to a network share through the Win32 NetUseAdd call, using two configuration
 * settings. MapJDrive returns true at once if J:\ already exists. Otherwise it decodes both
 * settings and splits each one around a colon. It then fills a USE_INFO_2 record and returns
 * whether the call reported zero.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace GalriVan
{
    public class DriveMapper
    {
        /// <summary>
        /// Sequential layout with Unicode strings makes the fields marshal in the order and
        /// character width NetUseAdd expects for a level 2 record. Reordering or retyping fields
        /// would break the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct USE_INFO_2
        {
            internal string LocalName;
            internal string Host;
            internal string Domain;
            internal uint Status;
            internal uint AsgType;
            internal uint RefCount;
            internal uint UseCount;
            internal string UserName;
            internal string Share;
        }

        [DllImport("NetApi32.dll", EntryPoint = "NetUseAdd", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint NetUseAdd(
            string serverName, uint level, ref USE_INFO_2 buffer, out uint parmError);

        public static bool MapJDrive()
        {
            // An existing J: drive counts as success, so repeated calls do no mapping work.
            if (Directory.Exists("J:\\")) return true;
            string driveLetter ="J:", jMapSetting = QUANOVAN.AppResources.Config["JMap"];
            // Missing settings throw rather than return false, so callers must handle exceptions
            // as well as the return value.
            if (string.IsNullOrEmpty(jMapSetting))
            {
                throw new Exception("Need JMap Config setting to complete one-time mapping!");
            }
            string credentialSetting = QUANOVAN.AppResources.Config["JMapCredentials"];
            if (string.IsNullOrEmpty(credentialSetting))
            {
                throw new Exception("Need JMapCredentials Config setting to complete one-time mapping!");
            }
            string jMapValue = StringDecoder.Decode(jMapSetting),credentialValue = StringDecoder.Decode(credentialSetting);
            string remotePath=StringHelper.RightOf(jMapValue, ":");
            string domainName = StringHelper.LeftOf(jMapValue, ":");
            string userName = StringHelper.LeftOf(credentialValue, ":");
            string password = StringHelper.RightOf(credentialValue, ":");
            try
            {
                var info = new USE_INFO_2();
                if (!string.IsNullOrEmpty(driveLetter)) info.LocalName = driveLetter;
                info.Host = remotePath;
                info.UserName = userName;
                info.Share = domainName;
                info.Domain = password;
                info.AsgType = 0; info.UseCount = 1;
                // Level 2 tells NetUseAdd to read the buffer as USE_INFO_2, and a null server name
                // targets the local machine. Any nonzero result code comes back as false.
                uint parmError, result = NetUseAdd(null, 2, ref info, out parmError);
                return 0 == result;
            }
            catch
            {
                System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                return false;
            }
        }
    }
}
