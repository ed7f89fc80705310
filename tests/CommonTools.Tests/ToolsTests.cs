/*
 * Each xUnit fact here checks one helper class on fixed inputs: tone-word trimming and suffix
 * matching, the cached hot-word table, charset detection, JSON and MD5 helpers, string measuring,
 * zipping a byte buffer, and licence JSON and RSA helpers. The tests share no state. The charset
 * test writes its files into a fresh folder from TestConfig.NewFolder.
 */
using System.Drawing;
using System.IO;
using System.Text;
using CommonTools.Provider;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace CommonTools.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void RemoveToneDropsToneWordsAtTheEndsOnly()
        {
            // The list mixes a full-width and an ASCII comma, so the filter must split on both.
            FilterWord filter = new FilterWord("嗯，啊,哦");

            // Tone words and punctuation are stripped from both ends, while the tone word inside
            // the sentence is kept.
            Assert.Equal("今天嗯开庭", filter.removeTone("嗯啊，。今天嗯开庭哦哦"));
            // Text with no tone word at either end comes back unchanged.
            Assert.Equal("今天开庭", filter.removeTone("今天开庭"));
        }

        [Fact]
        public void IsSameWordIsTrueForASuffixOnly()
        {
            FilterWord filter = new FilterWord("嗯");

            // True only when the second word ends the first.
            Assert.True(filter.isSameWord("今天开庭", "开庭"));
            Assert.False(filter.isSameWord("开庭", "今天开庭"));
            // A shared prefix is not enough.
            Assert.False(filter.isSameWord("今天开庭", "今天"));
        }

        [Fact]
        public void HotWordTableJoinsTheFourTablesInOrderOnce()
        {
            var table = CourHotword.CourHotword.GetHotWordTable();

            // The count and the fixed indexes pin where each source table's entries land in the
            // joined list.
            Assert.Equal(89, table.Count);
            Assert.Equal("6611人体", table[0]);
            Assert.Equal("2988中级人民法院", table[15]);
            Assert.Equal("罪犯", table[29]);
            Assert.Equal("锡林郭勒盟", table[79]);
            // The same list instance comes back on a second call, so the table is built once and
            // reused.
            Assert.Same(table, CourHotword.CourHotword.GetHotWordTable());
        }

        [Fact]
        public void CurrentCharsetTellsUtf8FromGb2312()
        {
            // The same sentence is written in both encodings, so only the bytes differ between the
            // two files.
            string text = "人民法院今天公开开庭审理这起合同纠纷案件，原告和被告双方都到庭参加了诉讼。";
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            string folder = TestConfig.NewFolder();
            string utf8File = Path.Combine(folder, "utf8.txt");
            string gbFile = Path.Combine(folder, "gb.txt");
            File.WriteAllBytes(utf8File, Encoding.UTF8.GetBytes(text));
            File.WriteAllBytes(gbFile, gb2312.GetBytes(text));

            // Encodings are compared by WebName, not by instance.
            Assert.Equal(Encoding.UTF8.WebName, CharsetGet.currentCharset(utf8File).WebName);
            // The GB2312 file is checked by decoding it with the detected charset, so any charset
            // that round-trips the text passes.
            Assert.Equal(text, CharsetGet.currentCharset(gbFile).GetString(File.ReadAllBytes(gbFile)));
        }

        [Fact]
        public void JsonAndMdFiveHelpers()
        {
            Assert.Equal("{\"jqm\":\"a\",\"n\":1}", new JsonProvider().CreateJson(new { jqm = "a", n = 1 }));
            // The MD5 of "abc" is written as lowercase hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", new EncrptionAlgorithm().MdFiveEncrypt("abc"));
            // The licence code hashes the digest a second time.
            Assert.Equal("af5da9f45af7a300e3aded972f8ff687", LicenseControl.MdFiveEncrypt("abc"));
        }

        [Fact]
        public void LongerTextMeasuresWiderAndEmptyTextOneLine()
        {
            using (Bitmap bitmap = new Bitmap(400, 400))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 12))
            {
                // The out values are overwritten by each call, so only the empty string's line
                // count is asserted.
                int fitted, lines;
                // The area is wide enough for both strings to fit on one line.
                Size area = new Size(1000, 400);
                SizeF shortSize = MessureString.Instance.getStringSize("开庭", graphics, area, font, out fitted, out lines);
                SizeF longSize = MessureString.Instance.getStringSize("今天公开开庭", graphics, area, font, out fitted, out lines);
                SizeF emptySize = MessureString.Instance.getStringSize("", graphics, area, font, out fitted, out lines);

                Assert.True(longSize.Width > shortSize.Width);
                Assert.Equal(1, lines);
                Assert.True(emptySize.Height > 0);
            }
        }

        [Fact]
        public void StreamDataSourceAddsABufferToAZip()
        {
            byte[] data = Encoding.UTF8.GetBytes("录音流水");
            MemoryStream archive = new MemoryStream();
            using (ZipFile zip = ZipFile.Create(archive))
            {
                // Without this, disposing the zip would close the MemoryStream before it is read
                // back.
                zip.IsStreamOwner = false;
                zip.BeginUpdate();
                zip.Add(new StreamDataSource(data), "memo.txt");
                zip.CommitUpdate();
            }

            // The stream is rewound so the second ZipFile reads the archive from its start.
            archive.Position = 0;
            using (ZipFile zip = new ZipFile(archive))
            using (StreamReader reader = new StreamReader(zip.GetInputStream(zip.GetEntry("memo.txt")), Encoding.UTF8))
            {
                Assert.Equal("录音流水", reader.ReadToEnd());
            }
        }

        [Fact]
        public void ManageReturnJsonReadsAFieldElseEmpty()
        {
            Assert.Equal("success", LicenseControl.ManageReturnJson("{\"code\":\"success\",\"msg\":\"\"}", LicenseControl.jsonCode));
            // A missing field yields an empty string.
            Assert.Equal("", LicenseControl.ManageReturnJson("{\"msg\":\"\"}", LicenseControl.jsonCode));
            // Malformed JSON also yields an empty string instead of throwing.
            Assert.Equal("", LicenseControl.ManageReturnJson("{code", LicenseControl.jsonCode));
        }

        [Fact]
        public void RsaDecryptWithTheHeldKeyGivesNothing()
        {
            // The key the library holds is no key, so every licence text decrypts to "".
            Assert.Equal("", LicenseControl.RSADecrypt("AAECAwQFBgcICQ=="));
        }
    }
}
