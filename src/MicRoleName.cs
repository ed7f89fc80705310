/*
 * Keeps a fixed map from full role names to short names, plus a shared list of participant names
 * backed by a comma-separated UTF-8 text file. The static constructor fills the map first and then
 * loads the list, because readALLMan seeds a missing or empty file from the map's keys.
 * writeALLMan overwrites the file, reparses the list in place and, unless told not to, raises
 * allManNamesListChange_Event with that same list object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Model;
using System.IO;
using MyLog;
using Log4 = MyLog.Log4;


namespace CommonTools
{
    /// <summary>
    /// 麦克风角色名称, 代表最小的角色 短名
    /// </summary>
    public class MicRoleName
    {
        /// <summary>
        /// Joined by plain concatenation, so the relative part is appended directly to whatever
        /// getConfigDirectory returns.
        /// </summary>
        public static string allManPath = PathProvider.Instance.getConfigDirectory() + @"SpeechAddIn\allMan.txt"; 
        /// <summary>
        /// Cleared and refilled in place, so the list passed to event handlers is this same object.
        /// </summary>
        public static List<string> allManNamesList = new List<string>(12);

        public delegate void allManNamesListChange(List<string> newNames);
        public static event allManNamesListChange allManNamesListChange_Event;


        public static  Dictionary<string, string> nameAndShortName { get; set; }

        static MicRoleName()
        {
            nameAndShortName = new  Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException on a repeated key, so each full name must be
            // distinct; short names may repeat, as two keys share each of "原代" and "被代".
            nameAndShortName.Add("审判长", "长");
            nameAndShortName.Add("审判员", "员");
            nameAndShortName.Add("人民陪审员", "陪");
            nameAndShortName.Add("书记员", "书");
            nameAndShortName.Add("原告", "原告");
            nameAndShortName.Add("上诉人", "上诉");
            nameAndShortName.Add("被诉人", "被诉");
            nameAndShortName.Add("被告", "被告");
            nameAndShortName.Add("原告诉讼代理人", "原代");
            nameAndShortName.Add("被告诉讼代理人", "被代");
            nameAndShortName.Add("原告委托代理人", "原代");
            nameAndShortName.Add("被告委托代理人", "被代");
            nameAndShortName.Add("公诉人", "公诉");
            nameAndShortName.Add("辩护人", "辩护");
            nameAndShortName.Add("申诉人", "申诉");
            nameAndShortName.Add("证人", "证人");
            nameAndShortName.Add("抗诉机关", "抗诉");
            nameAndShortName.Add("刑事被告", "刑被");
            nameAndShortName.Add("申请再审人", "申审");

            nameAndShortName.Add("被申请人", "被申");
            nameAndShortName.Add("被讯问人", "被讯");
            nameAndShortName.Add("讯问人", "讯问");
            setAllManNames();
        }
        private static string readALLMan()
        {
            var filePath = allManPath;
            FileInfo fileInfo = new FileInfo(filePath);
            string allManString = "";
            // A missing or zero-length file is seeded with every map key joined by commas, in the
            // order the dictionary enumerates them. The trailing comma is removed, and the event
            // is suppressed because this runs during static setup.
            if (!fileInfo.Exists || fileInfo.Length == 0)
            {
                foreach (var item in nameAndShortName.Keys)
                {
                    allManString += item+",";
                }
                allManString = allManString.Remove(allManString.Length - 1, 1);
                writeALLMan(allManString,false);
                return allManString;
            }
            try
            {
                // A read error is logged and "" is returned; setAllManNames treats that as nothing
                // to load and leaves the list as it was.
                using (StreamReader sr = new StreamReader(allManPath, Encoding.UTF8))
                {
                    allManString = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                Log4.Log.Error(ex.ToString());
            }
            return allManString;
            

        }
        private static void setAllManNames(string newNames = "")
        {
            var manNameString = newNames;
            // An empty argument means reload from the file.
            if (string.IsNullOrEmpty(newNames))
            {
                manNameString = readALLMan();
            }

            if (!string.IsNullOrEmpty(manNameString))
            {
                allManNamesList.Clear();
                // Newlines are removed, full-width commas become commas, and empty pieces are
                // dropped, so "a，b,,c" gives a, b, c.
                manNameString = manNameString.Replace(Environment.NewLine, "");
                manNameString = manNameString.Replace("，", ",");
                var manNamesArray = manNameString.Split(',');
                foreach (var manName in manNamesArray)
                {

                    if (!string.IsNullOrEmpty(manName))
                    {
                        allManNamesList.Add(manName);
                    }
                }
            }
        }

       
        public static void writeALLMan(string guestName, bool autoEvent = true)
        {
            var filePath = allManPath;
            // Creates the folder and an empty file when they are missing, then overwrites the
            // whole file below.
            if (!File.Exists(filePath))
            {
                var dir = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.Create(filePath).Close();

            }

            using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                sw.Write(guestName);
            }

            // Passing guestName avoids rereading the file, except when it is empty. In that case
            // the file just written has zero length, readALLMan reseeds it with the default names,
            // and the list becomes those defaults.
            setAllManNames(guestName);
            if (autoEvent&&allManNamesListChange_Event != null)
            { 
                allManNamesListChange_Event(allManNamesList);
            }
        }
    }
}
