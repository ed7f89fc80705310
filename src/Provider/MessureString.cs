/*
 * Measures how a string lays out inside a given area with a given font. It returns the size and
 * reports how many characters and lines fit.
 */
using System.Drawing;

namespace CommonTools.Provider
{
    public class MessureString
    {
        public SizeF getStringSize(string input, Graphics g, Size size, Font font, out int charactersFitted, out int linesFilled)
        {
            // GenericTypographic is a shared instance, so the flag is set on a copy of it.
            StringFormat stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

            // A null or empty input is measured as the single character "我", so the caller still
            // gets the height of one line instead of zero.
            SizeF sizetmp = g.MeasureString(string.IsNullOrEmpty(input) ? "我" : input, font, size, stringFormat,
                out charactersFitted, out linesFilled);

            return sizetmp;
        }

        /// <summary>
        /// A single shared instance is created when the type is first used and is reached through
        /// Instance.
        /// </summary>
        private static MessureString instance = new MessureString();
        public static MessureString Instance { get { return instance; } }

    }
}
