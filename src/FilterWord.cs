/*
 * Strips configured filler words from the start or end of a sentence, and tests whether one word
 * ends another. The constructor builds the pattern once, and removeTone applies it to each text.
 */
namespace CommonTools
{
    using System;
    using System.Text.RegularExpressions;

    public class FilterWord
    {
        private string filterWord;
        private string filterRegex;

        public FilterWord(string filterWord)
        {
            this.filterWord = filterWord;
            // The comma-separated word list becomes a regex alternation: "嗯，啊" turns into "嗯,啊"
            // and then "嗯|啊". Words are inserted as they are, so any regex characters inside them
            // keep their regex meaning.
            string commontone = getCommonTone().Replace(",", "|");
            string notone = "[\\,\\.\\!\\?\\，\\。\\！\\？]";
            // A run of words at the start takes any punctuation that follows it; at the end only
            // the words are removed. With "嗯|啊", the text "嗯啊，今天" becomes "今天".
            string headTone = string.Format(@"(^({0})+{1}*)|(({0})+$)", commontone, notone);
            this.filterRegex = headTone;
        }

        private string getCommonTone()
        {
            string tone = this.filterWord;
            tone = tone.Replace("，", ",");
            return tone;
        }

        /// <summary>
        /// 去掉口语词和语气词
        /// </summary>
        /// <param name="text"></param>
        public string removeTone(string text)
        {
            Regex myregex = new Regex(this.filterRegex);
            text = myregex.Replace(text, "");
            return text;
        }

        public  bool isSameWord(string lastword, string currentword)
        {
            int lastwordlen = lastword.Length;
            int currentlen = currentword.Length;
            if (lastwordlen >= currentlen)
            {
                // Returns true when currentword is a suffix of lastword. For example, "你好啊" with
                // "啊" matches, but "啊" with "你好啊" does not because the current word is longer. An
                // empty currentword always matches.
                string temp = lastword.Substring(lastwordlen-currentlen);
                if (temp ==currentword)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
