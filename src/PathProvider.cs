/*
 * Builds the application's folder paths from the user's Documents folder and the application base
 * directory. The paths are made by plain string concatenation with backslashes, so only the config
 * directory and the AsrService folder end in a separator.
 */
using System;

namespace CommonTools
{
    /// <summary>
    ///     路径提供程序。
    /// </summary>
    public class PathProvider
    {
        private static PathProvider instance = new PathProvider();
        private PathProvider()
        {
        }

        public static PathProvider Instance { get { return instance; } }
        public string getConfigDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" ;
        }
        public string getAppCurrentPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
        public string getAsrServiceDefaultSoundPath()
        {
            return getAppCurrentPath() + "AsrService\\AddInSound";
        }
        public string getAsrServicePath()
        {
            return getAppCurrentPath() + "AsrService\\";
        }
    }
}
