/*
 * Builds and serves an in-memory table of INI settings as a static list of IniModels, each pairing
 * a section name with default key/value pairs. init clears the list, adds every section, and then
 * adds per-device keys for microphones, the macSingle_n file, ASIO, xunfei_w and angle mics.
 * Section-and-key reads return an empty string when nothing matches, while key-only reads and
 * writes throw unless exactly one model holds the key. writeValueBySecKey and writeValueByKey pass
 * each value to InicofigHelper.WriteIniKeys, writeTempValueBySecKey changes memory only, and
 * saveConfig writes every pair. All state is static, so init must run before any lookup.
 */
using CommonTools.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using MyLog;
using Log4 = MyLog.Log4;


namespace CommonTools
{
    public class IniRelations
    {
        /// <summary>
        /// Singleton created by the static constructor; every other member shown is static, so this
        /// object carries no settings of its own.
        /// </summary>
        static IniRelations instance;
        public static IniRelations Instace
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// init(string) calls this before init() so the new path is already set on InicofigHelper
        /// while the table is rebuilt.
        /// </summary>
        public static void setNewIniPath(string path)
        {
            InicofigHelper.configPath = path;
        }
        /// <summary>
        /// Runs once before the class is first used. It only creates the singleton and an empty
        /// list, where 40 is an initial capacity and not a limit, so relations stays empty until
        /// init is called.
        /// </summary>
        static IniRelations()
        {
            instance = new IniRelations();
            relations = new List<IniModels>(40);
        }

        #region 模型 关系
        /// <summary>
        /// Public shared list of every section model; all lookups here scan it from the start, in
        /// insertion order.
        /// </summary>
        public static List<IniModels> relations;
        #endregion

        public static void init(string iniPath)
        {
            setNewIniPath(iniPath);
            init();
        }
        public static void init()
        {
            // Clearing first lets init run again without appending a second copy of every section.
            relations.Clear();
            #region 自动更新
            // Sections are added in this order with their default pairs, and the order matters:
            // getIniModelBySec and getSectionByKey return the earliest-added match.
            relations.Add(new IniModels(AllSections.autoUpdate_a, new KeyValuePair<string, string>(AllKeys.a_updateIp, "203.0.113.10:8888"),
                                                                  new KeyValuePair<string, string>(AllKeys.a_serialNumber, ""),
                                                                  new KeyValuePair<string, string>(AllKeys.a_currentVersion, VersionControl.currentVersion)));
            #endregion
            #region 当前客户端类型
            relations.Add(new IniModels(AllSections.currentClient_b, new KeyValuePair<string, string>(AllKeys.b_currentClientKind, "1"),
                                                                     new KeyValuePair<string, string>(AllKeys.b_description_Client, "1 私有云普通版 2 私有云审委会版 3 公有云普通版  "),
                                                                     new KeyValuePair<string, string>(AllKeys.b_description_Editon, "0 法庭 1 审委会版本  2  个人"),
                                                                     new KeyValuePair<string, string>(AllKeys.b_clientEdition, "0")));
            #endregion
            #region 远程桌面
            relations.Add(new IniModels(AllSections.remoteShow_c, new KeyValuePair<string, string>(AllKeys.c_remoteIp, ""),
                                                                  new KeyValuePair<string, string>(AllKeys.c_remoteStatus, "0")));
            #endregion
            #region 声音设置
            relations.Add(new IniModels(AllSections.soundSetting_d, new KeyValuePair<string, string>(AllKeys.d_soundPath, PathProvider.Instance.getAsrServiceDefaultSoundPath())));
            #endregion
            #region 音量设置
            relations.Add(new IniModels(AllSections.volumeSetting_h, new KeyValuePair<string, string>(AllKeys.h_commonMinVolume, InicofigHelper.VolumeDefult)));
            #endregion
            #region 引擎类型 
            relations.Add(new IniModels(AllSections.engineKinds_e, new KeyValuePair<string, string>(AllKeys.e_allEngineCode, "0"),
                                                                  new KeyValuePair<string, string>(AllKeys.e_allEngineName, "汉语")));
            #endregion
            #region 热点词组设置  
            // A new GUID with its hyphens removed, 32 hex digits, is built as the default id on
            // each init call; model_z below does the same.
            relations.Add(new IniModels(AllSections.hotwordSetting_g, new KeyValuePair<string, string>(AllKeys.g_hotwordId, Guid.NewGuid().ToString().Replace("-", ""))));
            #endregion
            #region 模型参数设置  
            relations.Add(new IniModels(AllSections.model_z, new KeyValuePair<string, string>(AllKeys.z_modelId, Guid.NewGuid().ToString().Replace("-", ""))));
            #endregion 
            #region 串口参数设置  
            // The serialPortSetting_i section is added twice, here and again for i_switch below.
            // getIniModelBySec takes the first match only, while getValueBySecKey and the writes
            // by section take the model that holds the key.
            relations.Add(new IniModels(AllSections.serialPortSetting_i, new KeyValuePair<string, string>(AllKeys.i_microphoneMarkBit, "26"),
                                                                  new KeyValuePair<string, string>(AllKeys.i_baudRate, "9600"),
                                                                  new KeyValuePair<string, string>(AllKeys.i_dataLength, "11"),
                                                                  new KeyValuePair<string, string>(AllKeys.i_serialIndex, "1")));
            #endregion
            #region 无效词设置  
            // The b_description_Client key is reused here after currentClient_b. So getValueByKey
            // and writeValueByKey on it count two models and throw, getSectionByKey returns
            // currentClient_b, and reads and writes by section still reach each copy.
            relations.Add(new IniModels(AllSections.noUseWordSetting_j, new KeyValuePair<string, string>(AllKeys.j_noUseWord, "唉,哎,嘿,啊,哦,呃,额,恩,嗯,喔,呵,啥,吁,嘘,切,哼,哈,呼,咦,呦,呀,吧,嗨,嚯"),
                                                                        new KeyValuePair<string, string>(AllKeys.b_description_Client, "无效词以英文逗号隔开,禁止换行，单独一个$符表示不设置无效词,空无效词表示恢复默认")));
            #endregion
            #region ASIO模式
            relations.Add(new IniModels(AllSections.AsioMode_k, new KeyValuePair<string, string>(AllKeys.k_asioOpen, InicofigHelper.AsioClose),
                                                               new KeyValuePair<string, string>(AllKeys.k_asioMicCount, "8"),
                                                               new KeyValuePair<string, string>(AllKeys.k_openIndex, "")));
            #endregion

            #region 合议庭模式
            relations.Add(new IniModels(AllSections.committee_l, new KeyValuePair<string, string>(AllKeys.l_committeeRemote, InicofigHelper.committeeRemoteClose),
                                                               new KeyValuePair<string, string>(AllKeys.l_committeeServerIp, "127.0.0.1")));
            #endregion
            #region 字幕设置
            // subtitles_m passes InicofigHelper.subConfigPath before its pairs; writes through
            // writeValueBySecKey and saveConfig go to the chosen model's IniPath.
            relations.Add(new IniModels(AllSections.subtitles_m, InicofigHelper.subConfigPath,
                                                               new KeyValuePair<string, string>(AllKeys.m_subHight, "26"),
                                                               new KeyValuePair<string, string>(AllKeys.m_subWidth, "55"),
                                                               new KeyValuePair<string, string>(AllKeys.m_subShowWay, InicofigHelper.FullScreenModel),
                                                               new KeyValuePair<string, string>(AllKeys.m_subWordNum, "28"),
                                                               new KeyValuePair<string, string>(AllKeys.m_subWordSize, "47"),
                                                               new KeyValuePair<string, string>(AllKeys.m_subWordColor, "White"),
                                                               new KeyValuePair<string, string>(AllKeys.m_subHintColor, "LightSalmon"),
                                                               new KeyValuePair<string, string>(AllKeys.m_subBackColor, "Black"),
                                                               new KeyValuePair<string, string>(AllKeys.m_subTrans, "56"))); 
            #endregion

            #region 单机多人
            // Added with no pairs; initSigleDeviceMutiMan fills it later in init from the
            // sigleDevicePath file.
            relations.Add(new IniModels(AllSections.macSingle_n, InicofigHelper.sigleDevicePath));
            #endregion

            #region 助手界面
            relations.Add(new IniModels(AllSections.assiant_o, new KeyValuePair<string, string>(AllKeys.o_screenIndex, "-1"),
                                                               new KeyValuePair<string, string>(AllKeys.o_screenCount, "-1"),
                                                               new KeyValuePair<string, string>(AllKeys.o_lastPosLeft, "-1"),
                                                               new KeyValuePair<string, string>(AllKeys.o_lastPosTop, "-1"),
                                                               new KeyValuePair<string, string>(AllKeys.o_configpath, "http://203.0.113.10:9080/yypzfw"),

                                                               new KeyValuePair<string, string>(AllKeys.o_username, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_password, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_login, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_corpname, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_deptname, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_userid, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_loginId, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_corpid, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_supportLogin, ""),
                                                               new KeyValuePair<string, string>(AllKeys.o_aiAuthUrl, ""))); 
            #endregion

            #region 模糊音
            relations.Add(new IniModels(AllSections.fuzzy_p, new KeyValuePair<string, string>(AllKeys.p_polyponySwitch, "0"),
                                                           new KeyValuePair<string, string>(AllKeys.p_totalSwitch, "1"))); 
            // Adds a second fuzzy_p model right after the first, so getIniModelBySec(fuzzy_p)
            // returns the one that holds the two switches.
            initFuzzyConfig();
            #endregion

            #region 自学习
            relations.Add(new IniModels(AllSections.selfLearn_q, new KeyValuePair<string, string>(AllKeys.q_ServerIp, ""))); 
            #endregion


            #region 文稿同步
            relations.Add(new IniModels(AllSections.wordSide_r, new KeyValuePair<string, string>(AllKeys.r_fontSize, "16"))); 
            #endregion


            #region 关于
            relations.Add(new IniModels(AllSections.about_s, new KeyValuePair<string, string>(AllKeys.s_courInfo, "暂无信息"), new KeyValuePair<string, string>(AllKeys.s_belongInfo, "暂无信息"))); 
            #endregion


            #region 代理层
            relations.Add(new IniModels(AllSections.proxy_t, new KeyValuePair<string, string>(AllKeys.t_ipAndPort, "asr.speech.example"),
                                                        new KeyValuePair<string, string>(AllKeys.t_webserviceIp, "http://172.18.20.14:8013/audio-service/services/transfer?wsdl"),
                                                        new KeyValuePair<string, string>(AllKeys.t_enableFlowPunctuation, "0"),
                                                        new KeyValuePair<string, string>(AllKeys.t_sslenable, "0"))); 
            #endregion
            #region 授权
            relations.Add(new IniModels(AllSections.author_u, new KeyValuePair<string, string>(AllKeys.u_licenseId, "default"),
                                                             new KeyValuePair<string, string>(AllKeys.u_remark, ""),
                                                             new KeyValuePair<string, string>(AllKeys.u_hardwardId, ""))); 
            #endregion

            #region 多方位麦克风 0 开关 2 麦克风个数
            relations.Add(new IniModels(AllSections.angleMic_v, new KeyValuePair<string, string>(AllKeys.v_angleMicOpen, InicofigHelper.AngleMicClose), new KeyValuePair<string, string>(AllKeys.v_angleMicCount, "2"))); 
            #endregion

            #region 设备类型
            relations.Add(new IniModels(AllSections.deviceType_x, new KeyValuePair<string, string>(AllKeys.x_type, "2"), new KeyValuePair<string, string>(AllKeys.x_compress, "1")));
            #endregion

            #region 科大讯飞
            relations.Add(new IniModels(AllSections.xunfei_w, new KeyValuePair<string, string>(AllKeys.w_xunfeiId, "A50"),
                                                                      new KeyValuePair<string, string>(AllKeys.w_xunfeiMicNum, "0"),
                                                                      new KeyValuePair<string, string>(AllKeys.w_xunfeiHideID, "")));
            #endregion
            #region 串口开关
            relations.Add(new IniModels(AllSections.serialPortSetting_i, new KeyValuePair<string, string>(AllKeys.i_switch, "0")));
            #endregion
            #region 投屏设置
            relations.Add(new IniModels(AllSections.screenShow_y, new KeyValuePair<string, string>(AllKeys.y_open, "0"), new KeyValuePair<string, string>(AllKeys.y_url, "127.0.0.1:8080")));
            #endregion

            #region 菜单显示
            relations.Add(new IniModels(AllSections.menuView_aa, new KeyValuePair<string, string>(AllKeys.aa_Study, "1"), new KeyValuePair<string, string>(AllKeys.aa_hotword, "1")));
            #endregion

            #region  庭审信息
            // ab_timestamp defaults to the current DateTime ticks, so this default differs on
            // every init call.
            relations.Add(new IniModels(AllSections.courtInfo_ab, new KeyValuePair<string, string>(AllKeys.ab_caseNo, "104号"),
                                                           new KeyValuePair<string, string>(AllKeys.ab_nlpModel, "abc"),
                                                           new KeyValuePair<string, string>(AllKeys.ab_conferenceId, "110"), new KeyValuePair<string, string>(AllKeys.ab_timestamp, DateTime.Now.Ticks.ToString())));
            #endregion
            #region mars
            relations.Add(new IniModels(AllSections.mars_ma, new KeyValuePair<string, string>(AllKeys.ma_url, "ws://127.0.0.1:7700")));
            #endregion 
            #region 声纹识别
            relations.Add(new IniModels(AllSections.voiceRecoginze_vRec, new KeyValuePair<string, string>(AllKeys.vRec_isOpen, "0"), new KeyValuePair<string, string>(AllKeys.vRec_url, "http://172.16.15.253:7000/SpkRecgonition")));
            #endregion


            #region 单机多人初始化
            // These helpers run only after every section is added, because they look up their
            // sections with getIniModelBySec, which throws InvalidOperationException when a
            // section is absent.
            initMicConfig();
            initSigleDeviceMutiMan();
            #endregion




            #region 初始化asio麦 科大讯飞麦
            // initAsioMic and initXunFeiMic take their counts from the AsioMode_k and xunfei_w
            // models added above, so those sections must exist first.
            initAsioMic();
            initXunFeiMic();
            initAngleMic();
            #endregion


            #region 更新声纹路径
            // Runs after all sections exist, because getValueByKey throws unless exactly one model
            // holds d_soundPath.
            updataSoundPath();
            #endregion
            #region 去除无效词阿
            removeNoUseWordA();
            #endregion
            // Runs last and asks InicofigHelper to remove e_currentEngine from the engineKinds_e
            // section.
            InicofigHelper.DeleteKey(AllSections.engineKinds_e, AllKeys.e_currentEngine);

        }
        /// <summary>
        /// Removes every occurrence of one character from the comma-separated list and saves the
        /// result to memory and file. An item is emptied but not dropped, so "嗯,阿,哦" becomes
        /// "嗯,,哦". If the key were missing, getValueBySecKey would give "", and "" would be
        /// written.
        /// </summary>
        private static void removeNoUseWordA()
        { 
            string noUse = getValueBySecKey(AllSections.noUseWordSetting_j, AllKeys.j_noUseWord);
            noUse = noUse.Replace("阿", "");
            writeValueBySecKey(AllSections.noUseWordSetting_j, AllKeys.j_noUseWord, noUse);
        }

        /// <summary>
        /// Moves a sound path that ends in the AsrService folder into its AddInSound subfolder, in
        /// memory and in the file.
        /// </summary>
        private static void updataSoundPath()
        {
            var soundPath = getValueByKey(AllKeys.d_soundPath);
            
            // Strips every trailing backslash so the EndsWith test below matches;
            // D:\x\AsrService\\ becomes D:\x\AsrService. An empty path simply skips the loop.
            while (soundPath.EndsWith("\\"))
            {
                soundPath = soundPath.Remove(soundPath.Length - 1);
            }
            // D:\x\AsrService is rewritten as D:\x\AsrService\AddInSound. A path already ending in
            // AddInSound fails this test, so running init again does not nest the folder twice.
            if (soundPath.EndsWith("AsrService"))
            {
                string newSoundPath = Path.Combine(soundPath, "AddInSound");
                writeValueByKey(AllKeys.d_soundPath, newSoundPath);
            }
        }


        /// <summary>
        /// Adds a second fuzzy_p model built only from the section and AllKeys.p_FuzzyMap, with no
        /// pairs.
        /// </summary>
        private static void initFuzzyConfig()
        {
            relations.Add(new IniModels(AllSections.fuzzy_p, AllKeys.p_FuzzyMap));
        }

        /// <summary>
        /// Divides 360 degrees evenly among the microphones using integer division. With count 3
        /// the ranges are "0,120", "120,240" and "240,360". With count 7, angleStep is 51, so the
        /// last range ends at 357. A count of 0 adds no ranges.
        /// </summary>
        public static void initAngleMic(int count = -1)
        {
            // The model is fetched before count is checked, so a missing angleMic_v section throws
            // even when count is 0.
            var angleModel = getIniModelBySec(AllSections.angleMic_v);
            if (count == -1)
            {
                // -1 is the sentinel for taking the count from GetConfigHelper; any other value,
                // including 0, is used as given.
                count = GetConfigHelper.GetAngleMicCount();
            }

            int angleStep = count == 0 ? 0 : 360 / count;

            for (int i = 1; i <= count; i++)
            {
                var angleRange = (i - 1) * angleStep + "," + (i * angleStep);
                // Each key is the index placed before a base key name, so mic 2 gets "2" +
                // v_angleEngineType, "2" + v_angleMicName and "2" + v_angleMicAngle. The name
                // value is the index as text, and the engine type starts at "0".
                angleModel.keyValues.AddNoCheck(i + AllKeys.v_angleEngineType, "0");
                angleModel.keyValues.AddNoCheck(i + AllKeys.v_angleMicName, i + "");
                angleModel.keyValues.AddNoCheck(i + AllKeys.v_angleMicAngle, angleRange);

            }
            // update runs once after the loop, and it runs even when count is 0.
            angleModel.update();

        }

        /// <summary>
        /// Gives each microphone name its own section with track settings. A null list is replaced
        /// by GetConfigHelper.GetAllMicName(), and an empty list adds nothing.
        /// </summary>
        public static void initMicConfig(ArrayList micNameList = null)
        {
            if (micNameList == null)
            {
                micNameList = GetConfigHelper.GetAllMicName();
            }

            int i = 1;
            foreach (var item in micNameList)
            {
                string choose = "0";
                // Only the item equal under == to micNameList[0] gets soundTrack "1"; every other
                // item gets "0".
                if (item == micNameList[0])
                {
                    choose = "1";
                }

                // The first model already using this name as its section is removed, so calling
                // again replaces that entry instead of adding a duplicate; nothing is written to
                // the file here.
                var secMod = relations.FirstOrDefault(a => a.section == item.ToString());
                if (secMod != null)
                {
                    relations.Remove(secMod);
                }
                // i is incremented twice per mic, so the role numbers run on across mics: the
                // first mic gets left 1 and right 2, the second gets 3 and 4. The minimum volume
                // takes the same default as h_commonMinVolume.
                relations.Add(new IniModels(item.ToString(), new KeyValuePair<string, string>(AllKeys.soundTrack, choose),
                                                                  new KeyValuePair<string, string>(AllKeys.leftTrackName, "左声道角色" + (i++)),
                                                                  new KeyValuePair<string, string>(AllKeys.rightTrackName, "右单声道角色" + (i++)),
                                                                  new KeyValuePair<string, string>(AllKeys.leftTrackEngineType, "0"),
                                                                  new KeyValuePair<string, string>(AllKeys.rightTrackEngineType, "0"),
                                                                  new KeyValuePair<string, string>(AllKeys.microphoneMinVolume, InicofigHelper.VolumeDefult)));

            }
        }

        /// <summary>
        /// Returns the earliest-added model for the section. First throws InvalidOperationException
        /// when no model matches, unlike getValueBySecKey, which returns "".
        /// </summary>
        public static IniModels getIniModelBySec(string sec)
        {
            return relations.First(a => a.section == sec);
        }
        /// <summary>
        /// 通过键得到值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string getValueByKey(string key)
        {
            // Searches every section, so the key must be unique across all models; no match and
            // several matches both throw ArgumentOutOfRangeException. The query is lazy, so Count
            // and First each scan relations again.
            IEnumerable<string> values = relations.Where(lists => lists.keyValues.ContainsKey(key)).Select(lists => lists.keyValues[key]);
            int count = values.Count();
            if (count > 1)
                throw new ArgumentOutOfRangeException(key + "存在同名的key,key名称请保持唯一！");
            else if (count == 0)
            {
                throw new ArgumentOutOfRangeException(key + "未找到该名称的key！");
            }
            return values.First();
        }

        /// <summary>
        /// Copies every key=value entry of the macSingle_n section in the sigleDevicePath file into
        /// the in-memory model, without calling update.
        /// </summary>
        private static void initSigleDeviceMutiMan()
        {
            var allKeys = InicofigHelper.ReadIniAllKeys(AllSections.macSingle_n, InicofigHelper.sigleDevicePath);
            var sec = getIniModelBySec(AllSections.macSingle_n);
            foreach (var item in allKeys)
            {
                // Splits at the first '=', so "a=b=c" gives key "a" and value "b=c". An entry with
                // no '=' makes IndexOf return -1, and Substring(0, -1) then throws
                // ArgumentOutOfRangeException.
                var key = item.Substring(0, item.IndexOf("="));
                var value = item.Substring(item.IndexOf("=") + 1);
                sec.keyValues.AddNoCheck(key, value);
            }
        }

        /// <summary>
        /// With the default -1, the count comes from k_asioMicCount. An empty or non-numeric value
        /// there makes Convert.ToInt32 throw FormatException, because this method has no blank
        /// check, unlike initXunFeiMic.
        /// </summary>
        public static void initAsioMic(int count = -1)
        {
            if (count == -1)
            {
                count = Convert.ToInt32(getValueBySecKey(AllSections.AsioMode_k, AllKeys.k_asioMicCount));
            }
            var sec = getIniModelBySec(AllSections.AsioMode_k);
            for (int i = 1; i <= count; i++)
            {
                var micnamekey = i + AllKeys.k_asioMicName;
                // For each index from 1 to count, this adds a name key (index + k_asioMicName)
                // whose value is the fixed prefix followed by the index, plus an engine type "0".
                // These values are set here and are not read from the file.
                sec.keyValues.AddNoCheck(micnamekey, "麦" + i);

                var engineKey = i + AllKeys.k_asioEngineType;
                sec.keyValues.AddNoCheck(engineKey, "0");
            }
            sec.update();
        }
        public static void initXunFeiMic(int count = -1)
        {
            if (count == -1)
            {
                var countStr = getValueBySecKey(AllSections.xunfei_w, AllKeys.w_xunfeiMicNum);
                // A blank or whitespace-only count is treated as 0: no mic keys are added, but
                // update still runs.
                countStr = string.IsNullOrWhiteSpace(countStr) ? "0" : countStr;
                count = Convert.ToInt32(countStr);
            }
            var sec = getIniModelBySec(AllSections.xunfei_w);
            for (int i = 1; i <= count; i++)
            {
                string micName = i + AllKeys.w_xunfeiMicName;
                // Reads a name saved earlier in the INI file, with "" as the default; only a
                // missing or empty name falls back to the generated prefix plus index.
                string micNameValue = InicofigHelper.ReadIniKeys(AllSections.xunfei_w, micName, "");
                if (string.IsNullOrEmpty(micNameValue))
                {
                    micNameValue = "麦" + i;
                }

                sec.keyValues.AddNoCheck(micName, micNameValue);
            }
            sec.update();
        }

        /// <summary>
        /// Discards the found flag, so a missing key and a stored empty value both come back as "".
        /// </summary>
        public static string getValueBySecKey(string section, string key)
        {
            bool isFound = false;
            return getValueBySecKey(section, key, out isFound);
        }
        /// <summary>
        /// 写入但是不更新配置文件
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void writeTempValueBySecKey(string section, string key, string value)
        {
            // Prefers the model that already holds the key and otherwise falls back to the first
            // model of the section, so a new key goes into the earliest-added model for that
            // section.
            var targetModel = relations.FirstOrDefault(a => a.section == section && a.keyValues.ContainsKey(key)) ?? relations.FirstOrDefault(a => a.section == section);
            if (targetModel == null)
            {
                Log4.Log.Error("section " + section + "不存在，无法写入。");
                return;
            }
            // Only memory changes here; the value reaches the file when saveConfig runs.
            targetModel.keyValues.AddNoCheck(key, value);
        }
        /// <summary>
        /// 写入并update 修改文件
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void writeValueBySecKey(string section, string key, string value)
        {
            var targetModel = relations.FirstOrDefault(a => a.section == section && a.keyValues.ContainsKey(key)) ?? relations.FirstOrDefault(a => a.section == section);
            if (targetModel == null)
            {
                Log4.Log.Error("section " + section + "不存在，无法写入。");
                return;
            }
            targetModel.keyValues.AddNoCheck(key, value);
            // Memory is updated before the file, and the file path is the chosen model's IniPath,
            // not a fixed path.
            InicofigHelper.WriteIniKeys(section, key, value, targetModel.IniPath);
        }
        /// <summary>
        /// 通过键写入值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void writeValueByKey(string key, string value)
        {
            // Uses the same uniqueness checks as getValueByKey, with lazy rescans. The found
            // section is passed on, and writeValueBySecKey then picks the same model again by
            // section and key.
            var relatives = relations.Where(lists => lists.keyValues.ContainsKey(key));
            int count = relatives.Count();
            if (count > 1)
                throw new ArgumentOutOfRangeException("存在同名的key,key名称请保持唯一！");
            else if (count == 0)
            {
                throw new ArgumentOutOfRangeException("为找到该名称的key！");
            }
            writeValueBySecKey(relatives.First().section, key, value);
        }

        /// <summary>
        /// Empties only the first model for the section and leaves the INI file untouched. For a
        /// section split over two models, such as serialPortSetting_i, the second model keeps its
        /// keys.
        /// </summary>
        public static void clearKeyAndValuse(string section)
        {
            var targetModel = relations.FirstOrDefault(a => a.section == section);
            if (targetModel == null)
            {
                Log4.Log.Error("section " + section + "不存在，无法写入。");
                return;
            }
            targetModel.keyValues.Clear();
        }


        /// <param name="isFound">找到了key</param>
        public static string getValueBySecKey(string section, string key, out bool isFound)
        {
            // Scans in insertion order and returns the first model that matches both section and
            // key. When none does, isFound is false and "" is returned.
            foreach (var item in relations)
            {
                if (item.section == section && item.keyValues.ContainsKey(key))
                {
                    isFound = true;
                    return item.keyValues[key];
                }
            }
            isFound = false;
            return "";
        }

        /// <summary>
        /// 通过key查找sec
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string getSectionByKey(string key)
        {
            // Unlike getValueByKey, this takes the first model holding the key rather than
            // throwing on duplicates, and it returns "" when no model has the key.
            var secMap = relations.FirstOrDefault(a => a.keyValues.ContainsKey(key));
            if (secMap == null)
            {
                return string.Empty;
            }
            return secMap.section;
        }




        ~IniRelations()
        {
        }

        
        /// <summary>
        /// 保存配置持久化到文件
        /// </summary>
        public static void saveConfig()
        { 
            // Writes every pair of every model to that model's IniPath in insertion order, one
            // WriteIniKeys call per pair. This includes values set by writeTempValueBySecKey and
            // keys added by the init helpers.
            foreach (var relation in relations)
            {
                foreach (var item in relation.keyValues)
                {
                    InicofigHelper.WriteIniKeys(relation.section, item.Key, item.Value,relation.IniPath);
                }
            }
        }
    }
}
