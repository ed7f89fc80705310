using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonTools.Tests
{
    /// <summary>
    /// The settings table is static, so tests run one at a time, each in a fresh config folder.
    /// </summary>
    internal static class TestConfig
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "CommonToolsTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The sword.ini path in a fresh folder, written the Windows way as the clients pass it.
        /// </summary>
        public static string NewIniPath()
        {
            return NewFolder() + "\\sword.ini";
        }

        public static string Init()
        {
            string iniPath = NewIniPath();
            IniRelations.init(iniPath);
            return iniPath;
        }
    }
}
