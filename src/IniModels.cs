/*
 * Binds one ini section and a set of keys with defaults to a file. Each constructor that takes
 * keys reads every key through InicofigHelper, keeps non-empty stored text, and otherwise writes
 * the default into the file, so a file fills itself in on first use. update repeats that pass
 * later. AllSections and AllKeys hold the section and key strings as public static fields any code
 * can reassign. Several key strings repeat across groups, such as "开启" or "地址", and are told apart
 * only by the section they are read under.
 */
using CommonTools.Model;
using System.Collections.Generic;

namespace CommonTools
{
    /// <summary>
    /// ini文件中一个节的键值，读取时缺少的键写入默认值
    /// </summary>
    public class IniModels
    {
        /// <summary>
        /// Section header passed to every ReadIniKeys and WriteIniKeys call; the default
        /// constructor leaves it empty.
        /// </summary>
        public string section;
        /// <summary>
        /// File path handed to InicofigHelper; the default constructor leaves it null, while the
        /// two shorter overloads supply InicofigHelper.configPath.
        /// </summary>
        public string IniPath;
        /// <summary>
        /// Holds defaults before a read and resolved values after it. initKeyValues assigns a new
        /// instance, so any reference held from before a read, including a dictionary passed into
        /// the constructor, keeps the old values.
        /// </summary>
        public AddAndUpdateDictionary<string, string> keyValues;

        /// <summary>
        /// Creates an empty model with no ini access; keys added later through keyValues are only
        /// read once update is called, and IniPath is still null at that point.
        /// </summary>
        public IniModels()
        {
            section = string.Empty;
            // Capacity 10 is only a sizing hint; the dictionary grows past it.
            keyValues = new AddAndUpdateDictionary<string, string>(10);
        }

        /// <summary>
        /// Uses InicofigHelper.configPath as the file; the constructor taking an explicit path
        /// stores the pairs and performs the read.
        /// </summary>
        public IniModels(string section, params KeyValuePair<string, string>[] m_keyValues) : this(section, InicofigHelper.configPath, m_keyValues)
        {
        }

        /// <summary>
        /// Same as above for a ready dictionary, which serves as keyValues only until the read
        /// replaces it.
        /// </summary>
        public IniModels(string section, AddAndUpdateDictionary<string, string> m_keyValues) : this(section, InicofigHelper.configPath, m_keyValues)
        {
        }

        /// <summary>
        /// Repeated keys among the pairs do not throw, because AddNoCheck keeps the last value:
        /// ("开启","0") then ("开启","1") leaves one default of "1". A null array fails on Length
        /// before any ini access.
        /// </summary>
        public IniModels(string section, string m_IniPath, params KeyValuePair<string, string>[] m_keyValues)
        {
            IniPath = m_IniPath;
            this.section = section;
            // Capacity is the pair count, which exceeds the final size when keys repeat.
            keyValues = new AddAndUpdateDictionary<string, string>(m_keyValues.Length);
            foreach (KeyValuePair<string, string> pair in m_keyValues)
            {
                keyValues.AddNoCheck(pair.Key, pair.Value);
            }
            // Reads the file immediately, so constructing a model can write to the ini file when
            // keys are missing.
            initKeyValues();
        }

        /// <summary>
        /// The caller's dictionary supplies the defaults but is not updated by the read, since
        /// initKeyValues builds a new dictionary and assigns that to keyValues. Passing
        /// AllKeys.p_FuzzyMap, for example, leaves its shared entries at "0" whatever the file
        /// holds.
        /// </summary>
        public IniModels(string section, string m_IniPath, AddAndUpdateDictionary<string, string> keyValues)
        {
            IniPath = m_IniPath;
            this.section = section;
            // Kept by reference here; a null dictionary fails inside CopyDoubleMap during
            // initKeyValues.
            this.keyValues = keyValues;
            initKeyValues();
        }

        /// <summary>
        /// Re-reads every key now in keyValues. After a first read the defaults are the last read
        /// values, so if the file held 开启=1 and that key is later blanked, update writes "1" back,
        /// not the constructor's default.
        /// </summary>
        public void update()
        {
            initKeyValues();
        }

        /// <summary>
        /// 从ini读取各键的值，读不到的写入默认值
        /// </summary>
        private void initKeyValues()
        {
            // Results go into a separate copy so the loop never writes to the dictionary whose
            // Keys it enumerates; the copy starts with every default, so unread keys keep theirs.
            AddAndUpdateDictionary<string, string> readValues = new AddAndUpdateDictionary<string, string>();
            CopyDoubleMap(keyValues, readValues);
            string value;
            foreach (string key in keyValues.Keys)
            {
                // Each key is looked up individually within this section of IniPath.
                value = InicofigHelper.ReadIniKeys(section, key, IniPath);
                // Null and empty are treated alike, so a key deliberately left blank in the file
                // is overwritten with its default.
                if (string.IsNullOrEmpty(value))
                {
                    // Only missing or blank keys are written, and the default stays as the result;
                    // keys with stored text are never rewritten, so edits in the file survive.
                    InicofigHelper.WriteIniKeys(section, key, keyValues[key], IniPath);
                }
                else
                {
                    // Example: default "0" with 开启=1 in the file gives keyValues["开启"] == "1"
                    // after the pass.
                    readValues[key] = value;
                }
            }
            // Assigning last means that if a read or write throws mid-loop, keyValues keeps the
            // dictionary it had before the pass.
            keyValues = readValues;
        }

        /// <summary>
        /// Copies with Add, which throws on a repeated key; its only caller passes a freshly
        /// created target and a source whose keys are already unique, so that cannot occur there.
        /// </summary>
        private void CopyDoubleMap(Dictionary<string, string> sourceMap, Dictionary<string, string> targetMap)
        {
            foreach (KeyValuePair<string, string> pair in sourceMap)
            {
                targetMap.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// 所有的节
    /// </summary>
    public static class AllSections
    {
        /// <summary>
        /// If one of these strings is used as an IniModels section, changing its text makes
        /// ReadIniKeys look in a different section, so initKeyValues finds nothing and writes every
        /// default under the new name.
        /// </summary>
        public static string autoUpdate_a = "自动更新";
        public static string currentClient_b = "当前客户端设置";
        public static string remoteShow_c = "远程显示设置";
        public static string soundSetting_d = "音频设置";
        public static string engineKinds_e = "引擎种类";
        public static string hotwordSetting_g = "热词设置";
        public static string volumeSetting_h = "音量设置";
        public static string serialPortSetting_i = "串口设置";
        public static string noUseWordSetting_j = "无效词设置";
        public static string AsioMode_k = "防串音设置";
        public static string committee_l = "审委会远程设置";
        public static string subtitles_m = "华宇字幕设置";
        public static string macSingle_n = "单麦多人设置";
        public static string assiant_o = "小羽助手";
        public static string fuzzy_p = "模糊音设置";
        public static string selfLearn_q= "NLPServer";
        public static string wordSide_r = "wordside";
        public static string about_s = "about";
        public static string proxy_t = "代理服务设置";
        public static string author_u = "授权设置";
        public static string angleMic_v = "会议麦克风设置";
        public static string xunfei_w = "采转麦克风设置";
        public static string deviceType_x = "采集设备";
        public static string screenShow_y = "投屏设置";
        public static string model_z = "模型设置";
        public static string menuView_aa = "功能设置";
        public static string courtInfo_ab = "开庭信息";
        public static string mars_ma = "mars麦克风设置";
        public static string voiceRecoginze_vRec = "声纹设置";
    }

    /// <summary>
    /// 所有的键
    /// </summary>
    public class AllKeys
    {
        /// <summary>
        /// One shared static dictionary of eight keys, each defaulting to "0"; the collection
        /// initializer calls Add, so a repeated key here would throw when AllKeys is first used.
        /// </summary>
        public static AddAndUpdateDictionary<string, string> p_FuzzyMap =new AddAndUpdateDictionary<string, string>(){{"Z","0"},{"C","0"},{"S","0"},{"L","0"},{"F","0"},{"ang","0"},{"eng","0"},{"ing","0"}};

        #region 自动更新 section 

        /// <summary>
        /// 自动更新地址
        /// </summary>
        public static string a_updateIp = "自动更新地址";

        /// <summary>
        /// 序列号
        /// </summary>
        public static string a_serialNumber = "序列号";

        /// <summary>
        /// 当前版本号
        /// </summary>
        public static string  a_currentVersion="当前版本号";
        #endregion


        #region 当前客户端设置 section
        /// <summary>
        /// 当前客户端种类
        /// </summary>
        public static string b_currentClientKind = "当前客户端种类";
        /// <summary>
        /// 版本种类
        /// </summary>
        public static string b_clientEdition = "版本种类";
        /// <summary>
        /// 描述
        /// </summary>
        public static string b_description_Client = "描述";
        /// <summary>
        /// 描述
        /// </summary>
        public static string b_description_Editon = "版本种类描述";
        #endregion

        #region c 远程云服务地址

        /// <summary>
        /// Ip地址
        /// </summary>
        public static string c_remoteIp = "ip地址";
        public static string c_remoteStatus = "远程服务器状态";
        #endregion

        
        #region d 录制视频设置

        /// <summary>
        /// 音频存储路径
        /// </summary>
        public static string d_soundPath = "音频存储路径";

        #endregion

        #region e 引擎授权权限控制
        /// <summary>
        /// 当前引擎
        /// </summary>
        public static string e_currentEngine = "当前引擎";
        /// <summary>
        /// 可选引擎代码
        /// </summary>
        public static string e_allEngineCode = "可选引擎代码";
        /// <summary>
        /// 可选引擎名称
        /// </summary>
        public static string e_allEngineName = "可选引擎名称";
        #endregion

        #region g 热词数据

       /// <summary>
        /// 热词来源ID
       /// </summary>
         public static string g_hotwordId = "热词Id";
        #endregion

        #region h 音量设置
        /// <summary>
        /// 声道类型
        /// </summary>
         public static string soundTrack = "声道类型";
        /// <summary>
        /// 左声道角色
        /// </summary>
         public static string leftTrackName = "左声道角色";
        /// <summary>
        /// 右声道角色
        /// </summary>
         public static string rightTrackName = "右声道角色";
        /// <summary>
        /// 左声道引擎名字
        /// </summary>
         public static string leftTrackEngineType = "左声道引擎";
        /// <summary>
        /// 右声道引擎名字
        /// </summary>
         public static string rightTrackEngineType = "右声道引擎";

        /// <summary>
        /// 麦克风最小音量
        /// </summary>
        public static string microphoneMinVolume="麦克风最小音量";
        /// <summary>
        /// 最小音量
        /// </summary>
        public static string h_commonMinVolume="最小音量";
        #endregion

        #region i 串口配置
        /// <summary>
        /// 开启
        /// </summary>
         public static string i_switch = "开启";
        /// <summary>
        /// 麦克风标志位
        /// </summary>
         public static string i_microphoneMarkBit = "麦克风标志位";
        /// <summary>
        /// 波特率
        /// </summary>
        public static string i_baudRate = "波特率";
        /// <summary>
        /// 数据长度
        /// </summary>
        public static string i_dataLength = "数据长度";
        /// <summary>
        /// 串口索引
        /// </summary>
        public static string i_serialIndex = "串口索引";
        #endregion

        #region j 无效词设置
        /// <summary>
        ///无效词 
        /// </summary>
         public static string j_noUseWord = "无效词";
        #endregion

        #region k ASIO配置
        /// <summary>
        /// 开启
        /// </summary>
         public static string k_asioOpen = "开启";
        /// <summary>
        /// asio驱动索引
        /// </summary>
         public static string k_asioDriverIndex = "asio驱动索引";
        /// <summary>
        /// 通道索引
        /// </summary>
         public static string k_openIndex = "通道索引";
        /// <summary>
        /// 麦克风数量
        /// </summary>
         public static string k_asioMicCount = "麦克风数量";
        /// <summary>
        /// 号麦角色
        /// </summary>
         public static string k_asioMicName = "号麦角色";
        /// <summary>
        /// 号麦引擎
        /// </summary>
         public static string k_asioEngineType = "号麦引擎";
        #endregion

        #region l 审委会设置
        /// <summary>
        /// 远程设置
        /// </summary>
         public static string l_committeeRemote = "远程设置";
        /// <summary>
        /// 服务器地址
        /// </summary>
         public static string l_committeeServerIp = "远程服务器地址";
        #endregion

        #region m 字幕设置
        /// <summary>
        /// 最大高度
        /// </summary>
         public static string m_subHight = "最大高度";
        /// <summary>
        /// 最大宽度
        /// </summary>
         public static string m_subWidth = "最大宽度";
        /// <summary>
        /// 显示方式
        /// </summary>
         public static string m_subShowWay = "显示方式";
        /// <summary>
        /// 显示字数
        /// </summary>
         public static string m_subWordNum = "显示字数";
        /// <summary>
        /// 字体大小
        /// </summary>
         public static string m_subWordSize = "字体大小";
        /// <summary>
        /// 字体颜色
        /// </summary>
         public static string m_subWordColor = "字体颜色";
        /// <summary>
        /// 提示字体颜色
        /// </summary>
         public static string m_subHintColor = "提示字体颜色";
        /// <summary>
        /// 背景颜色
        /// </summary>
         public static string  m_subBackColor= "背景颜色";
        /// <summary>
        /// 透明度
        /// </summary>
         public static string m_subTrans = "透明度";
        #endregion

        #region n 大屏幕显示

        /// <summary>
        /// 第几屏幕
        /// </summary>
        public static string o_screenIndex = "screenIndex";
        /// <summary>
        /// 屏幕数目
        /// </summary>
        public static string o_screenCount = "screenCount";
        /// <summary>
        /// 上次窗体位置x
        /// </summary>
        public static string o_lastPosLeft = "lastPosLeft";
        /// <summary>
        /// 上次窗体位置y
        /// </summary>
        public static string o_lastPosTop = "lastPosTop";
        #endregion


        #region o 用户信息
        /// <summary>
        /// 用户名
        /// </summary>
         public static string o_username = "username";
        /// <summary>
        /// 用户单位
        /// </summary>
         public static string o_corpname = "corpname";
        /// <summary>
        /// 单位编码
        /// </summary>
         public static string o_corpid = "corpid";
        /// <summary>
        /// 用户部门
        /// </summary>
         public static string o_deptname = "deptname";
        /// <summary>
        /// 用户密码
        /// </summary>
         public static string o_password = "password";
        /// <summary>
        /// 公文模板地址
        /// </summary>
         public static string o_configpath = "configpath";
        /// <summary>
        /// 用户Id
        /// </summary>
         public static string o_userid = "userid";
        /// <summary>
        /// 是否依赖登录
        /// </summary>
         public static string o_login = "login";
        /// <summary>
        /// LoginId
        /// </summary>
         public static string o_loginId = "loginId";
        /// <summary>
        /// 0 本地 1远端
        /// </summary>
         public static string o_supportLogin = "supportLogin";
        /// <summary>
        /// Ai不带标点地址
        /// </summary>
         public static string o_aiAuthUrl = "aiAuthUrl";
        #endregion
        #region p 模糊音设置节点
        ///<summary>
        ///近似音开关
        /// </summary>
         public static string p_polyponySwitch = "近似音";
        ///<summary>
        ///模糊音开关
        ///</summary>
         public static string p_totalSwitch = "模糊音";
        #endregion

        #region  q 自学习配置
        /// <summary>
        /// Ip 
        /// </summary>
         public static string q_ServerIp = "ServerIp";
        #endregion

        #region V 声纹配置
        /// <summary>
        /// 是否开启声纹识别
        /// </summary>
         public static string vRec_isOpen = "开启";
        /// <summary>
        /// 声纹识别地址
        /// </summary>
         public static string vRec_url = "地址";
        #endregion

        #region r转写大屏幕字体大小
        //转写大屏幕字体大小
        public static string r_fontSize = "字体大小";
        #endregion

        #region s 自动开启记录稿
        /// <summary>
        /// 法院历史信息
        /// </summary>
        public static string s_courInfo = "courtInfo";
        public static string s_belongInfo = "belongInfo";
        #endregion

        #region t 远程转写开庭客户端

        /// <summary>
        /// 向代理服务请求ip和端口
        /// </summary>
        public static string t_ipAndPort = "代理Ip和端口";
        /// <summary>
        /// webservice连接地址
        /// </summary>
        public static string t_webserviceIp = "webservice地址";

        /// <summary>
        /// flow赋予标点的
        /// </summary>
        public static string t_enableFlowPunctuation = "阿里流式标点开启";

        /// <summary>
        /// ssl开启
        /// </summary>
        public static string t_sslenable = "ssl开启";
        #endregion

        #region u 授权信息介绍
        /// <summary>
        /// licenseId
        /// </summary>
        public static string u_licenseId = "LicenseId";
        /// <summary>
        /// 硬件ID
        /// </summary>
        public static string u_hardwardId = "硬件信息";

        /// <summary>
        /// 激活备注
        /// </summary>
        public static string u_remark = "激活备注";
        #endregion

        #region v 会议麦克风配置
        /// <summary>
        /// 开启
        /// </summary>
        public static string v_angleMicOpen = "开启";
        /// <summary>
        /// 角色数
        /// </summary>
        public static string v_angleMicCount = "角色数";
        /// <summary>
        /// 号角色名
        /// </summary>
        public static string v_angleMicName = "号角色名";
        /// <summary>
        /// 号引擎
        /// </summary>
        public static string v_angleEngineType = "号引擎";
        /// <summary>
        /// 号角色角度
        /// </summary>
        public static string v_angleMicAngle = "号角色角度";
        #endregion

        #region w 单机版+采转分离
        /// <summary>
        /// 麦克风数量
        /// </summary>
        public static string w_xunfeiMicNum = "麦克风数量";
        /// <summary>
        /// 设备ID
        /// </summary>
        public static string w_xunfeiId = "设备ID";
        /// <summary>
        /// 号麦角色
        /// </summary>
        public static string w_xunfeiMicName = "号麦角色";

        /// <summary>
        /// 隐藏ID
        /// </summary>
        public static string w_xunfeiHideID = "隐藏ID";
        #endregion

        #region x 播放器采集
        /// <summary>
        /// 设备类型
        /// </summary>
        public static string x_type = "设备类型";
        /// <summary>
        /// 音频压缩
        /// </summary>
        public static string x_compress = "音频压缩";
        #endregion

        #region y 开通弹窗
        /// <summary>
        /// 开启
        /// </summary>
        public static string y_open = "开启";
        /// <summary>
        /// url
        /// </summary>
        public static string y_url = "地址";
        #endregion

        #region z 模型设置
        /// <summary>
        /// 模型设置
        /// </summary>
        public static string z_modelId = "模型Id";
        #endregion


        #region aa
        /// <summary>
        /// 自学习服务器是否启用
        /// </summary>
        public static string aa_Study = "自学习";
        /// <summary>
        /// 热词设置
        /// </summary>
        public static string aa_hotword = "热词";
        #endregion

        #region ab 开庭前信息
        /// <summary>
        /// 案号
        /// </summary>
        public static string ab_caseNo = "案号";
        /// <summary>
        /// nlpModle
        /// </summary>
        public static string ab_nlpModel = "nlpModel";
        /// <summary>
        /// 会议号
        /// </summary>
        public static string ab_conferenceId = "会议号";

        /// <summary>
        /// 时间戳，忽视掉该用户要创建的纪要
        /// </summary>
        public static string ab_timestamp = "时间戳";
        #endregion

        /// <summary>
        /// 设备地址
        /// </summary>
        public static string ma_url = "设备地址";



    }

}
