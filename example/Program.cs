using System;
using CommonTools;
using CommonTools.Model;

namespace CommonTools.Example
{
    /// <summary>
    /// Usage: Example &lt;config folder&gt; &lt;text&gt;
    /// Loads the settings from &lt;config folder&gt;\sword.ini, prints the engines, the subtitle
    /// settings and the microphones, then filters the text with the configured no-use words.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            IniRelations.init(args[0] + "\\sword.ini");

            foreach (EngineType engine in GetConfigHelper.getEngineSelect())
            {
                Console.WriteLine("engine {0}: {1}", engine.Code, engine.Name);
            }
            Console.WriteLine("subtitle: {0}x{1}, show way {2}, {3} words of size {4}, {5} on {6}, opacity {7}",
                GetConfigHelper.GetSubtitleWidth(), GetConfigHelper.GetSubtitleHeight(),
                GetConfigHelper.GetSubtitleShowModel(), GetConfigHelper.GetSubtitleMaxFontLength(),
                GetConfigHelper.GetSubtitleFontSize(), GetConfigHelper.GetSubtitleFontColor(),
                GetConfigHelper.GetSubtitleBackgroundColor(), GetConfigHelper.GetSubtitleOpacity());
            foreach (object name in GetConfigHelper.GetAllMicName())
            {
                Console.WriteLine("microphone: {0}", name);
            }

            FilterWord filter = new FilterWord(GetConfigHelper.GetCommonTone());
            Console.WriteLine("filtered: {0}", filter.removeTone(args[1]));
        }
    }
}
