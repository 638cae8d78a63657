/*
 * Runs the menu's Word jobs through their click handlers against the add-in's Word application.
 * The jobs cover importing a .docx into per-section XML, pouring XML questions into the active
 * document with numbering, building a new document from a fixed folder, making folders from
 * category XML, and registering prints from CSV. WordXml writes a one-paragraph WordprocessingML
 * file into Work. Run joins a handler's messages with slashes, so an empty result means the job
 * showed nothing.
 */
using System.IO;
using System.Linq;
using CalriTix;
using CalriTix.UserForms;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace TeachingMaterialAddIn.Tests
{
    // The menu's hidden jobs, run through their handlers.
    public class WordJobTests : AddInTest
    {
        private static Application Word { get { return Globals.ThisAddIn.Application; } }

        private static string WordXml(string name, string text)
        {
            string path = Path.Combine(Work, name);
            // The text is placed into the markup as is, so it must not contain XML special
            // characters.
            File.WriteAllText(path, "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" +
                "<w:p><w:r><w:t>" + text + "</w:t></w:r></w:p></w:body></w:document>");
            return path;
        }

        private static string Run(string handler, params string[] files)
        {
            return string.Join("/", Menu(handler, files));
        }

        [Fact]
        public void WordImportWritesEverySectionNextToTheFile()
        {
            string docx = Docx("w1.docx", new[] { "問題の本文です。" }, new[] { "別解と解答です。" });
            // An empty result means the import showed no message.
            Assert.Equal("", Run("button1_Click", docx));
            // Outputs go next to the source file, named from its base name plus a section suffix
            // such as -Mon or -AnR.
            Assert.Contains("問題の本文です。", File.ReadAllText(Path.Combine(Work, "w1-Mon.xml")));
            Assert.Contains("別解と解答です。", File.ReadAllText(Path.Combine(Work, "w1-AnR.xml")));
            // The job leaves the document named 文書1 active.
            Assert.Equal("文書1", Word.ActiveDocument.FullName);
        }

        [Fact]
        public void PouringNumbersEachInsertedQuestion()
        {
            Document doc = Word.ActiveDocument;
            // Both files go in one argument separated by |, and each $$ mark becomes the next
            // full-width number, 問１ then 問２.
            Assert.Equal("", Run("button2_Click", WordXml("a.xml", "問$$ 計算せよ。") + "|" + WordXml("b.xml", "問$$ 証明せよ。")));
            // Each inserted question is followed by empty paragraphs, which appear as the extra \r
            // characters.
            Assert.Equal("問１ 計算せよ。\r\r\r\r問２ 証明せよ。\r\r", doc.Sections[1].Range.Text);
            // The inserted text carries ＭＳ ゴシック as its East Asian font.
            Assert.Contains("w:eastAsia=\"ＭＳ ゴシック\"", doc.Sections[1].Range.WordOpenXML);
        }

        [Fact]
        public void TestTwoPutsAFieldInPlaceOfTheMarkInANewDocument()
        {
            // button3_Click takes no file and reads 10034-Que.xml from this fixed folder, so the
            // test must create the folder first.
            string folder = "C:/Documents and Settings/All Users/Application Data/sysavelHS/MATH_問題/0000";
            Directory.CreateDirectory(folder);
            // The $# mark is the spot the job replaces.
            File.Copy(WordXml("q.xml", "x$#y"), folder + "/10034-Que.xml");
            Assert.Equal("", Run("button3_Click"));
            Document outDoc = Word.ActiveDocument;
            Assert.Equal(2, outDoc.Sections.Count);
            // The mark is removed from the text, leaving xy, and an eq \x(２) field takes its
            // place.
            Assert.Equal("xy\r\r", outDoc.Sections[1].Range.Text);
            Assert.Contains("w:instr=\"eq \\x(２)\"", outDoc.Sections[1].Range.WordOpenXML);
            // The job also sets the header distance to 8 through WordBasic.
            Assert.Equal(8, Word.WordBasic.PageSetupMargins.HeaderDistance);
        }

        [Fact]
        public void FoldersFollowTheXmlTree()
        {
            string xml = Path.Combine(Root, "Math", "question_category.xml");
            string second = Path.Combine(Work, "second");
            using (Form_KanriMenu menu = new Form_KanriMenu())
            {
                menu.Show();
                // The second run, in the same menu, takes its own file's tree.
                Assert.Empty(Dialogs(() =>
                {
                    Click(menu, "button_MakeFolderFromXML_Click");
                    Click(menu, "button_MakeFolderFromXML_Click");
                }, xml, Work, Path.Combine(Root, "Math", "print_category.xml"), second));
            }
            // Three-level category paths become three nested folders under 問題分類.
            Assert.True(Directory.Exists(Path.Combine(Work, "問題分類", "中1", "正の数・負の数", "加法と減法")));
            Assert.True(Directory.Exists(Path.Combine(Work, "問題分類", "高1", "2次関数")));
            // The print tree makes a single top folder, プリント分類, in the second target.
            Assert.Equal(new[] { "プリント分類" }, Directory.GetDirectories(second).Select(Path.GetFileName));
        }

        [Fact]
        public void PrintCsvRegistersThePrintBeforeThePreviewFails()
        {
            Docx("練習プリント.docx", new[] { "練習プリント" });
            // The X row carries a subject other than M, and only the M row is checked below, at id
            // 100004.
            string csv = Csv("prints.csv", "教科,タイトル", "M,練習プリント,単元＞中1,標準,氏名欄", "X,対象外,基本,標準,氏名欄");
            // The message is the preview failure, which comes after the database row is written.
            Assert.Contains("ReachFramework", Run("buttonPrintAdd_Click", csv));
            // For this row template_id and name_id both come out as 1001, and its category path
            // gives 21.
            Assert.Equal(new object[] { "練習プリント", "21", 1001, 1001, "収録データ", "練習プリント.docx" },
                Query(Repo("Math"), "SELECT title, category_code, template_id, name_id, my_flg, filename FROM prints WHERE id = 100004").Single());
            // Print id 100004 falls in folder 0000, which matches GetSaveFolder("100004").
            Assert.True(Directory.Exists(Root + "/Math_プリント/0000"));
        }

        [Fact]
        public void ElementarySchoolPrintCsvRegistersThePrintWithNoNameColumn()
        {
            Docx("計算プリント.docx", new[] { "計算プリント" });
            // SM1 rows are stored in the Science repository, and the title is the file name with
            // its extension.
            string csv = Csv("elementary.csv", "教科,ファイル", "SM1,計算プリント.docx,基本,標準,氏名欄");
            Assert.Contains("ReachFramework", Run("button_Shougakou_Click", csv));
            // With this handler name_id is 1000, unlike the 1001 from the other print import.
            Assert.Equal(new object[] { "計算プリント.docx", "1", 1001, 1000 },
                Query(Repo("Science"), "SELECT title, category_code, template_id, name_id FROM prints WHERE id = 100004").Single());
        }
    }
}
