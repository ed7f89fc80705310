/*
 * Reads and writes the application's ini settings through the kernel32 private-profile functions,
 * and manages a few text and config files in one configuration directory. The static path fields
 * are initialized in textual order, so configDirectory is ready before configPath runs its
 * one-time copy from routeConfig.ini to sword.ini. Any ini read or write given an empty path falls
 * back to configPath. WriteIniKeys creates a missing file and its directory before writing, and
 * DeleteKey and DeleteSection call it with null arguments. The string constants are the text
 * values stored for engines, subtitle modes, editions and device switches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Windows.Forms;
using MyLog.Log4;

namespace CommonTools
{
    /// <summary>
    /// 常用的与ini配置相关的工具。
    /// </summary>
	public class InicofigHelper
	{
        #region API函数声明

        /// <summary>
        /// Engine identifiers as they are stored in the ini; they are strings because every profile
        /// value is read and written as text.
        /// </summary>
        public static readonly string AliEngine = "4";
        public static readonly string JTHSEngine="2";
        /// <summary>
        /// 字幕模式（一行）
        /// </summary>
        public static readonly string OneLineModel = "0";
        /// <summary>
        /// 字幕模式（双行）
        /// </summary>
        public static readonly string TwoLineModel = "1";
        /// <summary>
        /// 字幕模式（滚动）
        /// </summary>
        public static readonly string OneLineRollModel = "2";
        /// <summary>
        /// 字幕模式（全屏）
        /// </summary>
        public static readonly string FullScreenModel = "3";

        /// <summary>
        /// 内网版
        /// </summary>
        public static readonly string EditionInteral = "1";
        /// <summary>
        /// 外网版
        /// </summary>
        public static readonly string EditionCommit = "2"; 
         /// <summary>
        /// 公共场景版
        /// </summary>
        public static readonly string EditionPublic = "3";
        /// <summary>
        /// 遥控器关
        /// </summary>
        public static readonly string RemoteClose = "0";
         /// <summary>
        /// 遥控器开
        /// </summary>
        public static readonly string RemoteOpen = "1";
        /// <summary>
        /// 多通道运行模式（关）
        /// </summary>
        public static readonly string MacClose = "0";
        /// <summary>
        /// 多通道运行模式（单声道）
        /// </summary>
        public static readonly string MacSingleVoice = "1";
        /// <summary>
        /// 多通道运行模式（双声道）
        /// </summary>
        public static readonly string MacDoubleVoice = "2";

        /// <summary>
        /// Engine display names, kept as plain text values like the identifiers above.
        /// </summary>
        public static readonly string EngionAliName = "阿里";
        public static readonly string EngionJthsName ="捷通";
        /// <summary>
        /// Boolean settings are stored as the literal text "false" or "true", so they are compared
        /// as strings rather than parsed.
        /// </summary>
        public static readonly string tagFalse = "false";
        public static readonly string tagTrue = "true";
       
        public static readonly string committeeRemoteClose = "0";
        public static readonly string committeeRemoteOpen = "1";

        public static readonly string commitSelected="1";
        public static readonly string commitCanceled = "0";

        /// <summary>
        /// Default volume, written as text like every other value here.
        /// </summary>
        public static readonly string VolumeDefult="50";

        public static readonly string AsioClose = "0";
        public static readonly string AsioOpen = "1";
        public static readonly string AngleMicClose = "0";
        public static readonly string AngleMicOpen = "1";

        public static readonly string AsioOther = "2";

        //麦克风的后灯是否打开
        public static readonly string PortClose = "0";
        public static readonly string PortOpen = "1";

        public static readonly int AsioStartNum = 8;
        /// <summary>
		/// 写INI文件
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <param name="val"></param>
		/// <param name="filePath"></param>
		[DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// This declaration has no CharSet, so the platform invoke default (ANSI) applies.
        /// ReadString binds to it because its size argument 1024 is an int, which matches exactly
        /// here but would need a conversion for the uint overload below.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);


        /// <summary>
        /// Fills the buffer with the section's entries as "key=value" strings, each ended by a null
        /// character, with an extra null at the end. It returns the number of characters copied, or
        /// nSize - 2 when the buffer was too small.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetPrivateProfileSection(string lpAppName,
       IntPtr lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// Fills the structure for the wave-in device at index hwo; uSize must be the marshalled
        /// size of that structure.
        /// </summary>
        [DllImport("winmm")]
        public static extern int waveInGetDevCaps(int hwo, ref WAVEINCAPS lpCaps, int uSize);



        /// <summary>
        /// Explicit ANSI entry point; the two GetPrivateProfileString declarations differ only in
        /// the type of the size parameter.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileStringA")]
        public static extern uint GetPrivateProfileString(
          [In, MarshalAs(UnmanagedType.LPStr)] string lpAppName,
          [In, MarshalAs(UnmanagedType.LPStr)] string lpKeyName,
          [In, MarshalAs(UnmanagedType.LPStr)]string lpDefault,
          [Out, MarshalAs(UnmanagedType.LPStr)]StringBuilder lpReturnedString,
          uint nSize,
          [In, MarshalAs(UnmanagedType.LPStr)]string lpFileName
          );

        /// <summary>
        /// Count of wave-in devices; valid indexes for waveInGetDevCaps run from 0 to this value
        /// minus one.
        /// </summary>
        [DllImport("winmm")]
        public static extern uint waveInGetNumDevs();

        #endregion

        //配置文件的文件夹路径
        public static string configDirectory = PathProvider.Instance.getConfigDirectory() + "SpeechAddIn";
                //配置文件的全路径
        public static string configPath = getNewConfigIniPath();
        /// <summary>
        /// Fixed file names inside configDirectory; allManPath is the default target of the
        /// text-file helpers below.
        /// </summary>
        public static string sigleDevicePath = Path.Combine(configDirectory, "sigleDeviceultiplyMan.ini");
        public static string allManPath = Path.Combine(configDirectory, "allMan.txt");

        /// <summary>
        /// Runs once during static initialization to produce configPath. When sword.ini is absent
        /// but routeConfig.ini exists, the old file is copied (not moved) under the new name, so
        /// earlier settings carry over and routeConfig.ini stays in place. In every case the
        /// sword.ini path is returned, whether or not that file exists.
        /// </summary>
        private static string getNewConfigIniPath()
        {
            
            if (!IsFileExist("sword.ini") && IsFileExist("routeConfig.ini"))
            {
                File.Copy(Path.Combine(configDirectory, "routeConfig.ini"), Path.Combine(configDirectory, "sword.ini"));
            }
            return Path.Combine(configDirectory, "sword.ini");
        }

        private static string debugPath = Path.Combine(configDirectory, "debug.ini");

        //字幕配置文件的全路径
        public static string subConfigPath = Path.Combine(configDirectory, "subtitleConfig.ini");
        // 程序启动全路径
        public static string appCurrentPath = PathProvider.Instance.getAppCurrentPath();
        //远程控制的ini对象
        public static string remoteServer = Path.Combine(configDirectory, "remoteService.ini");
        /// <summary>
        /// A null value makes WritePrivateProfileString remove the key; the empty path routes the
        /// call to configPath.
        /// </summary>
        public static void DeleteKey(string section,string key)
        {
            WriteIniKeys(section, key, null, "");
        }

        /// <summary>
        /// A null key makes WritePrivateProfileString remove the whole section, with all its keys,
        /// from configPath.
        /// </summary>
        public static void DeleteSection(string section)
        {
            WriteIniKeys(section, null, null, "");
        }


        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="fileName">配置文件名</param>
        /// <returns>布尔值</returns>
        public static bool IsFileExist(string fileName)
		{
            // Joins with a literal backslash, so fileName is resolved inside configDirectory.
            string path = InicofigHelper.configDirectory + "\\" + fileName;

            if (File.Exists(path))
				return true;
			else
				return false;
		}

        /// <summary>
        /// Same check, but the directory parameter hides the static configDirectory field, so the
        /// caller's folder is used instead.
        /// </summary>
        public static bool IsFileExist(string configDirectory,string fileName)
        {
            string path = configDirectory + "\\" + fileName;

            if (File.Exists(path))
                return true;
            else
                return false;
        }


		/// <summary>
        /// 根据section段落和key的键名来读取对应的值
		/// </summary>
		/// <param name="section">段落</param>
		/// <param name="key">键名</param>
		/// <param name="def">默认值</param>
		/// <param name="path">路径</param>
		/// <returns></returns>
		static string ReadString(string section, string key, string def, string path = "")
		{
            // A null or empty path falls back to configPath, as in the other ini helpers here.
            if (string.IsNullOrEmpty(path))
            {
                path = InicofigHelper.configPath;
            }
            // 每次从ini中读取多少字节
            StringBuilder temp = new StringBuilder(1024);

            // Values longer than 1023 characters are cut to fit the 1024-character buffer. A
            // missing key or file yields def, which ReadIniKeys passes as an empty string.
            try
            {
                // section=配置节点名称，key=键名，temp=上面，path=路径
                GetPrivateProfileString(section, key, def, temp, 1024, path);
                return temp.ToString();
            }
            catch (Exception)
            {
                // If the native call throws, the method returns whatever the buffer already holds
                // instead of an error.
                return temp.ToString();
            }
			
		}

        /// <summary>
        /// 取出该section下的所有的键名
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public static string[] ReadIniAllKeys(string section, string path = "")
        {
            if (string.IsNullOrEmpty(path))
            {
                path = InicofigHelper.configPath;
            }
            const uint MAX_BUFFER = 32767;    //默认为32767  

            string[] item = new string[0];
            // The buffer is sized in bytes as MAX_BUFFER times sizeof(char), which is 2, so it
            // holds MAX_BUFFER UTF-16 characters.
            IntPtr pReturnedString = Marshal.AllocCoTaskMem((int)MAX_BUFFER * sizeof(char));  //申请内存  
            uint bytesReturned = GetPrivateProfileSection(section, pReturnedString,
            MAX_BUFFER, path);
            // A result of MAX_BUFFER - 2 signals a truncated section, and 0 signals an empty or
            // missing one. Both leave the empty array, so callers never receive a partial list.
            if ((bytesReturned != MAX_BUFFER - 2) && (bytesReturned != 0))
            {
                string local = Marshal.PtrToStringAuto(pReturnedString, (int)bytesReturned);
                // The entries are whole "key=value" lines as written in the section, not bare key
                // names, and RemoveEmptyEntries drops the null terminators. For "a=1\0b=2\0\0" the
                // result is ["a=1", "b=2"].
                item = local.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }

            // The unmanaged buffer is released after the managed strings have been built from it.
            Marshal.FreeCoTaskMem(pReturnedString);  //释放内存  

            return item;
        }

        /// <summary>
        /// 根据section读取相应的section对应的key的值
        /// </summary>
        /// <param name="section"></param>
        /// <param name="keys"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ReadIniKeys(string section, string keys,string path = "")
        {
            // Missing keys come back as an empty string, so callers can't tell an absent key from
            // one that is set to empty.
            return ReadString(section, keys, "",path);
        }

        /// <summary>
        /// 写入ini文件
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="path"></param>
        public static void WriteIniKeys(string section, string key, string value, string path = "")
        {
            if (string.IsNullOrEmpty(path))
            {
                path= InicofigHelper.configPath;
            }
            // The directory is found from the last backslash, after a trailing backslash has been
            // stripped. For D:\cfg\a.ini the index is 6, and dicName becomes D:\cfg.
            int length = path.LastIndexOf('\\');
            if (length == path.Length - 1)
            {
                path = path.Remove(length);
                length = path.LastIndexOf('\\');
            }
            string dicName = length < 0 ? "" : path.Substring(0, length);
            // A path with no backslash gives an empty dicName, which is replaced by
            // configDirectory before the directory check.
            if(string.IsNullOrEmpty(dicName))
            {
                dicName = configDirectory;
            }
            // Creating the file first gives WritePrivateProfileString an existing target.
            // File.Create's stream is closed at once so its handle does not block that write.
            try
            {
                if (!File.Exists(path))
                {
                    if (!Directory.Exists(dicName))
                    {
                        Directory.CreateDirectory(dicName);
                    }
                    File.Create(path).Close();
                }
            }
             catch (Exception e)
            {
                // Creation failures are only logged; the write below is still attempted.
                Log.Error(e.ToString());
            }
            // A null key or null value here deletes a section or a key; DeleteSection and
            // DeleteKey rely on this.
            WritePrivateProfileString(section, key, value, path);
        }

        /// <summary>
        /// 获取麦克的名称
        /// </summary>
        /// <param name="MicIndex"></param>
        /// <returns></returns>
        public static string GetMicphoneName(int MicIndex)
        {
            // MicIndex must be between 0 and waveInGetNumDevs() - 1; Marshal.SizeOf supplies the
            // structure size the API expects.
            WAVEINCAPS soundDeviceCapabilities = new WAVEINCAPS();
            waveInGetDevCaps(MicIndex, ref soundDeviceCapabilities, Marshal.SizeOf(soundDeviceCapabilities));
            return soundDeviceCapabilities.szPname;
        }

        //创建一个具体的文件
        public static void CreatFile(string fileName)
        {
            try{           
           
            // Resolved inside configDirectory. An existing file is left untouched, and the
            // directory is created only when a new file is needed.
            string path = configDirectory + "\\" + fileName;
                      
            if (!File.Exists(path))
            {
                if (!Directory.Exists(configDirectory))
                {
                    Directory.CreateDirectory(configDirectory);
                }
                // Closing the returned stream releases the handle so that later ini or text writes
                // can open the file.
                File.Create(path).Close();
            }
            }catch (Exception ee) {
                Log.Error(ee.ToString());
            }
        }

        //删除一个具体的文件
        public static void DeleteFile(string fileName)
        {
            try{

            string path = configDirectory + "\\" + fileName;
            if (File.Exists(path))
            {
                // A missing file is skipped silently; delete errors, such as a locked file, are
                // logged rather than thrown.
                File.Delete(path);
            }

             }catch (Exception ee) {
                Log.Error(ee.ToString());
            }
        }

        /// <summary>
        /// 创建一个具体的文本文件
        /// </summary>
        /// <param name="path"></param>
        public static void CreatTextFile(string path = "")
        {
            if (string.IsNullOrEmpty(path))
            {
                path = InicofigHelper.allManPath;
            }
            try
            {
                // FileMode.Create truncates an existing file to zero length, so this also empties
                // allManPath or the given file.
                FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                fs.Close();
            }
            catch (Exception e)
            {
                Log.Error(e.ToString());
            }
        }

        /// <summary>
        /// 读取文本文件的内容
        /// </summary>
        /// <param name="path"></param>
        public static StreamReader ReadTextFile(string path = "")
        {
            if (string.IsNullOrEmpty(path))
            {
                path = InicofigHelper.allManPath;
            }
         
            // Returns null when the file does not exist; otherwise the caller owns the UTF-8
            // reader and must close it.
            if (File.Exists(path))
            {
                return new StreamReader(path, Encoding.UTF8);
            }
            return null;
        }

        /// <summary>
        /// 向文本文件写入内容
        /// </summary>
        /// <param name="writeString"></param>
        /// <param name="path"></param>
        public static void WriteTextFile(string writeString,string path="")
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = InicofigHelper.allManPath;
                }
                // A missing file is created first. The writer then replaces any previous content,
                // because its append flag is false.
                if (!File.Exists(path))
                {
                    CreatTextFile(path);
                }
                StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
                // Full-width commas are turned into ASCII commas before writing, so "a，b" is
                // stored as "a,b".
                string text = writeString.Replace('，', ',');
                sw.Write(text);
                sw.Close();
            }
             catch (Exception e)
            {
                Log.Error(e.ToString());
            }
        }
    }
}
