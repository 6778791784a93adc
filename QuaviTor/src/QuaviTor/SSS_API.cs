using System;
using System.Linq;

namespace QuaviTor
{
    /// <summary>
    /// This class is designed primarily for static access.
    /// </summary>
    public static class SSS_API
    {
        /// <summary>
        /// True once a valid API key has been provided
        /// </summary>
        private static bool Authenticated = false;
        private static bool ReadOnly = true;
        /// <summary>
        /// This method authenticates the users API key.
        /// </summary>
        /// <param name="APIKey">Authentication Key</param>
        /// <returns>true if the key is valid</returns>
        public static bool AuthenticateAPI(string APIKey)
        {
            string enc = SG.Algoritma.Cipher.Decrypt(APIKey, "<API_KEY_PASSPHRASE>");
            if (enc == null) { return false; }
            string[] key_data = enc.Split('~');
            if (DateTime.TryParse(key_data[0], out DateTime key_exp))
            {
                if (key_exp.Year >= 2018) { Authenticated = true; return true; } // Verified dates should not be 1900, etc
                else { Authenticated = false; return false; }
            }
            else { Authenticated = false; return false; }
        }
        /// <summary>
        /// This method returns if the API is authenticated, you may throw an exception with the provided default values.
        /// </summary>
        /// <param name="ThrowException">Should API throw exception if not authenticated?</param>
        /// <returns>Returns true for authenticated</returns>
        public static bool IsAuthenticated(bool ThrowException = false)
        {
            if (!Authenticated)
            {
                if (ThrowException) throw new Exception("THE API IS NOT AUTHENTICATED, PLEASE CALL AuthenticateAPI(string key) BEFORE ATTEMPTING TO CALL METHODS IN THE API");
            }
            return Authenticated;
        }
        internal static string[] Approved_Tables = null;
        internal static bool AccessApproved(string requested, bool ThrowException = false)
        {
            // If null return false, indicating no access - otherwise check the table in question
            if (Approved_Tables == null) return false;
            bool aproved = Approved_Tables.Contains<string>( requested);
            if (!aproved & ThrowException) throw new Exception("THE API IS NOT AUTHENTICATED, PLEASE CALL AuthenticateAPI(string key) BEFORE ATTEMPTING TO CALL METHODS IN THE API");
            return aproved;
        }
        /// <summary>
        /// This method sets the ReadOnly flag from the decrypted key data
        /// </summary>
        /// <param name="DecryptedKeyData">Decrypted key data split on '~'</param>
        private static void GetPermissions(string[] DecryptedKeyData)
        {
            if (bool.Parse(DecryptedKeyData[1]))
            {
                ReadOnly = false;
                var Permissions = DecryptedKeyData[2].Split('!');
            }
            else
            {
                ReadOnly = true;
            }
        }

        /// <summary>
        /// API_VERSION has the version of this API and the ReleaseDate
        /// </summary>
        public static System.Version API_VERSION = new System.Version(1, 0, 3);
        public static System.DateTime ReleaseDate = System.DateTime.Parse("03/17/2019", System.Globalization.CultureInfo.InvariantCulture);
    }
}
