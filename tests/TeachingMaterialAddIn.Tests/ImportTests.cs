/*
 * Tests question import end to end and in parts: a CSV run through the menu's button_CSV handler,
 * then ClsDB's row savers called directly with comma-split rows, then the save-folder rules that
 * decide where section XML goes. MathRow is the shared 24-column Math row, and the tests make
 * variants of it with string replacement. Replace returns the string unchanged when its text is
 * absent, so each replaced piece must occur in MathRow or the variant quietly equals the original.
 * Property reads one stored value back from the Math repository by question id and property type.
 */
using System.IO;
using System.Linq;
using CalriTix.MyClass;
using Xunit;

namespace TeachingMaterialAddIn.Tests
{
    public class ImportTests : AddInTest
    {
        /// <summary>
        /// Fields by zero-based index: 3 to 5 (TX, S1, M) join into the series key TXS1M, 7 to 9
        /// (StA, StA3, 7) feed the question-type properties, 12 is the Word file, 13 is the title
        /// whose trailing number gets padded, and 14 is the category path with full-width ＞
        /// separators.
        /// </summary>
        private const string MathRow = "M,JH,2013,TX,S1,M,12,StA,StA3,7,中1,C1,q1.docx,数と式_7,中1＞正の数・負の数,基本,備考あり,D2,,,著者A,注記,入力者B,図版C";

        /// <summary>
        /// The id is spliced into the query text as given, so it must be a plain numeric string.
        /// </summary>
        private static string Property(string id, int type)
        {
            return (string)Scalar(Repo("Math"), "SELECT value FROM property_values WHERE question_id = " + id + " AND type_id = " + type);
        }

        [Fact]
        public void QuestionCsvRegistersTheQuestionItsSectionsPropertiesAndGridRow()
        {
            Docx("q1.docx", new[] { "問題 次の計算をせよ。" }, new[] { "解答 答えは 4 です。" });
            string csv = Csv("questions.csv", "教科,学校種,年度", MathRow);
            // The returned list holds the run's messages in the order they were shown.
            var messages = Menu("button_CSV", csv);
            // The WPF preview cannot load under Mono: each section reports it, and the import stops
            // after the row.
            Assert.All(messages.Take(2), m => Assert.Contains("ReachFramework", m));
            // The preview fails, but the count message still reports one registered row, and the
            // database rows and XML files checked below are all written.
            Assert.Equal(new[] { "q1.docx　でエラーが発生しました！", "1 件 登録完了しました！" }, messages.Skip(2));
            // The title's number 7 comes back padded to 007, and the two-level path 中1＞正の数・負の数
            // becomes category 0101.
            Assert.Equal(new object[] { "数と式_007", "0101", "収録データ", "q1.docx" },
                Query(Repo("Math"), "SELECT title, category_code, my_flg, filename FROM questions WHERE id = 1700001").Single());
            // Id 1700001 maps to 2017\00000, as SaveFoldersComeFromTheId shows, and here it is
            // joined with forward slashes under Root.
            string folder = Root + "/Math_問題/2017/00000/";
            Assert.Contains("次の計算をせよ。", File.ReadAllText(folder + "1700001-Que.xml"));
            Assert.Contains("答えは 4 です。", File.ReadAllText(folder + "1700001-Ans.xml"));
            // Property 1005 is columns 3, 4 and 5 joined, and 1012 is the last level of the
            // category path.
            Assert.Equal("TXS1M", Property("1700001", 1005));
            Assert.Equal("正の数・負の数", Property("1700001", 1012));
            // Importing the row marks its series key as installed.
            Assert.Equal(1, System.Convert.ToInt32(Scalar(Repo("Math"), "SELECT instal FROM series WHERE keyid = 'TXS1M'")));
            // The grid row repeats the padded title and copies properties 1005 and 1009 into
            // columns named K plus the type id.
            Assert.Equal(new object[] { "数と式_007", "TXS1M", "007" },
                Query(Repo("Math"), "SELECT title, K1005, K1009 FROM GridTbl WHERE id = 1700001").Single());
        }

        /// <summary>
        /// This is a plain comma split with no quoting, so a field holding a comma would shift
        /// every later column, and MathRow's empty fields stay as empty strings.
        /// </summary>
        private static string[] Row(string line)
        {
            return line.Split(',');
        }

        [Fact]
        public void CategoryPathsBecomeTheirTagsAndAnUnknownPathGetsNone()
        {
            // ASCII '>' separators work too, and three levels give six digits, 010101.
            string threeLevels = MathRow.Replace("中1＞正の数・負の数", "中1>正の数・負の数>加法と減法");
            ClsDB.ExcelQuestionSave("Math", "1700001", Row(threeLevels));
            // The 021_ prefix on the first level still resolves to 0201.
            ClsDB.ExcelQuestionSave("Math", "1700002", Row(MathRow.Replace("中1＞正の数・負の数", "021_中2＞式の計算")));
            // A path with no known category is stored with an empty code rather than being
            // rejected.
            ClsDB.ExcelQuestionSave("Math", "1700003", Row(MathRow.Replace("中1＞正の数・負の数", "中3＞平方根")));
            // Saving id 1700001 a second time replaces its row, so the table ends with three rows
            // and the first one shows the newer title.
            ClsDB.ExcelQuestionSave("Math", "1700001", Row(threeLevels.Replace("数と式_7", "数と式_8")));
            // ExcelQuestionSave stores the title as given, so 数と式_7 stays unpadded here, unlike
            // after the CSV import.
            Assert.Equal(new[] { "数と式_8|010101", "数と式_7|0201", "数と式_7|" },
                Query(Repo("Math"), "SELECT title || '|' || category_code FROM questions ORDER BY id").Select(r => (string)r[0]));
        }

        [Fact]
        public void QuestionTypesFillTheirPlaceholdersAndNumbersGetThreeDigits()
        {
            // Baseline: StA with StA3 gives the label with 3 in full-width brackets, and 7 pads to
            // 007.
            ClsDB.ExcelPropertySave("Math", "1700001", Row(MathRow));
            // The type columns become Sy with an empty number, the school becomes H, and the
            // series columns become EX, A1, M1. An empty number becomes 999.
            ClsDB.ExcelPropertySave("Math", "1700002", Row(MathRow.Replace("StA,StA3,7", "Sy,Sy12-3,").Replace(",JH,", ",H,").Replace(",TX,S1,M,", ",EX,A1,M1,")));
            // A four-digit number also becomes 999 rather than being kept.
            ClsDB.ExcelPropertySave("Math", "1700003", Row(MathRow.Replace("StA,StA3,7", "Sm,Sm4,1234")));
            // A non-numeric number such as x becomes 999 as well.
            ClsDB.ExcelPropertySave("Math", "1700004", Row(MathRow.Replace("StA,StA3,7", "Bu,Bu5,x")));
            Assert.Equal(new[] { "スタンダードA（3）", "007" }, new[] { Property("1700001", 1008), Property("1700001", 1009) });
            Assert.Equal(new[] { "システム（12-3）", "999", "CPA1", "数学Ⅰ" },
                new[] { Property("1700002", 1008), Property("1700002", 1009), Property("1700002", 1005), Property("1700002", 1006) });
            Assert.Equal(new[] { "まとめ（4）", "999" }, new[] { Property("1700003", 1008), Property("1700003", 1009) });
            Assert.Equal(new[] { "分野別（5）", "999" }, new[] { Property("1700004", 1008), Property("1700004", 1009) });

            // Other subjects have no column 5, and their series is column 4 from its sixth character.
            ClsDB.ExcelPropertySave("Science", "1700001", Row("S,H,2013,EX,2013_Se4,3,StB,StB2,5,高1,C2,s1.docx,理科_5,高1＞数と式,,,D1,,,,,,,"));
            // 2013_Se4 gives Se4, and column 1 (H) is appended to make Se4H. The type and number
            // columns move one place left, to indexes 6 to 8.
            Assert.Equal(new object[] { "Se4H", "スタンダードB（2）", "005", "他社", "理科" }, new[] { 1005, 1008, 1009, 1011, 1001 }
                .Select(t => Scalar(Repo("Science"), "SELECT value FROM property_values WHERE question_id = 1700001 AND type_id = " + t)));
            Assert.Equal(1, System.Convert.ToInt32(Scalar(Repo("Science"), "SELECT instal FROM series WHERE keyid = 'Se4H'")));
        }

        [Fact]
        public void SaveFoldersComeFromTheId()
        {
            // For seven-digit ids the first two digits give the year folder (17 gives 2017), and
            // the remaining five give a thousands folder, so 12345 gives 12000. The separator is a
            // backslash.
            Assert.Equal("2017\\00000", ClsDB.GetSaveFolder_New("1700001"));
            Assert.Equal("2018\\12000", ClsDB.GetSaveFolder_New("1812345"));
            // Six-digit ids get no year folder. 05432 gives 5000, with no leading zero.
            Assert.Equal("12000", ClsDB.GetSaveFolder_New("112345"));
            Assert.Equal("5000", ClsDB.GetSaveFolder_New("105432"));
            // The older GetSaveFolder turns 231004 into 31000 and 100004 into 0000, which has four
            // zeros where 1700001 above gets five.
            Assert.Equal("0000", ClsDB.GetSaveFolder("100004"));
            Assert.Equal("31000", ClsDB.GetSaveFolder("231004"));
        }
    }
}
