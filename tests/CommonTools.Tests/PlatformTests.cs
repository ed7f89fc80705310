/*
 * Exercises the platform-facing code of CommonTools against the PlatformServer program, which runs
 * as a separate process. PlatformServerProcess gives that program a free loopback port, its own
 * config file and an upload folder. It then waits for the program's first output line before any
 * test runs. Each PlatformTests constructor reloads the settings and points LicenseControl at that
 * address. The tests write the config file that the server returns and check the licence refusal.
 * They also drive MediaUploader through recording, packing, merging, uploading and deleting, and
 * read back the archive and the memo the server stores.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CommonTools.Provider;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CommonTools.Tests
{
    /// <summary>
    /// The platform server stand-in, started on a free 127.0.0.1 port with its own config file
    /// and upload folder.
    /// </summary>
    public sealed class PlatformServerProcess : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so Address is already set when the
        /// server arguments are formatted.
        /// </summary>
        public readonly string Address = "127.0.0.1:" + EchoServer.FreePort();
        public readonly string ConfigFile;
        public readonly string UploadFolder;
        private readonly Process server;

        public PlatformServerProcess()
        {
            // A program's base directory ends with a separator, and MediaUploader appends
            // AsrService\upload.exe to it; the test's AppDomain under Mono lacks that separator.
            var setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reflection finds this private property only on runtimes that have it. Elsewhere
            // setup is null and the base directory is left unchanged.
            if (setup != null && !AppDomain.CurrentDomain.BaseDirectory.EndsWith("/"))
            {
                ((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain)).ApplicationBase = AppDomain.CurrentDomain.BaseDirectory + "/";
            }
            string folder = TestConfig.NewFolder();
            ConfigFile = Path.Combine(folder, "config.json");
            UploadFolder = Path.Combine(folder, "uploads");
            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlatformServer.exe");
            // The arguments are the port (the part of Address after the colon), the config file
            // and the upload folder. The paths are quoted so that spaces survive.
            string arguments = string.Format("{0} \"{1}\" \"{2}\"", Address.Split(':')[1], ConfigFile, UploadFolder);
            server = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line, which it does right after starting
            // its listener, so no test connects before the server is listening.
            server.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // The server loops forever, so it is ended by killing its process.
            server.Kill();
        }
    }

    public class PlatformTests : IClassFixture<PlatformServerProcess>
    {
        private readonly PlatformServerProcess server;

        public PlatformTests(PlatformServerProcess server)
        {
            this.server = server;
            TestConfig.Init();
            // Points the platform calls at this class's server, with test as the licence id.
            LicenseControl.SetPlatformUrlAndLicenseId(server.Address, "test");
        }

        [Fact]
        public async Task ServerConfigIsDownloaded()
        {
            // The server reads this file again on each request, so a test sets its config just
            // before calling.
            File.WriteAllText(server.ConfigFile, "[{\"cName\":\"自学习\",\"cValue\":\"1\"},{\"cName\":\"热词\",\"cValue\":\"0\"}]");

            List<ServerConfigModel> entries = await GetConfigHelper.getAllServerConfig();

            // Entries come back in file order, with cName and cValue as written.
            Assert.Equal(new[] { "自学习=1", "热词=0" }, entries.Select(e => e.cName + "=" + e.cValue));
        }

        [Fact]
        public async Task ServerConfigFailures()
        {
            File.WriteAllText(server.ConfigFile, "[{\"cName\":");
            // Truncated JSON makes the download return an empty list instead of throwing.
            Assert.Empty(await GetConfigHelper.getAllServerConfig());

            string closed = "http://127.0.0.1:" + EchoServer.FreePort() + ConstStrings.UrlClientDirectory + ConstStrings.httpRoute;
            // With no listener on the port, the failed call is expected to surface as
            // HttpListenerException. Bad JSON, by contrast, is absorbed.
            await Assert.ThrowsAsync<HttpListenerException>(() => GetConfigHelper.getAllServerConfig(closed));
        }

        [Fact]
        public async Task LicenceServerRefuses()
        {
            // Joins the licence URL head, the proxy address and the check path. The server answers
            // any path under its licence prefix with an error code.
            string url = LicenseControl.licenseUrlHead + LicenseControl.ProxyIpAndPort + LicenseControl.licenseCheckUrl;
            var form = new Dictionary<string, string> { { LicenseControl.parmaJqm, LicenseControl.machineCode }, { LicenseControl.paramClientType, ClientTypeCode.AddIn } };

            LocationLicenseModel answer = await LicenseControl.getNeedLicenseUnit(url, form);

            // The refusal must come back as a code equal to jsonError.
            Assert.Equal(LicenseControl.jsonError, answer.code);
        }

        private static string SoundFolder()
        {
            // Each call makes a new folder and stores it as the sound path, so tests never see
            // each other's recordings.
            string folder = TestConfig.NewFolder();
            IniRelations.writeValueBySecKey(AllSections.soundSetting_d, AllKeys.d_soundPath, folder);
            return folder;
        }

        /// <summary>
        /// A transcript and its sound files, made together as the client records them.
        /// </summary>
        private static void Record(string folder, string text, params string[] sounds)
        {
            File.WriteAllText(Path.Combine(folder, "meeting.txt"), text);
            File.WriteAllText(Path.Combine(folder, "meeting.json"), "{\"text\":\"" + text + "\"}");
            foreach (string sound in sounds)
            {
                // Three bytes are enough, because only the names and the presence of the sound
                // files are checked.
                File.WriteAllBytes(Path.Combine(folder, sound), new byte[] { 1, 2, 3 });
            }
            // Registers both transcript files with the shared uploader after they exist on disk.
            MediaUploader.Instance.setTxtFile(Path.Combine(folder, "meeting.txt"), Path.Combine(folder, "meeting.json"));
        }

        private static string Upload(string uuid = "")
        {
            TaskCompletionSource<string> done = new TaskCompletionSource<string>();
            // upload reports the archive path through a callback. The later asserts show that an
            // empty string means nothing was packed.
            MediaUploader.Instance.upload(archive => done.SetResult(archive), uuid);
            // Fails the test if the callback does not arrive within 30 seconds.
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(30)));
            return done.Task.Result;
        }

        private string WaitForMemo(string archiveName)
        {
            string memo = Path.Combine(server.UploadFolder, archiveName + ".memo");
            // Polls up to 300 times at 100 ms each, about 30 seconds, for the server to write the
            // memo.
            for (int i = 0; i < 300 && !File.Exists(memo); i++)
            {
                Thread.Sleep(100);
            }
            // The extra pause lets the server finish writing the memo after the file first
            // appears.
            Thread.Sleep(100);
            return File.ReadAllText(memo);
        }

        [Fact]
        public void RecordingIsPackedMergedAndUploaded()
        {
            string folder = SoundFolder();
            string uuid = Guid.NewGuid().ToString();
            Record(folder, "第一段", "1.mp3", "1.pcm");

            string archive = Upload(uuid);

            // The archive is named after the transcript with a .twa extension and sits in the
            // sound folder. The loose transcript is removed afterwards.
            Assert.Equal(Path.Combine(folder, "meeting.twa"), archive);
            Assert.False(File.Exists(Path.Combine(folder, "meeting.txt")));
            using (ZipFile zip = new ZipFile(archive))
            {
                // The uuid passed to upload is kept as the zip comment.
                Assert.Equal(uuid, zip.ZipFileComment);
                // Sorting with ordinal order keeps the expected list independent of the culture.
                Assert.Equal(new[] { "1.mp3", "1.pcm", "meeting.json", "meeting.txt" }, zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal));
            }
            JObject memo = JObject.Parse(WaitForMemo("meeting.twa"));
            // The memo is JSON that holds the machine code, the client log type and a time length.
            Assert.Equal(LicenseControl.machineCode, (string)memo["jqm"]);
            Assert.Equal(ClientLogger.CurrentLogType, (string)memo["clientype"]);
            Assert.NotNull(memo["timelength"]);
            // The upload stored by the server must be byte-for-byte the same as the local archive.
            Assert.Equal(File.ReadAllBytes(archive), File.ReadAllBytes(Path.Combine(server.UploadFolder, "meeting.twa")));

            Record(folder, "第二段", "2.mp3");
            // A second recording uploaded with the same uuid goes into the same archive instead of
            // a new one.
            Assert.Equal(archive, Upload(uuid));

            using (ZipFile zip = new ZipFile(archive))
            using (StreamReader reader = new StreamReader(zip.GetInputStream(zip.GetEntry("meeting.txt"))))
            {
                Assert.NotNull(zip.GetEntry("1.mp3"));
                Assert.NotNull(zip.GetEntry("2.mp3"));
                // The merge keeps the sounds of both recordings and appends the second transcript
                // to the first.
                Assert.Equal("第一段第二段", reader.ReadToEnd());
            }

            // The client still reads the transcript, so the merge cannot write it.
            Record(folder, "第三段", "3.mp3");
            using (File.Open(Path.Combine(folder, "meeting.txt"), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Since the merge fails, upload reports an empty string and the archive keeps its
                // earlier transcript.
                Assert.Equal("", Upload(uuid));
            }
            using (ZipFile zip = new ZipFile(archive))
            using (StreamReader reader = new StreamReader(zip.GetInputStream(zip.GetEntry("meeting.txt"))))
            {
                Assert.Equal("第一段第二段", reader.ReadToEnd());
            }
        }

        [Fact]
        public void NothingIsUploadedWithoutWork()
        {
            string folder = SoundFolder();
            Record(folder, "无录音");
            // A transcript without any sound files leaves nothing to upload.
            Assert.Equal("", Upload());

            Record(folder, "远程", "1.mp3");
            IniRelations.writeValueBySecKey(AllSections.committee_l, AllKeys.l_committeeRemote, "1");
            // With the committee remote flag set to 1, upload is skipped even though a sound file
            // exists.
            Assert.Equal("", Upload());
        }

        [Fact]
        public void DeleteSoundsKeepsOtherFiles()
        {
            string folder = SoundFolder();
            Record(folder, "删除", "1.mp3", "1.pcm");

            Assert.Equal(folder, MediaUploader.Instance.getSoundPath());
            // deleteSounds returns 2 for the two sound files it removed, and both transcript files
            // stay.
            Assert.Equal(2, MediaUploader.Instance.deleteSounds());
            Assert.Equal(new[] { "meeting.json", "meeting.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }
    }
}
