/*
 * Hashes a string with MD5 and returns it as lowercase hex. On any error it logs the exception and
 * returns the input unchanged.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace CommonTools.Provider
{
    public class EncrptionAlgorithm
    {
        public string MdFiveEncrypt(string key)
        {
            try
            {
                // Encoding.Default is the system code page, so non-ASCII input can hash
                // differently on machines with different code pages.
                Byte[] clearBytes = Encoding.Default.GetBytes(key);

                MD5 md5 = new MD5CryptoServiceProvider();
                Byte[] hashedBytes = md5.ComputeHash(clearBytes);
                string sKey = "";
                for (int i = 0; i < hashedBytes.Length; i++)
                {
                    // Formatting each of the 16 hash bytes as "x2" gives a 32-character string.
                    sKey = sKey + hashedBytes[i].ToString("x2");
                }
                return sKey;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return key;
            }
        }

        private void LogError(Exception ex)
        {
            MyLog.Log4.Log.Error(ex.ToString());
        }
    }
}
