/*
 * Builds a device identifier and an account name once, at construction, and serves them from
 * fields afterwards. The identifier comes from the telephony device id when one is reported, and
 * otherwise from the Wi-Fi MAC address. Either value gets a source prefix, is encoded as UTF-8 and
 * is turned into a hex string by ByteArrayToString. The user name is the first account name of one
 * account type, or null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Accounts;
using Android.Content;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    class AndroidHardwareIdentification : IHardwareIdentification
    {
        private string _hardwareId;
        private string _usernName;

        public string UserName
        {
            get
            {
                return _usernName;
            }
        }

        /// <summary>
        /// Gets the device's hardware id.
        /// </summary>
        /// <returns>The hardware id.</returns>
        public string GetHardwareId()
        {
            return _hardwareId;
        }

        public AndroidHardwareIdentification(Context ctx)
        {
            // Telephony is tried first; the Wi-Fi MAC is read only when GetIMEI returns null.
            _hardwareId = GetIMEI(ctx);
            if (_hardwareId == null)
            {
                _hardwareId = GetWifiMAC(ctx);
            }
            if (_hardwareId == null)
            {
                // Construction fails outright rather than leaving a null identifier, so a
                // constructed instance never returns null from GetHardwareId.
                throw new Exception("Cannot get hardware id! No cell or wifi available!");
            }

            _usernName = GetUsername(ctx);
        }

        /// <summary>
        /// Gets the IMEI.
        /// </summary>
        /// <returns>The IMEI.</returns>
        /// <param name="ctx">Context.</param>
        private string GetIMEI(Context ctx)
        {
            object deviceService = ctx.GetSystemService(Context.TelephonyService);
            var telephonyManager = (Android.Telephony.TelephonyManager)deviceService;
            if (telephonyManager.DeviceId == null)
            {
                return null;
            }
            var imei = "IMEI:" + telephonyManager.DeviceId;

            // The prefix keeps identifiers from the two sources distinct. For example, the text
            // "IMEI:1" becomes the bytes 49 4D 45 49 3A 31 and so the string "494D45493A31".
            return ByteArrayToString(System.Text.Encoding.UTF8.GetBytes(imei));
        }

        /// <summary>
        /// Gets the wifi MAC.
        /// </summary>
        /// <returns>The wifi MAC.</returns>
        /// <param name="ctx">Context.</param>
        private string GetWifiMAC(Context ctx)
        {
            var wifiManager = (Android.Net.Wifi.WifiManager)ctx.GetSystemService(Context.WifiService);
            Android.Net.Wifi.WifiInfo wifiInfo = wifiManager.ConnectionInfo;
            if (wifiInfo == null || wifiInfo.MacAddress == null)
            { 
                return null;
            }
            // Colons are stripped before the prefix is added, so the hex string encodes only the
            // MAC digits after "WLAN:".
            var rawMACAddress = wifiInfo.MacAddress.Replace(":", "");
            var mac = "WLAN:" + rawMACAddress;

            return ByteArrayToString(System.Text.Encoding.UTF8.GetBytes(mac));
        }

        /// <summary>
        /// BitConverter.ToString yields uppercase hex pairs joined by hyphens; removing the hyphens
        /// leaves exactly two characters per input byte.
        /// </summary>
        private static String ByteArrayToString(byte[] ba)
        {
            string hex = BitConverter.ToString(ba);
            return hex.Replace("-", "");
        }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <returns>The username.</returns>
        /// <param name="ctx">Context.</param>
        private string GetUsername(Context ctx)
        {
            var accountManager = AccountManager.Get(ctx);

            var accounts = accountManager.GetAccountsByType("com.google");

            var possibleEmails = new List<string>();

            foreach (var account in accounts)
            {
                possibleEmails.Add(account.Name);
            }

            // Only the first matching account is used; with no accounts of this type the user name
            // stays null.
            if (possibleEmails.Count > 0 && possibleEmails[0] != null)
            {
                return possibleEmails[0];
            }

            return null;
        }
    }
}
