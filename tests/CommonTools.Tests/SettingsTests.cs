/*
 * Tests the settings layer. IniRelations holds the ini sections in memory, InicofigHelper reads
 * and writes ini and text files, and GetConfigHelper offers typed getters over both. Tests seed an
 * ini file through InicofigHelper, call IniRelations.init, and then check both the in-memory
 * values and what init wrote back: defaults added, the subtitle file filled, keys rewritten or
 * dropped. Other tests cover which writes reach the file and which stay in memory until
 * saveConfig, lookup by key alone, and the files kept beside the settings. Static state is shared
 * between tests, so each one starts from TestConfig.Init or deletes the files it depends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CommonTools.Tests
{
    public class SettingsTests
    {
        private static string FileValue(string section, string key, string path)
        {
            // Reads straight from the file rather than the in-memory copy, so tests can tell saved
            // values from temporary ones.
            return InicofigHelper.ReadIniKeys(section, key, path);
        }

        [Fact]
        public void InitWritesTheDefaultsAndReadsWhatTheFileHolds()
        {
            string iniPath = TestConfig.NewIniPath();
            // Deleted so that init has to create the subtitle file again with its defaults.
            File.Delete(InicofigHelper.subConfigPath);
            InicofigHelper.WriteIniKeys(AllSections.engineKinds_e, AllKeys.e_allEngineCode, "0,1", iniPath);
            InicofigHelper.WriteIniKeys(AllSections.engineKinds_e, AllKeys.e_currentEngine, "1", iniPath);
            InicofigHelper.WriteIniKeys(AllSections.noUseWordSetting_j, AllKeys.j_noUseWord, "阿姨,嗯阿", iniPath);

            IniRelations.init(iniPath);

            Assert.Equal("203.0.113.10:8888", FileValue(AllSections.autoUpdate_a, AllKeys.a_updateIp, iniPath));
            // init fills in the update-address default and writes the running assembly's version.
            Assert.Equal(VersionControl.currentVersion, FileValue(AllSections.autoUpdate_a, AllKeys.a_currentVersion, iniPath));
            Assert.Equal("26", FileValue(AllSections.subtitles_m, AllKeys.m_subHight, InicofigHelper.subConfigPath));
            // The subtitle height lands in the subtitle file, and the main ini has no such key.
            Assert.Equal("", FileValue(AllSections.subtitles_m, AllKeys.m_subHight, iniPath));
            Assert.Equal("0,1", IniRelations.getValueBySecKey(AllSections.engineKinds_e, AllKeys.e_allEngineCode));
            Assert.Equal("姨,嗯", GetConfigHelper.GetCommonTone());
            // The seeded words 阿姨,嗯阿 come back as 姨,嗯, both from the getter and from the file, so
            // init rewrote them in place.
            Assert.Equal("姨,嗯", FileValue(AllSections.noUseWordSetting_j, AllKeys.j_noUseWord, iniPath));
            // After init, the current-engine key is gone from the file, while the engine code list
            // is kept.
            Assert.Equal("", FileValue(AllSections.engineKinds_e, AllKeys.e_currentEngine, iniPath));
        }

        [Fact]
        public void WritesPersistOnlyThroughTheFile()
        {
            string iniPath = TestConfig.Init();

            IniRelations.writeValueBySecKey(AllSections.wordSide_r, AllKeys.r_fontSize, "20");
            IniRelations.writeTempValueBySecKey(AllSections.about_s, AllKeys.s_courInfo, "temp");
            Assert.Equal("temp", IniRelations.getValueBySecKey(AllSections.about_s, AllKeys.s_courInfo));
            // writeValueBySecKey reaches the file, while writeTempValueBySecKey changes only
            // memory. Reloading with init shows which of the two survived.
            IniRelations.init(iniPath);

            Assert.Equal(20, GetConfigHelper.GetWordSideFontSize());
            // Reloading replaces the temporary value with the one the file holds.
            Assert.Equal("暂无信息", IniRelations.getValueBySecKey(AllSections.about_s, AllKeys.s_courInfo));

            IniRelations.writeTempValueBySecKey(AllSections.about_s, AllKeys.s_courInfo, "saved");
            // saveConfig writes the temporary values to the file, so they survive the next init.
            IniRelations.saveConfig();
            IniRelations.init(iniPath);
            Assert.Equal("saved", IniRelations.getValueBySecKey(AllSections.about_s, AllKeys.s_courInfo));

            // 串口设置 and 模糊音设置 each stand twice in the table.
            IniRelations.writeValueBySecKey(AllSections.serialPortSetting_i, AllKeys.i_switch, "1");
            IniRelations.writeValueBySecKey(AllSections.fuzzy_p, "Z", "1");
            IniRelations.saveConfig();
            Assert.Equal("1", FileValue(AllSections.serialPortSetting_i, AllKeys.i_switch, iniPath));
            // Even with those doubled sections, the saved switch reaches the file and the fuzzy
            // key Z can still be found by key alone.
            Assert.Equal("1", IniRelations.getValueByKey("Z"));
        }

        [Fact]
        public void KeyLookupsNeedAKeyHeldOnce()
        {
            string iniPath = TestConfig.Init();

            Assert.Equal(AllSections.soundSetting_d, IniRelations.getSectionByKey(AllKeys.d_soundPath));
            // getSectionByKey returns the section that owns the key, or an empty string for an
            // unknown key.
            Assert.Equal("", IniRelations.getSectionByKey("nothing"));
            IniRelations.writeValueByKey(AllKeys.t_sslenable, "1");
            Assert.Equal("1", IniRelations.getValueByKey(AllKeys.t_sslenable));
            // A key held by exactly one section can be written by key alone, and the write reaches
            // the file.
            Assert.Equal("1", FileValue(AllSections.proxy_t, AllKeys.t_sslenable, iniPath));
            // "开启" stands in several sections.
            Assert.Throws<ArgumentOutOfRangeException>(() => IniRelations.getValueByKey(AllKeys.k_asioOpen));
            Assert.Throws<ArgumentOutOfRangeException>(() => IniRelations.writeValueByKey(AllKeys.k_asioOpen, "1"));
            // Lookup by key alone throws ArgumentOutOfRangeException both for a key held by
            // several sections and for an unknown key, on reads and on writes.
            Assert.Throws<ArgumentOutOfRangeException>(() => IniRelations.getValueByKey("nothing"));
        }

        [Fact]
        public void ClearKeyAndValuseEmptiesTheSectionInMemoryOnly()
        {
            string iniPath = TestConfig.Init();

            IniRelations.clearKeyAndValuse(AllSections.about_s);

            Assert.Empty(IniRelations.getIniModelBySec(AllSections.about_s).keyValues);
            // Only the in-memory section is emptied, and the file still holds its original value.
            Assert.Equal("暂无信息", FileValue(AllSections.about_s, AllKeys.s_belongInfo, iniPath));
        }

        [Fact]
        public void TypedGetters()
        {
            string iniPath = TestConfig.NewIniPath();
            // The code list mixes a full-width comma with an ASCII one and gives three codes for
            // only two names.
            InicofigHelper.WriteIniKeys(AllSections.engineKinds_e, AllKeys.e_allEngineCode, "0，1,2", iniPath);
            InicofigHelper.WriteIniKeys(AllSections.engineKinds_e, AllKeys.e_allEngineName, "汉语,英语", iniPath);
            InicofigHelper.WriteIniKeys(AllSections.fuzzy_p, "ang", "1", iniPath);
            InicofigHelper.WriteIniKeys(AllSections.xunfei_w, AllKeys.w_xunfeiMicNum, "2", iniPath);
            InicofigHelper.WriteIniKeys(AllSections.xunfei_w, "1" + AllKeys.w_xunfeiMicName, "主持人", iniPath);
            InicofigHelper.WriteIniKeys(AllSections.volumeSetting_h, AllKeys.h_commonMinVolume, "35", iniPath);
            IniRelations.init(iniPath);

            var engines = GetConfigHelper.getEngineSelect();
            // The full-width comma splits like an ASCII comma, and pairing stops at the shorter
            // list, so the codes 0,1,2 with two names give two engines.
            Assert.Equal(new[] { "0:汉语", "1:英语" }, engines.Select(e => e.Code + ":" + e.Name));
            var fuzzy = GetConfigHelper.GetFuzzyOption();
            // Fuzzy options come back as eight keys in a fixed order, and a key that the file
            // lacks defaults to 0.
            Assert.Equal(new[] { "Z", "C", "S", "L", "F", "ang", "eng", "ing" }, fuzzy.Keys);
            Assert.Equal("1", fuzzy["ang"]);
            Assert.Equal("0", fuzzy["Z"]);
            Assert.Equal(8, GetConfigHelper.GetAllAsioMacName().Count);
            // With nothing configured, the ASIO list holds eight default names, the last being 麦8.
            Assert.Equal("麦8", GetConfigHelper.GetAllAsioMacName()[7]);
            // A microphone count of 2 yields the named first entry plus a default name for the
            // second.
            Assert.Equal(new object[] { "主持人", "麦2" }, GetConfigHelper.GetAllXunfeiMicName().ToArray());
            Assert.Equal("35", GetConfigHelper.GetVolumeSetting());
        }

        [Fact]
        public void AngleMicrophonesShareTheCircle()
        {
            string iniPath = TestConfig.Init();

            InicofigHelper.DeleteSection(AllSections.angleMic_v);
            // With the section deleted, initAngleMic(3) splits 360 degrees evenly into 120 each,
            // giving 0,120 then 120,240 then 240,360.
            IniRelations.initAngleMic(3);

            Assert.Equal("0,120", GetConfigHelper.GetAngleMicAngle(1));
            Assert.Equal("120,240", GetConfigHelper.GetAngleMicAngle(2));
            Assert.Equal("240,360", GetConfigHelper.GetAngleMicAngle(3));

            InicofigHelper.WriteIniKeys(AllSections.angleMic_v, AllKeys.v_angleMicCount, "0", iniPath);
            IniRelations.init(iniPath);
            // A count of 0, reloaded through init, gives no angle microphones.
            Assert.Empty(GetConfigHelper.GetAllAngleMicName());
        }

        [Fact]
        public void SelfLearnServerIsSeededFromTheUpdateAddress()
        {
            string iniPath = TestConfig.Init();
            IniRelations.writeValueBySecKey(AllSections.autoUpdate_a, AllKeys.a_updateIp, "127.0.0.1:8888");

            // The self-learn server takes the host of the update address with port 8080. The
            // getter adds the http scheme and the path /api/ner.
            Assert.Equal("http://127.0.0.1:8080/api/ner", GetConfigHelper.GetWordSelfLearnServerIp());
            // The getter also stores the host and port back in the file.
            Assert.Equal("127.0.0.1:8080", FileValue(AllSections.selfLearn_q, AllKeys.q_ServerIp, iniPath));
        }

        [Fact]
        public void ConfigFolderFilesAndDebugIni()
        {
            InicofigHelper.DeleteFile("debug.ini");
            // GetShowDosSetting follows whether debug.ini exists in the config folder, and it
            // checks again on each call.
            Assert.False(GetConfigHelper.GetShowDosSetting());

            InicofigHelper.CreatFile("debug.ini");
            Assert.True(InicofigHelper.IsFileExist("debug.ini"));
            Assert.True(GetConfigHelper.GetShowDosSetting());

            InicofigHelper.DeleteFile("debug.ini");
            Assert.False(GetConfigHelper.GetShowDosSetting());
        }

        [Fact]
        public void TextFilesTurnFullWidthCommas()
        {
            string path = Path.Combine(TestConfig.NewFolder(), "names.txt");

            InicofigHelper.WriteTextFile("审判长，书记员,原告", path);

            using (StreamReader reader = InicofigHelper.ReadTextFile(path))
            {
                // After a write and a read, the full-width comma comes out as an ASCII comma.
                Assert.Equal("审判长,书记员,原告", reader.ReadToEnd());
            }
            // A missing file gives null instead of a reader.
            Assert.Null(InicofigHelper.ReadTextFile(path + ".none"));
        }

        [Fact]
        public void RemoteServiceSettings()
        {
            File.Delete(InicofigHelper.remoteServer);
            TestConfig.Init();

            GetConfigHelper.LoadRemoteServiceIp();
            // Without the remote service file, the service address falls back to the local IP.
            Assert.Equal(GetConfigHelper.GetLocalIp(), GetConfigHelper.GetRemoteServiceIp());
            InicofigHelper.WriteIniKeys("ASR服务设置", "服务器地址", "127.0.0.2", InicofigHelper.remoteServer);
            GetConfigHelper.LoadRemoteServiceIp();
            // LoadRemoteServiceIp reads the file again, so the newly written address is picked up.
            Assert.Equal("127.0.0.2", GetConfigHelper.GetRemoteServiceIp());

            GetConfigHelper.SetRemoteServiceType("2");
            Assert.Equal("2", GetConfigHelper.GetRemoteServiceType());

            Assert.False(GetConfigHelper.SwitchRemote());
            IniRelations.writeValueBySecKey(AllSections.committee_l, AllKeys.l_committeeRemote, "1");
            // SwitchRemote follows the committee remote flag: false by default, true once it is
            // set to 1.
            Assert.True(GetConfigHelper.SwitchRemote());
        }

        [Fact]
        public void EachMicrophoneGetsASection()
        {
            Environment.SetEnvironmentVariable("WAVEIN_DEVICES", "麦克风 (USB);Line In");
            try
            {
                // With WAVEIN_DEVICES set, GetAllMicName lists its semicolon-separated names. Once
                // it is cleared, the list is empty.
                Assert.Equal(new object[] { "麦克风 (USB)", "Line In" }, GetConfigHelper.GetAllMicName().ToArray());
                string iniPath = TestConfig.Init();

                // init gives each microphone its own section. The first gets voice type 1 and
                // roles 1 and 2, and the second gets sound track 0 and roles 3 and 4, so role
                // numbers run across devices.
                Assert.Equal("1", GetConfigHelper.GetWordVoiceType("麦克风 (USB)"));
                Assert.Equal("左声道角色1", GetConfigHelper.GetWordLeftRollName("麦克风 (USB)"));
                Assert.Equal("右单声道角色2", GetConfigHelper.GetWordRightRollName("麦克风 (USB)"));
                Assert.Equal("0", FileValue("Line In", AllKeys.soundTrack, iniPath));
                Assert.Equal("左声道角色3", GetConfigHelper.GetWordLeftRollName("Line In"));
                Assert.Equal("右单声道角色4", GetConfigHelper.GetWordRightRollName("Line In"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("WAVEIN_DEVICES", null);
            }
            Assert.Empty(GetConfigHelper.GetAllMicName());
        }

        [Fact]
        public void SingleDeviceRolesComeFromTheirOwnFile()
        {
            File.Delete(InicofigHelper.sigleDevicePath);
            InicofigHelper.WriteIniKeys(AllSections.macSingle_n, "张三", "1", InicofigHelper.sigleDevicePath);
            InicofigHelper.WriteIniKeys(AllSections.macSingle_n, "李四", "2", InicofigHelper.sigleDevicePath);

            TestConfig.Init();

            // ReadIniAllKeys returns key=value strings in file order, and nothing for a section
            // that does not exist.
            Assert.Equal(new[] { "张三=1", "李四=2" }, InicofigHelper.ReadIniAllKeys(AllSections.macSingle_n, InicofigHelper.sigleDevicePath));
            // GetWordMultiPeople maps the same file entries into a name-to-value dictionary.
            Assert.Equal(new Dictionary<string, string> { { "张三", "1" }, { "李四", "2" } }, GetConfigHelper.GetWordMultiPeople());
            Assert.Equal("2", GetConfigHelper.GetWordMultiName("李四"));
            Assert.Empty(InicofigHelper.ReadIniAllKeys("无此节", InicofigHelper.sigleDevicePath));
        }

        [Fact]
        public void RoleNamesAreSeededAndRewritten()
        {
            File.Delete(InicofigHelper.allManPath);
            // A new start of the program reads allMan.txt again.
            typeof(MicRoleName).TypeInitializer.Invoke(null, null);

            // With allMan.txt deleted, the default role names are the keys of nameAndShortName,
            // and the file is written back with them joined by commas.
            Assert.Equal(MicRoleName.nameAndShortName.Keys, MicRoleName.allManNamesList);
            Assert.Equal(string.Join(",", MicRoleName.nameAndShortName.Keys), File.ReadAllText(InicofigHelper.allManPath));

            List<string> announced = null;
            MicRoleName.allManNamesListChange handler = names => announced = new List<string>(names);
            MicRoleName.allManNamesListChange_Event += handler;
            MicRoleName.writeALLMan("审判长，书记员,,原告");
            MicRoleName.allManNamesListChange_Event -= handler;

            // The event receives the new list: split at both kinds of comma, with the empty entry
            // dropped.
            Assert.Equal(new[] { "审判长", "书记员", "原告" }, announced);
            // The getter returns the rewritten list joined with ASCII commas.
            Assert.Equal("审判长,书记员,原告", GetConfigHelper.GetWordAllMainList());
        }

        [Fact]
        public void MachineCodeIsKeptInTheSettings()
        {
            string iniPath = TestConfig.Init();
            // A new start of the program computes the code again.
            typeof(LicenseControl).TypeInitializer.Invoke(null, null);
            string code = LicenseControl.machineCode;

            // The code is 32 lowercase hex digits and is written into the settings file.
            Assert.Matches(new Regex("^[0-9a-f]{32}$"), code);
            Assert.Equal(code, FileValue(AllSections.author_u, AllKeys.u_hardwardId, iniPath));

            IniRelations.init(iniPath);
            typeof(LicenseControl).TypeInitializer.Invoke(null, null);
            // After the settings are reloaded and the code is computed again, the result is the
            // same code.
            Assert.Equal(code, LicenseControl.machineCode);
        }
    }
}
