/*
 * Packs a finished text log and its json companion, together with the sound files recorded around
 * it, into a zip archive and hands that archive to an external upload program. setTxtFile must run
 * first, because it fills the paths, client type and start mode that upload reads. upload then
 * works on a background task: getMp3Files picks the sound files and a recent archive tagged with
 * the same uuid, and zipAllFiles waits for the sound files to unlock, merges old text into the new
 * files and rewrites or creates the archive. Finally the uploader process is started with the
 * archive path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using MyLog;
using Log4 = MyLog.Log4;

namespace CommonTools
{
    /// <summary>
    /// There is one shared instance, and its addedFiles list lives as long as the process. A sound
    /// file that has been packed once is therefore never packed again, even when it falls inside
    /// the time window of a later log.
    /// </summary>
    public class MediaUploader
    {
        /// <summary>
        /// word服务AsrService中的组件传来的类型
        /// </summary>
        public static string ClientType_WordAddin = "1";      
        /// <summary>
        /// 精灵类型
        /// </summary>
        public static string ClientType_Sprit = "2";           
        /// <summary>
        /// 字幕助手传来的类型
        /// </summary>
        public static string ClientType_Subtitle = "3";       
        /// <summary>
        /// 手机
        /// </summary>
        public static string ClientType_Phone = "4";
        /// <summary>
        /// 委员参会远程开关
        /// </summary>
        public static readonly string committeeRemoteClose = "0";
        /// <summary>
        /// When the remote setting equals this value, CheckIsNeedUpload returns false and upload
        /// stops before touching any file.
        /// </summary>
        public static readonly string committeeRemoteOpen = "1";

               
        /// <summary>
        /// 本地集音方式生成的word流水文件
        /// word服务AsrService组件转写的后缀
        /// </summary>
        public const string txtFileExtention = ".txt";
        /// <summary>
        /// Archive entries whose extension matches this value, or the .txt value, are treated as
        /// old log text and merged into the new local file.
        /// </summary>
        public const string jsonFileExtention = ".json";
        /// <summary>
        /// Only files with this extension are searched for an earlier archive to reopen. It is also
        /// the extension given to a new archive when CurrentStartBy is the AddIn client.
        /// </summary>
        public static string wordFileExtention = ".twa";         
        /// <summary>
        /// 下文服务、字幕助手组件转写的后缀
        /// </summary>
        public static string otherFileExtention = ".tsa";  

        /// <summary>
        /// Copied from ClientLogger.CurrentLogType in setTxtFile and sent to the server as the
        /// "clientype" field.
        /// </summary>
        public string currentClientType;
        /// <summary>
        /// 判断当前传来的录音是word服务，还是其他服务
        /// 为了判断word服务录音是否可以在30秒内继续录音，来决定是否消除之前的声音和追加新的声音
        /// </summary>
        private string CurrentStartBy;
        /// <summary>
        /// 当前传来的录音长度，即这个txt文件保存的秒数
        /// </summary>
        private double timeLen;
        /// <summary>
        /// The starting capacity of 20 only sizes the list at first; it grows as more files are
        /// recorded.
        /// </summary>
        private MediaUploader()
        {
            addedFiles = new ArrayList(20);
        }     

        public static readonly MediaUploader Instance = new MediaUploader();

        /// <summary>
        /// .twa或.tsa文件
        /// </summary>
        private class CompressAsrFile
        {
            /// <summary>
            /// 包含的录音文件
            /// </summary>
            public ArrayList SoundFiles;
            /// <summary>
            /// 包含的 .twa或.tsa文件 目录文件由文件复制覆盖来实现
            /// </summary>
            public string OldAsrFile;
            /// <summary>
            /// 是否包含.twa或.tsa文件
            /// </summary>
            public bool isHasOldAsrFile
            {
                get
                {
                    // A blank path means no matching archive was found, so zipAllFiles creates a
                    // new archive instead of opening one.
                    return !string.IsNullOrWhiteSpace( OldAsrFile);
                }
            }

            /// <summary>
            /// OldAsrFile starts empty, so isHasOldAsrFile stays false until getMp3Files finds an
            /// archive whose comment equals the uuid.
            /// </summary>
            public CompressAsrFile()
            {
                SoundFiles = new ArrayList();
                OldAsrFile = string.Empty;
            }
        }

        /// <summary>
        /// Maps a client name to its code: Spirit gives "2", Subtitle gives "3", and AddIn or any
        /// other name gives "1". The phone code "4" is never returned here.
        /// </summary>
        private string getTypeByName(string name)
        {
            string myType = MediaUploader.ClientType_WordAddin;
            if(name==ClientType.AddIn)
            {
                myType = MediaUploader.ClientType_WordAddin;
            }
            else if(name ==ClientType.Spirit)
            {
                myType = MediaUploader.ClientType_Sprit;
            }
            else if(name ==ClientType.Subtitle)
            {
                myType = MediaUploader.ClientType_Subtitle;
            }
            return myType;
        }

        /// <summary>
        /// 发送日志前，应该写入当前生成流水文件的组件
        /// </summary>
        /// <param name="txtFile"></param>
        /// <param name="jsonFile"></param>
        public void setTxtFile(string txtFile, string jsonFile)
        {
            // Snapshots all per-log state that upload reads later. Because upload runs on a task,
            // a second call to this method before that task reaches getMp3Files changes which
            // files it packs.
            this.txtContentPath = txtFile;
            this.jsonContentPath = jsonFile;
            this.soundPath =getSoundPath();
            currentClientType = CommonTools.Provider.ClientLogger.CurrentLogType;
            CurrentStartBy = ConfigSetting.StartBy;
        }
        /// <summary>
        /// 该方法中有具体逻辑
        /// </summary>
        private bool CheckIsNeedUpload( )
        {    
            //添加本地集音数字识别开关
            if (GetConfigHelper.GetCommitteeRemoteSetting() == committeeRemoteOpen)
            {                
                // Any setting other than "1", including an empty one, lets the upload go ahead.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断是否是合法的录音后缀
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        private bool isLegalSoundExtension(string extension)
        {
            // The comparison is exact: FileInfo.Extension keeps the dot and the letter case, so
            // ".mp3" matches but ".MP3" does not.
            return extension == ".mp3" || extension == ".pcm";
        }
        /// <summary>
        /// 判断是否是合法的识别结果后缀
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        private bool isLegalAsrExtension(string extension)
        {
            return extension == MediaUploader.wordFileExtention || extension == MediaUploader.otherFileExtention;
        }
        /// <summary>
        /// 安全的删除文件
        /// </summary>
        /// <param name="fileName"></param>
        private bool safeDeleteFile(string fileName)
        {
            try
            {
                // Any exception, such as a locked file or missing rights, is reported as false
                // instead of being thrown.
                File.Delete(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 获取一个txt文件的录音文件和word文件
        /// </summary>
        /// <param name="uuId"></param>
        /// <returns></returns>
        private CompressAsrFile getMp3Files(string uuId)
        {
            // With no text file set, the result holds no sound files, and upload logs that as
            // nothing to upload.
            CompressAsrFile result = new CompressAsrFile();
            if (string.IsNullOrEmpty(this.txtContentPath))
            {
                return result;
            }
            //取的声音文件路径
            DirectoryInfo di = new DirectoryInfo(this.soundPath);
            if (!di.Exists)
            {
                // Creating the folder lets GetFiles return an empty list instead of failing on a
                // missing folder.
                di.Create();
            }

            // Sound files count when they were created within 10 seconds of the text file,
            // inclusive. For a text file created at 10:00:05, that means 09:59:55 through
            // 10:00:15.
            DateTime createTime = new FileInfo(this.txtContentPath).CreationTime;
            DateTime beforeTime = createTime.AddSeconds(-10);
            DateTime afterTime = createTime.AddSeconds(10);

            foreach (FileInfo fi in di.GetFiles())
            {
                if (isLegalSoundExtension(fi.Extension))//本地集音时生成的录音文件后缀
                {
                    // A file already in addedFiles is skipped, so two archives built from nearby
                    // logs never both claim the same recording.
                    if (fi.CreationTime >= beforeTime && fi.CreationTime <= afterTime && !addedFiles.Contains(fi.FullName))
                    {                        
                        result.SoundFiles.Add(fi.FullName);
                        addedFiles.Add(fi.FullName);//由于两个words.twa文件，而可以两次都加入相同的录音文件                       
                    }                    
                }
                else if (fi.Extension == MediaUploader.wordFileExtention)
                {                        
                    // Archives newer than one day are opened to read their zip comment. If several
                    // carry the same uuid, the last one enumerated becomes OldAsrFile.
                    if (fi.CreationTime > DateTime.Now.AddDays(-1))//检查昨天的.twa文件是否需要合并
                    {
                        try
                        {
                            using (ZipFile zipFile = new ZipFile(fi.FullName))
                            {
                                if (zipFile.ZipFileComment == uuId)
                                {
                                    result.OldAsrFile = fi.FullName;
                                }
                                zipFile.Close();
                            }
                        }
                        catch (Exception)
                        {
                            //文件格式损坏，删除
                            //消除本地无效.twa文件
                            Log4.Log.Info(fi.FullName + " 文件损坏，系统将删除该文件");
                            // An archive that cannot be opened as a zip is logged and deleted, so
                            // it is not tried again on the next scan.
                            safeDeleteFile(fi.FullName);
                        }                                                   
                    }
                    else if (fi.CreationTime < DateTime.Now.AddDays(-60))
                    {
                        //超过60天的.twa文件，认为已经过期没用，删除
                        //消除远程事件.twa文件                           
                        safeDeleteFile(fi.FullName);
                    } 
                }             
            }

            // Archives between one and 60 days old are neither opened nor deleted.
            return result;
        }

        /// <summary>
        /// Returns the first path in the list that ends in .twa or .tsa, or an empty string when
        /// none does.
        /// </summary>
        private string oldZipPath(ArrayList mp3Files)
        {
            foreach (string fileName in mp3Files)
            {
                string extension = Path.GetExtension(fileName);
                if (isLegalAsrExtension(extension))
                {
                    return fileName;
                }               
            }
            return string.Empty;
        }
        /// <summary>
        /// 如果此文件仍被使用，等待它的释放
        /// </summary>
        /// <param name="waitTimes">要等待的最大次数</param>
        /// <returns>真正等待的次数</returns>
        private int waitUnLock(CompressAsrFile compressAsrFile,int waitTimes)
        {
            // Returns how many attempts were counted. Success on the first pass returns 1, and an
            // empty sound list also returns 1. If all 10 passes fail, the post-increment in the
            // final test leaves times at 11, which the caller reads as a timeout.
            int times = 0;
            while(times++<waitTimes)
            {
                try
                {
                    int readyCount=0;
                    foreach(string soundFile in  compressAsrFile.SoundFiles)
                    {
                        using (FileStream fs = new FileStream(soundFile, FileMode.Open, FileAccess.ReadWrite))
                        {
                            if (fs.CanRead && fs.CanWrite)
                            {
                                readyCount++;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    if (readyCount == compressAsrFile.SoundFiles.Count)
                    {
                        break;
                    }
                    // Each failed pass waits 500 ms, so a full timeout takes about five seconds.
                    System.Threading.Thread.Sleep(500);
                }
                catch(Exception e)
                {
                    // Opening a locked file throws, which counts as a failed pass; the exception
                    // is logged and the loop tries again.
                    System.Threading.Thread.Sleep(500);
                    Log4.Log.Info(e.ToString());
                }
            }
            return times;
        }
        /// <summary>
        /// 压缩的words.twa/.tsa文件修改，不带目录，直接解压后覆盖
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="compressAsrFile"></param>
        /// <returns></returns>
        private string zipAllFiles(string comment, CompressAsrFile compressAsrFile)
        {
            // Archives are written to the same folder that holds the sound files.
            string path = getSoundPath();            
            string compressedFilePath = compressAsrFile.OldAsrFile;
            //新的文件.twa或.tsa文件名
            if (!compressAsrFile.isHasOldAsrFile)
            {
                FileInfo textFileInfo=new FileInfo(this.txtContentPath);
                // The recording length is the gap between the text file's creation and its last
                // write: created at 10:00:00 and last written at 10:02:30 gives 150 seconds. When
                // an existing archive is reused, timeLen keeps the value from an earlier call,
                // which is 0 on the first call.
                timeLen =(textFileInfo.LastWriteTime- textFileInfo.CreationTime).TotalSeconds ;
                // A new archive is named after the text file, so "abc.txt" becomes "abc.twa" or
                // "abc.tsa" in the sound folder.
                string compressedFileName = Path.GetFileNameWithoutExtension(this.txtContentPath);
                // CurrentStartBy, set from ConfigSetting.StartBy in setTxtFile, decides between the
                // .twa and .tsa extension.
                if(CurrentStartBy ==ClientType.AddIn)
                {
                    compressedFileName += MediaUploader.wordFileExtention;
                }
                else
                {
                    compressedFileName += MediaUploader.otherFileExtention;
                }              
                compressedFilePath = Path.Combine(path, compressedFileName);
            }

            //第一步：等待文件unlock;
            int maxWait = 10;
            int times = waitUnLock(compressAsrFile, maxWait);
            
            // A value above maxWait means every attempt failed. Nothing is zipped or deleted, and
            // the empty result makes upload stop.
            if(times>maxWait)
            {
                return "";
            }

            //第二步：压缩文件
            string txtEntryName = string.Empty;
            string jsonEntryName = string.Empty;
            // An archive found by uuid is reopened and updated in place; otherwise a new file is
            // created at the computed path.
            using (var zipFile = compressAsrFile.isHasOldAsrFile 
                            ?new ZipFile(compressedFilePath)
                            :ZipFile.Create(compressedFilePath))    //1 创建zip包，r如果存在则打开

            {
                zipFile.BeginUpdate();
                // The uuid is written as the zip comment so that a later call with the same uuid
                // finds this archive in getMp3Files and extends it.
                zipFile.SetComment(comment);
                
                // Old .txt and .json entries are read and put in front of the new local files,
                // then dropped. The same entry names are reused, so the archive holds one merged
                // copy of each. When a local file cannot take the old text, the update is dropped,
                // the archive stays as it was and the upload is abandoned.
                for (int i = 0; i < zipFile.Count; i++)
                {    
                    if (Path.GetExtension(zipFile[i].Name) == txtFileExtention)
                    {
                        if (!appendTxtFileTop(this.txtContentPath, zipFile.GetInputStream(i)))
                        {
                            return "";
                        }
                        txtEntryName = zipFile[i].Name;
                        //2  删除旧文件
                        zipFile.Delete(zipFile[i]);                        
                    }
                    if (Path.GetExtension(zipFile[i].Name) == jsonFileExtention)
                    {
                        if (!appendTxtFileTop(this.jsonContentPath, zipFile.GetInputStream(i)))
                        {
                            return "";
                        }
                        jsonEntryName = zipFile[i].Name;
                        //2  删除旧文件
                        zipFile.Delete(zipFile[i]);
                    }
                }
                // Sound files are stored under their bare file names, without folders.
                foreach (string fi in compressAsrFile.SoundFiles)
                {
                    zipFile.Add(fi, Path.GetFileName(fi));
                }
               
               // Reusing the old entry name replaces the earlier text with the merged file. When
               // the archive had no such entry, the local file name is used.
               zipFile.Add(this.txtContentPath, string.IsNullOrWhiteSpace(txtEntryName)?Path.GetFileName(this.txtContentPath) : txtEntryName);
               zipFile.Add(this.jsonContentPath, string.IsNullOrWhiteSpace(jsonEntryName)?Path.GetFileName(this.jsonContentPath) : jsonEntryName);

                // Changes reach the archive on disk only at CommitUpdate; returning earlier leaves
                // the archive as it was.
                zipFile.CommitUpdate();
                zipFile.Close();
            }
           
            // Only the text file is removed after a successful commit; the json file stays in
            // place. Sound files are kept for the AddIn client and deleted for every other start
            // mode.
            File.Delete(this.txtContentPath);
            if(CurrentStartBy!=ClientType.AddIn)
            {
                foreach (string soundfile in compressAsrFile.SoundFiles)
                {
                    File.Delete(soundfile);
                }
            }
            return compressedFilePath;
        }

        /// <summary>
        /// 消除当前生成流水文件的源声音文件
        /// </summary>
        /// <returns></returns>
        public int deleteSounds()
        {
            // Deletes every .mp3 and .pcm file in the sound folder, whether or not it has been
            // uploaded, and counts only the deletions that succeeded. If setTxtFile has not run,
            // soundPath is empty and the method returns 0.
            int deleteCount = 0;
            if(string.IsNullOrWhiteSpace(soundPath))
            {
                return deleteCount;
            }
            DirectoryInfo di = new DirectoryInfo(this.soundPath);
            foreach (FileInfo fi in di.GetFiles())
            {
                if (isLegalSoundExtension(fi.Extension) && safeDeleteFile(fi.FullName))
                {
                    deleteCount++;
                }
            }
            return deleteCount;
        }

        /// <summary>
        /// 把srcPath的txt文件的内容放在dstPath的txt文件的后面
        /// 只有打开的dstpath文件不再被访问后才会追加，即如果是word流水，则应该判断是否处于本次写文件过程中
        /// 1 取的两个文件的内容byte对象 流
        /// 2 覆盖写
        /// 如果两个文件有相同的文件名，解压时就只有一个文件有效了
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="srcStream"></param>
        private bool appendTxtFileTop(string dstPath, Stream srcStream)
        {
            // Old archive text goes first and local text after it, and the result overwrites
            // dstPath as UTF-8. For example, old "A" and local "B" give "AB". Any read or write
            // error returns false, which makes zipAllFiles abandon the update.
            try
            {
                string srcContent = string.Empty;
                using (StreamReader sr = new StreamReader(srcStream, Encoding.UTF8))
                {
                    srcContent = sr.ReadToEnd();
                }
                using (StreamReader sr = new StreamReader(dstPath, Encoding.UTF8))
                {
                    srcContent = srcContent + sr.ReadToEnd();
                }
                using (StreamWriter sw = new StreamWriter(dstPath, false, Encoding.UTF8))
                {
                    sw.Write(srcContent);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 上传远程数字识别服务
        /// </summary>
        /// <param name="continueAction"></param>
        /// <param name="fileUuid"></param>
        public void upload(Action<string> continueAction = null,string fileUuid="")
        {
            // The body runs on a background task, so upload returns at once and reports its result
            // only through continueAction.
            Func<String> func = delegate
            {
                if (!CheckIsNeedUpload())
                {
                    return "";
                }

                //uuid 当前上传流水zip文件的 java服务端使用
                if (string.IsNullOrWhiteSpace(fileUuid))
                {
                    // When no uuid is passed, a new one is made. This starts a fresh archive,
                    // because no existing archive carries that comment.
                    fileUuid = Guid.NewGuid().ToString();
                }               
                string cmdPara = "";

                //路径中的mp3和amr文件列表                
                ///1 mp3文件,当前的语音文件
                ///2 此流水文件路径
                ///3 需要覆盖的twa文件
                ///4 twa原来的目录文件
                CompressAsrFile compressAsrFile=getMp3Files(fileUuid);
                // Returning here leaves the text file and any matched archive untouched.
                if(compressAsrFile.SoundFiles.Count==0)
                {
                    Log4.Log.Error("找不到要上传的文件！");
                    return "";
                }
                //压缩的文件列表
                string compressedFile;
                try
                {
                    compressedFile = zipAllFiles(fileUuid, compressAsrFile);
                }
                catch (Exception ex)
                {
                    // A zip or delete that throws is logged and ends the upload like any other
                    // failure.
                    Log4.Log.Error(ex.ToString());
                    return "";
                }
                if(string.IsNullOrWhiteSpace(compressedFile))
                {
                    return "";
                }
                ////上传参数
                Dictionary<string, string> paras = new Dictionary<string, string>();
                paras.Add("jqm", LicenseControl.machineCode);//机器码                                             
                paras.Add("clientype", currentClientType); //来自客户端类型
                // The length is truncated toward zero, so 150.7 seconds is sent as "150".
                paras.Add("timelength", ( (int)timeLen).ToString() ) ;  //录音流水的秒数
                string jsonStr = JsonConvert.SerializeObject(paras);
                // Quotes are escaped so the JSON survives as one command-line argument. For
                // example, {"jqm":"x"} becomes {\"jqm\":\"x\"}.
                jsonStr = jsonStr.Replace("\"", "\\\"");
                string memo = "-memo=" + jsonStr;
                // The arguments end up as ' -memo={...} -url="<client url>uploadClientFile"
                // -zipfile="<archive path>"', with a leading space because cmdPara starts empty.
                cmdPara = cmdPara + " " + memo;
                //上传url
                string url = ConstStrings.getClientUrl() + "uploadClientFile";
                cmdPara = cmdPara + " -url=\"" + url + "\"";
                string file = "\"" + compressedFile + "\"";
                cmdPara = cmdPara + " -zipfile=" + file;                 

                string uploadExe = AppDomain.CurrentDomain.BaseDirectory + "AsrService\\upload.exe";
                Log4.Log.Info(string.Format("Upload exe: {0}",uploadExe));
                Log4.Log.Info(string.Format("Upload command: {0}", cmdPara));
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = uploadExe;
                info.Arguments = cmdPara;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                try
                {
                    // The process is started without waiting for it, and its outcome is not
                    // checked. A start failure is only logged, and the archive path is still
                    // returned.
                    Process.Start(info);
                }
                catch (Exception ex)
                {
                    Log4.Log.Error(ex.ToString());
                }
                return compressedFile;
            };
            // The continuation is attached before Start and runs only when the task ends without
            // an exception. It then also receives the empty string from the early returns.
            var task = new Task<string>(func);
            if (continueAction!=null)
            {
                task.ContinueWith(t => { continueAction(t.Result); }, TaskContinuationOptions.OnlyOnRanToCompletion);
            }     
            task.Start();
        }

        /// <summary>
        /// 流水文件的输出文件夹，包含声音文件或者压缩文件
        /// </summary>
        /// <returns></returns>
        private string getBasePath()
        {            
            // The folder comes from the audio save path in configuration, and getSoundPath returns
            // the same folder, so sounds and archives share one directory.
            return  GetConfigHelper.GetAudioSavePath();
        }
        /// <summary>
        /// 流水文件中声音文件的存放路径文件夹
        /// </summary>
        /// <returns></returns>
        public string getSoundPath()
        {
            return getBasePath();
        }

        /// <summary>
        /// 当前生成的流水文件，包含了会议ID
        /// </summary>
        private string txtContentPath;
        /// <summary>
        /// Set by setTxtFile. Its content is merged with the old json entry of a reused archive,
        /// and the file itself is not deleted after zipping.
        /// </summary>
        private string jsonContentPath;
        /// <summary>
        /// txt文件中包含了录音文件的
        /// </summary>
        private string soundPath;
        /// <summary>
        /// 避免已经上传过的文件，检测文件创建时间的方式不可靠
        /// </summary>
        ArrayList addedFiles;
    }
}
