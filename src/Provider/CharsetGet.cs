/*
 * Detects a file's text encoding by feeding the whole file to the Ude charset detector and turning
 * the charset name it reports into a .NET Encoding. The file stream is disposed before the method
 * returns, and UTF-8 is returned whenever the name cannot be turned into an Encoding.
 */
using System;
using System.Text;
using Ude;
using System.IO;
using MyLog;
using Log4 = MyLog.Log4;
using MyLog.Log4;

namespace CommonTools.Provider
{
    /// <summary>
    /// 编码处理类
    /// </summary>
    public class CharsetGet
    {
        /// <summary>
        /// 获取文件编码
        /// </summary>
        /// <param name="fileName">文件全路径</param>
        /// <returns></returns>
        public static Encoding currentCharset(string fileName)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                CharsetDetector cdet = new CharsetDetector();
                cdet.Feed(fs);
                cdet.DataEnd();
                // UTF-8 remains the result when GetEncoding throws, such as when no charset name
                // was detected or .NET does not recognise it; the failure is only logged.
                Encoding encoding = Encoding.UTF8;
                try
                {
                    encoding = Encoding.GetEncoding(cdet.Charset);
                }
                catch (Exception ex)
                {
                    Log4.Log.Error("检测字符编码失败", cdet.Charset, ex.ToString());
                }
                return encoding;
            }
        }
    }
}
