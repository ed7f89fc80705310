/*
 * Reads application settings through IniRelations by section and key and returns them mostly as
 * raw strings, so callers parse them, except where a method converts to int or bool itself. List
 * getters first read a count key, then fetch numbered keys built by putting the index in front of
 * a base key name. Some methods write a fallback value back when the stored one is empty, so a
 * read can change the configuration. getAllServerConfig fetches server settings over HTTP through
 * HttpHelper and turns the JSON body into a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

using CommonTools.Model;

using Newtonsoft.Json;

namespace CommonTools
{
	/// <summary>
	/// 配置取值类
	/// </summary>
	public class GetConfigHelper
	{
		static string subConfigPath = InicofigHelper.subConfigPath;
		public static bool isValueChanged = false;

		public static string GetVolumeSetting()
		{
			return IniRelations.getValueBySecKey(AllSections.volumeSetting_h, AllKeys.h_commonMinVolume);
		}

		/// <summary>
		/// 获取引擎种类
		/// </summary>
		/// <returns></returns>
		public static string GetEngineSetting()
		{
			return IniRelations.getValueBySecKey(AllSections.engineKinds_e, AllKeys.e_currentEngine);
		}

		public static string GetUpdateAdressSetting()
		{
			// Reads the same section and key as GetUpdateUrl.
			return IniRelations.getValueBySecKey(AllSections.autoUpdate_a, AllKeys.a_updateIp);
		}

		/// <summary>
		/// 获取是否展示DOS窗口
		/// </summary>
		/// <returns></returns>
		public static Boolean GetShowDosSetting()
		{
			// The result depends only on whether debug.ini exists; the file's contents are not
			// read.
			return InicofigHelper.IsFileExist("debug.ini");
		}

		/// <summary>
		/// 序列号
		/// </summary>
		/// <returns></returns>
		public static string GetSerialNumber()
		{
			return IniRelations.getValueBySecKey(AllSections.autoUpdate_a, AllKeys.a_serialNumber);
		}

		public static string GetUpdateUrl()
		{
			return IniRelations.getValueBySecKey(AllSections.autoUpdate_a, AllKeys.a_updateIp);
		}

		/// <summary>
		/// 获取通用读词音色
		/// </summary>
		/// <returns></returns>
		public static string GetCommonTone()
		{
			return IniRelations.getValueBySecKey(AllSections.noUseWordSetting_j, AllKeys.j_noUseWord);
		}

		/// <summary>
		/// 获取本地版版本
		/// </summary>
		/// <returns></returns>
		public static string GetEditionSetting()
		{
			return IniRelations.getValueBySecKey(AllSections.currentClient_b, AllKeys.b_currentClientKind);
		}

		/// <summary>
		/// 获取是否登入远程服务器
		/// </summary>
		/// <returns></returns>
		public static string GetRemoteSetting()
		{
			return IniRelations.getValueBySecKey(AllSections.remoteShow_c, AllKeys.c_remoteStatus);
		}

		/// <summary>
		/// 获取远程服务器IP地址
		/// </summary>
		/// <returns></returns>
		public static string GetRemoteIpSetting()
		{
			return IniRelations.getValueBySecKey(AllSections.remoteShow_c, AllKeys.c_remoteIp);
		}

		/// <summary>
		/// 获取音频保存路径
		/// </summary>
		/// <returns></returns>
		public static string GetAudioSavePath()
		{
			return IniRelations.getValueBySecKey(AllSections.soundSetting_d, AllKeys.d_soundPath);
		}

		/// <summary>
		/// 获取委员会本地还是远程
		/// </summary>
		/// <returns></returns>
		public static string GetCommitteeRemoteSetting()
		{
			return IniRelations.getValueBySecKey(AllSections.committee_l, AllKeys.l_committeeRemote);
		}

		/// <summary>
		/// 获取委员会服务器IP
		/// </summary>
		/// <returns></returns>
		public static string GetCommitteeIp()
		{
			return IniRelations.getValueBySecKey(AllSections.committee_l, AllKeys.l_committeeServerIp);
		}

		/// <summary>
		/// 获取专业模式开关
		/// </summary>
		/// <returns></returns>
		public static string GetAsioSwitch()
		{
			return IniRelations.getValueBySecKey(AllSections.AsioMode_k, AllKeys.k_asioOpen);
		}

		/// <summary>
		/// 获取需要识别的麦克风总数
		/// </summary>
		/// <returns></returns>
		public static string GetAsioMacNum()
		{
			return IniRelations.getValueBySecKey(AllSections.AsioMode_k, AllKeys.k_asioMicCount);
		}

		/// <summary>
		/// 获取单个需要识别的麦克风名称
		/// </summary>
		/// <returns></returns>
		public static string GetAsioMacName(string NameNum)
		{
			// The key is NameNum put in front of the base key name, so NameNum "2" reads the key
			// "2" + k_asioMicName.
			return IniRelations.getValueBySecKey(AllSections.AsioMode_k, NameNum + AllKeys.k_asioMicName);
		}

		/// <summary>
		/// 获取所有需要识别的麦克风名称
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetAllAsioMacName()
		{
			// Convert.ToInt32 gives 0 for a null string and throws FormatException for empty or
			// non-numeric text. The loop counter is 0-based but the key numbers are 1-based, so a
			// count of 3 reads the names numbered "1", "2" and "3".
			int number = Convert.ToInt32(GetAsioMacNum());
			ArrayList list = new ArrayList();
			for (int i = 0; i < number; i++)
			{
				list.Add(GetAsioMacName((i + 1).ToString()));
			}
			return list;
		}

		/// <summary>
		/// 获取模糊匹配选项
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, string> GetFuzzyOption()
		{
			Dictionary<string, string> dic = new Dictionary<string, string>();
			// Only the keys of p_FuzzyMap are used, and each one is read from the fuzzy section.
			// The result has exactly one entry per map key.
			foreach (string item in AllKeys.p_FuzzyMap.Keys)
			{

				string value = IniRelations.getValueBySecKey(AllSections.fuzzy_p, item);
				dic.Add(item, value);
			}
			return dic;
		}

		/// <summary>
		/// 获取当前版本
		/// </summary>
		/// <returns></returns>
		public static string GetCurrentEditon()
		{
			return IniRelations.getValueBySecKey(AllSections.currentClient_b, AllKeys.b_clientEdition);
		}

		/// <summary>
		/// 获取模糊开关
		/// </summary>
		/// <returns></returns>
		public static string GetFuzzyTotalSwitch()
		{
			return IniRelations.getValueBySecKey(AllSections.fuzzy_p, AllKeys.p_totalSwitch);
		}

		/// <summary>
		/// 获取多音字开关
		/// </summary>
		/// <returns></returns>
		public static string GetFuzzyPolyphonySwitch()
		{
			return IniRelations.getValueBySecKey(AllSections.fuzzy_p, AllKeys.p_polyponySwitch);
		}

		/// <summary>
		/// 获取声源定位麦克风是否打开
		/// </summary>
		/// <returns></returns>
		public static Boolean GetAngleMicIsOpen()
		{
			string flag = IniRelations.getValueBySecKey(AllSections.angleMic_v, AllKeys.v_angleMicOpen);
			// The stored value is trimmed before it is compared, so surrounding spaces in the file
			// still count as open. A null value would throw here.
			return flag.Trim() == InicofigHelper.AngleMicOpen;
		}

		/// <summary>
		/// 获取声源定位麦克风Count
		/// </summary>
		/// <returns></returns>
		public static int GetAngleMicCount()
		{
			string count = IniRelations.getValueBySecKey(AllSections.angleMic_v, AllKeys.v_angleMicCount);
			// A null value converts to 0, and empty or non-numeric text throws FormatException.
			return Convert.ToInt32(count);
		}

		/// <summary>
		/// 获取声源定位麦克风Angle
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public static string GetAngleMicAngle(int index)
		{
			// The int is turned into text and put in front of the key name, so index 2 reads "2" +
			// v_angleMicAngle.
			return IniRelations.getValueBySecKey(AllSections.angleMic_v, index + AllKeys.v_angleMicAngle);
		}

		/// <summary>
		/// 获取声源定位麦克风Name
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public static string GetAngleMicName(int index)
		{
			return IniRelations.getValueBySecKey(AllSections.angleMic_v, index + AllKeys.v_angleMicName);
		}

		/// <summary>
		/// 获取所有讯飞的麦克风名字
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetAllXunfeiMicName()
		{
			int count = Convert.ToInt32(IniRelations.getValueBySecKey(AllSections.xunfei_w, AllKeys.w_xunfeiMicNum));
			ArrayList arrayList = new ArrayList();
			// Numbering is 1-based and includes count, so a count of 2 reads names 1 and 2. A
			// count of 0 returns an empty list.
			for (int i = 1; i <= count; i++)
			{
				arrayList.Add(IniRelations.getValueBySecKey(AllSections.xunfei_w, i + AllKeys.w_xunfeiMicName));
			}
			return arrayList;
		}

		/// <summary>
		/// 获取所有声源定位麦克风的名字
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetAllAngleMicName()
		{
			int count = GetAngleMicCount();
			ArrayList arrayList = new ArrayList();
			// Uses the same 1-based numbering as GetAngleMicName, so a count of 3 reads the names
			// at indexes 1, 2 and 3.
			for (int i = 1; i <= count; i++)
			{
				arrayList.Add(GetAngleMicName(i));
			}
			return arrayList;
		}




		/// <summary>
		/// 获取字幕宽度
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleWidth()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subWidth);
		}

		/// <summary>
		/// 获取字幕高度
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleHeight()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subHight);
		}

		/// <summary>
		/// 获取字幕展示模式
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleShowModel()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subShowWay);
		}

		/// <summary>
		/// 获取字幕最大字数
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleMaxFontLength()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subWordNum);
		}

		/// <summary>
		/// 获取文字大小
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleFontSize()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subWordSize);
		}

		/// <summary>
		/// 获取文字颜色
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleFontColor()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subWordColor);
		}

		/// <summary>
		/// 获取提示文字颜色
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleHintFontColor()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subHintColor);
		}

		/// <summary>
		/// 获取背景颜色
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleBackgroundColor()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subBackColor);
		}

		/// <summary>
		/// 获取透明度
		/// </summary>
		/// <returns></returns>
		public static string GetSubtitleOpacity()
		{
			return IniRelations.getValueBySecKey(AllSections.subtitles_m, AllKeys.m_subTrans);
		}

		/// <summary>
		/// 获得所有麦克风声道名称列表
		/// </summary>
		public static ArrayList GetAllMicName()
		{
			uint MicAmount = InicofigHelper.waveInGetNumDevs();//获取麦克风数量

			ArrayList names = new ArrayList();
			// Device indexes run from 0 to MicAmount - 1, so the list follows the device order
			// that GetMicphoneName uses.
			for (int i = 0; i < MicAmount; i++)
			{
				string Name = InicofigHelper.GetMicphoneName(i);
				names.Add(Name);
			}
			return names;
		}

		/// <summary>
		/// 读取识别流程下读词音色
		/// </summary>
		/// <param name="selection"></param>
		public static string GetWordVoiceType(string selection)
		{
			// selection is a section name chosen by the caller, so the same key names can hold
			// different values in different sections.
			return IniRelations.getValueBySecKey(selection, AllKeys.soundTrack);
		}
		/// <summary>
		/// 读取识别流程下左声道名称
		/// </summary>
		/// <param name="selection"></param>
		public static string GetWordLeftRollName(string selection)
		{
			return IniRelations.getValueBySecKey(selection, AllKeys.leftTrackName);
		}
		/// <summary>
		/// 读取识别流程下右声道名称
		/// </summary>
		/// <param name="selection"></param>
		public static string GetWordRightRollName(string selection)
		{
			return IniRelations.getValueBySecKey(selection, AllKeys.rightTrackName);
		}
		/// <summary>
		/// 读取识别流程下左右声道音量
		/// </summary>
		/// <param name="selection"></param>
		public static string GetWordMacVolume(string selection)
		{
			return IniRelations.getValueBySecKey(selection, AllKeys.microphoneMinVolume);
		}

		/// <summary>
		/// 一对多交流中分别有几个人
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, string> GetWordMultiPeople()
		{
			// Returns the section model's own keyValues dictionary rather than a copy made here.
			return IniRelations.getIniModelBySec(AllSections.macSingle_n).keyValues;
		}

		public static string GetWordMultiName(string keys)
		{
			return IniRelations.getValueBySecKey(AllSections.macSingle_n, keys);
		}

		/// <summary>
		/// 获取全部角色名称字符串
		/// </summary>
		/// <returns></returns>
		public static string GetWordAllMainList()
		{
			string namelist = "";
			// Puts commas only between names, so ["A","B","C"] gives "A,B,C" and an empty list
			// gives "".
			for (int i = 0; i < MicRoleName.allManNamesList.Count; i++)
			{
				if (i == MicRoleName.allManNamesList.Count - 1)
				{
					namelist += MicRoleName.allManNamesList[i];
				}
				else
				{
					namelist += MicRoleName.allManNamesList[i] + ",";
				}
			}
			return namelist;
		}

		/// <summary>
		/// 获取自学习服务器IP
		/// </summary>
		/// <returns></returns>
		public static string GetWordSelfLearnServerIp()
		{
			string ipPort = IniRelations.getValueBySecKey(AllSections.selfLearn_q, AllKeys.q_ServerIp);

			// If no address is stored, one is built from the update address's host plus nlpPort
			// and saved. Later calls then read the saved value and skip this branch.
			if (string.IsNullOrEmpty(ipPort))
			{
				//没有配置讯飞自学习地址
				ipPort = GetUpdateIpWithOutPort() + ConstStrings.nlpPort;
				IniRelations.writeValueBySecKey(AllSections.selfLearn_q, AllKeys.q_ServerIp, ipPort);
			}
			// Both the stored and the generated address are wrapped the same way, with UrlHead
			// before them and nlpParam after them.
			return ConstStrings.UrlHead + ipPort + ConstStrings.nlpParam;
		}

		private static string GetUpdateIpWithOutPort()
		{
			string updateUrl = GetUpdateAdressSetting();
			// Cuts at the first colon, so "host:8080" gives "host"; text with no colon is returned
			// whole.
			int p = updateUrl.IndexOf(":");

			string ip = (p == -1) ? updateUrl : updateUrl.Substring(0, p);
			return ip;
		}


		public static int GetWordSideFontSize()
		{
			string sideCaptiveFontSize = IniRelations.getValueBySecKey(AllSections.wordSide_r, AllKeys.r_fontSize);
			// An empty or non-numeric value throws FormatException here, and a null value gives 0.
			return Convert.ToInt32(sideCaptiveFontSize);
		}

		public static string GetLocalIp()
		{
			try
			{
				string localIp = string.Empty;
				foreach (IPAddress item in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
				{
					// "InterNetwork" is the name of AddressFamily.InterNetwork, so this keeps the
					// first IPv4 address in the host's address list.
					if (item.AddressFamily.ToString() == "InterNetwork")
					{
						localIp = item.ToString();
						break;
					}
				}

				// Falls back to the loopback address when the host has no IPv4 address. Any
				// exception from the DNS calls falls back to it through the catch as well.
				if (string.IsNullOrEmpty(localIp))
				{
					localIp = "127.0.0.1";
				}

				return localIp;
			}
			catch
			{

				return "127.0.0.1";
			}
		}

		public static void LoadRemoteServiceIp()
		{
			// The local IP is written only when the server address is empty, so a stored address
			// is never overwritten here.
			string value = InicofigHelper.ReadIniKeys("ASR服务设置", "服务器地址", InicofigHelper.remoteServer);
			if (string.IsNullOrEmpty(value))
			{
				RemoteServiceWrite();
			}
		}

		public static void RemoteServiceWrite()
		{
			// Stores the result of GetLocalIp, so the address may be the loopback fallback.
			InicofigHelper.WriteIniKeys("ASR服务设置", "服务器地址", GetLocalIp(), InicofigHelper.remoteServer);
		}

		public static string GetRemoteServiceIp()
		{
			string ip = InicofigHelper.ReadIniKeys("ASR服务设置", "服务器地址", InicofigHelper.remoteServer);

			// Every read writes the address to the log.
			MyLog.Log4.Log.Info("IP地址：" + ip);
			return ip;
		}

		public static string GetRemoteServiceType()
		{
			return InicofigHelper.ReadIniKeys("ASR服务设置", "客户端种类", InicofigHelper.remoteServer);
		}

		public static bool SwitchRemote()
		{
			// True only when the stored committee value equals committeeRemoteOpen exactly; any
			// other text, including case or spacing differences, gives false.
			if (GetCommitteeRemoteSetting() == InicofigHelper.committeeRemoteOpen)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 修改客户端类型
		/// </summary>
		/// <param name="value"></param>
		public static void SetRemoteServiceType(string value)
		{
			InicofigHelper.WriteIniKeys("ASR服务设置", "客户端种类", value, InicofigHelper.remoteServer);
			// Rewrites a descriptive key next to the value each time, so that key is restored even
			// if it was removed.
			InicofigHelper.WriteIniKeys("ASR服务设置", "客户端种类说明", "1 普通麦克风 2 手拉手麦克风", InicofigHelper.remoteServer);
		}


		public static async Task<List<ServerConfigModel>> getAllServerConfig(string url = "")
		{
			// An empty or null url falls back to the client URL plus httpRoute.
			if (string.IsNullOrEmpty(url))
			{
				url = ConstStrings.getClientUrl() + ConstStrings.httpRoute;
			}

			List<ServerConfigModel> result = new List<ServerConfigModel>();
			HttpResponse response = await HttpHelper.GetHttpRequest(url);

			if (response.type == HttpResponse.Type.error)
			{
				// An error response is thrown as an exception. Only parsing failures are
				// swallowed.
				throw new HttpListenerException(500, "访问" + url + "出错");
			}

			// An empty body returns the empty list made above. A body that fails to parse is
			// logged and also returns that empty list.
			if (!string.IsNullOrEmpty(response.message))
			{
				try
				{
					result = JsonConvert.DeserializeObject<List<ServerConfigModel>>(response.message);
				}
				catch (Exception ex)
				{
					MyLog.Log4.Log.Error(url, "获取配置出错", response.message, ex.ToString());
				}
			}

			return result;
		}

		private static int Helper_ConvertStringToInt(string inputString, int defaultValue)
		{
			// Null or "" gives defaultValue, so ("", 5) returns 5 and "12" returns 12. Non-numeric
			// text throws FormatException.
			if (inputString != null && inputString != "")
			{
				return Convert.ToInt32(inputString);
			}
			return defaultValue;
		}

		/// <summary>
		/// 获取选项指标
		/// </summary>
		/// <returns></returns>
		public static List<EngineType> getEngineSelect()
		{
			string enginecodeString = IniRelations.getValueBySecKey(AllSections.engineKinds_e, AllKeys.e_allEngineCode);//用逗号隔开
			string enginenameString = IniRelations.getValueBySecKey(AllSections.engineKinds_e, AllKeys.e_allEngineName);//用逗号隔开

			// Full-width commas are treated as separators too, so the lists may be typed with
			// either kind of comma.
			enginecodeString = enginecodeString.Replace("，", ",");
			enginenameString = enginenameString.Replace("，", ",");

			List<EngineType> engines = new List<EngineType>();
			string[] enginecodes = enginecodeString.Split(',');
			string[] enginenames = enginenameString.Split(',');

			// Codes and names are paired by position, and codes without a matching name are
			// dropped. For example, codes "a,b,c" with names "A，B" give two engines, a/A and b/B.
			// Names beyond the number of codes are ignored.
			for (int i = 0; i < enginecodes.Length; i++)
			{
				if (enginenames.Length > i)
				{
					EngineType engine = new EngineType()
					{
						Name = enginenames[i],
						Code = enginecodes[i]
					};
					engines.Add(engine);
				}
			}

			return engines;
		}
	}
}
