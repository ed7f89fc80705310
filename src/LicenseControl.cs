/*
 * Holds the license-service endpoint paths and JSON field names, and keeps the platform address,
 * proxy address and license id in the ini through IniRelations. It also supplies the helpers the
 * licensing flow uses: a persistent machine identifier, JSON field extraction, RSA decryption and
 * a POST that returns the license model. machineCode is computed when the class is first used.
 * GetEncryptGUI reuses the stored hardware id and creates and saves a new one only when none is
 * stored, so the identifier stays the same across runs.
 */
using MyLog.Log4;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace CommonTools
{
    public class LicenseControl
    {

        /// <summary>
        /// Scheme prefix and endpoint paths of the license service, kept separate from the
        /// host-and-port part.
        /// </summary>
        public const string licenseUrlHead = "http://";
        public const string licenseActivateUrl = "/proxy/license/activate";
        public const string licenseCheckUrl = "/proxy/license/check";
        public const string licenseUpdateInfo = "/proxy/license/updateActiveInfo";

        public const string parmaJqm = "jqm";
        public const string paramClientType = "clientype";
        /// <summary>
        ///返回的代码字段
        /// </summary>
        public const string jsonCode="code";
        /// <summary>
        ///返回的信息
        /// </summary>
        public const string jsonMsg="msg";
        /// <summary>
        ///识别出来的sn信息
        /// </summary>
        public const string jsonSn="sn";
        /// <summary>
        /// 服务器异常
        /// </summary>
        public const string jsonServiceError="serviceError";
        /// <summary>
        /// 必要参数丢失
        /// </summary>
        public const string jsonParammiss="parammiss";
        /// <summary>
        /// 数据库异常
        /// </summary>
        public const string jsonDberror="dberro";
        public const string jsonError="error";

        /// <summary>
        /// 超期无效
        /// </summary>
        public const string jsonOverdue="overdue";

        public const string jsonSuccess = "success";

        public const string jsonOverflow = "overflow";

        /// <summary>
        /// 返回的log状态
        /// </summary>
        public const string jsonLogSuccess="成功";

        /// <summary>
        /// Read from configuration on every access, so a value written by
        /// SetPlatformUrlAndLicenseId shows up at once.
        /// </summary>
        public static string PlatformIpAndPort
        {
            get { return GetConfigHelper.GetUpdateUrl(); }

        }
        /// <summary>
        /// Read from the proxy section each time; SetProxyUrl is what writes it.
        /// </summary>
        public static string ProxyIpAndPort
        {
            get {
                return IniRelations.getValueBySecKey(AllSections.proxy_t, AllKeys.t_ipAndPort);
            }
        }

        /// <summary>
        /// The same url is stored as both the update address and the proxy address, so after this
        /// call both point at one host.
        /// </summary>
        public static void SetPlatformUrlAndLicenseId(string url,string licenseId)
        {
            IniRelations.writeValueBySecKey(AllSections.autoUpdate_a, AllKeys.a_updateIp, url);
            IniRelations.writeValueBySecKey(AllSections.author_u, AllKeys.u_licenseId, licenseId);
            SetProxyUrl(url);
        }

        /// <summary>
        /// Writes the remark after the address and license id have been stored.
        /// </summary>
        public static void SetPlatformUrlAndLicenseId(string url, string licenseId,string detail)
        {
            SetPlatformUrlAndLicenseId(url, licenseId);
            IniRelations.writeValueBySecKey(AllSections.author_u, AllKeys.u_remark, detail);
        }

        public static void SetProxyUrl(string url)
        {
            IniRelations.writeValueBySecKey(AllSections.proxy_t, AllKeys.t_ipAndPort, url);
        }

        private static string xmlPrivateKey = "0xfffff";

        public static string machineCode = GetEncryptGUI();

        /// <summary>
        /// A stored value is used whenever it is not blank. Otherwise a fresh random GUID is
        /// appended to the hardware string before hashing, so two machines with identical hardware
        /// still get different ids. The 32-character result is saved so that later runs reuse it
        /// instead of drawing a new GUID.
        /// </summary>
        private static string GetEncryptGUI()
        {
            string hardcode = IniRelations.getValueBySecKey(AllSections.author_u, AllKeys.u_hardwardId);
            if (string.IsNullOrWhiteSpace(hardcode))
            {
               hardcode = MdFiveEncrypt(MachineCode.GetMachineCode() + Guid.NewGuid().ToString());
                IniRelations.writeValueBySecKey(AllSections.author_u, AllKeys.u_hardwardId, hardcode);
            }
            return hardcode;
        }

        public static string ManageReturnJson(string jsonString, string select)
        {
            try
            {
                JObject json = JObject.Parse(jsonString);
                // Returns the text of one top-level property; an object or array value comes back
                // as its JSON text. A missing property gives null, whose ToString throws, so that
                // case and malformed JSON both end in an empty string.
                string resultString = json[select].ToString();
                return resultString;
            }
            catch(Exception e)
            {
                Log.Error(new string[] { e.ToString() });
                return "";
            }
        }

        //授权的解密算法
        public static string RSADecrypt(string decryptString)
        {
            try
            {
                // Passing false to Decrypt selects PKCS#1 v1.5 padding, and the plaintext bytes
                // are read as UTF-16. Any failure, such as a bad key, bad Base64 or failed
                // decryption, is logged and returns an empty string.
                RSACryptoServiceProvider rSAProvider = new RSACryptoServiceProvider();
                rSAProvider.FromXmlString(xmlPrivateKey);
                var cipherText = Convert.FromBase64String(decryptString);
                var source = rSAProvider.Decrypt(cipherText, false);
                var getString = new UnicodeEncoding().GetString(source);
                return getString;
            }
            catch(Exception e)
            {
                Log.Error(new string[] { e.ToString() });
                return "";
            }
        }

        public static string MdFiveEncrypt(string key)
        {
            try
            {
                // Encoding.Default follows the system code page, so the same text can hash
                // differently on machines with different settings.
                byte[] keys = Encoding.Default.GetBytes(key);

                MD5 chufa = new MD5CryptoServiceProvider();

                byte[] result = chufa.ComputeHash(keys);

                // The 16-byte digest is hashed a second time, and only that second digest is
                // returned. Each byte becomes two lowercase hex digits, giving 32 characters.
                byte[] ret2 = chufa.ComputeHash(result);

                string result2 = "";
                for (int i = 0; i < ret2.Length; i++)
                {
                    result2 += ret2[i].ToString("x2");
                }

                return result2;
            }
            catch (Exception e)
            {
                Log.Error(new string[] { e.ToString() });
                // On failure the input itself is returned, unhashed.
                return key;
            }
        }

        /// <summary>
        /// Returns null when the request or the deserialization fails; the response's message text
        /// is parsed as the JSON body.
        /// </summary>
        public static async Task<LocationLicenseModel> getNeedLicenseUnit(string url,Dictionary<string, string> clientype)
        {
            LocationLicenseModel locationLicenseModel = null;
            try{
           
            HttpResponse httpResponse = await HttpHelper.PostHttpRequestDictory(url, clientype,7);
            locationLicenseModel = JsonConvert.DeserializeObject<LocationLicenseModel>(httpResponse.message);
                        
            }catch (Exception e) {
                Log.Error(new string[] { e.ToString() });
            }
            return locationLicenseModel;
        }
    }
}
