/*
 * Tests the add-in's data layer against database files. It covers the DB clear and DB merge menu
 * commands, new-id allocation, path and settings storage, grid-table rebuilding, question and
 * print lookups and deletes, templates, and a missing configuration file. Each test seeds rows
 * with plain SQL through Exec, then calls ClsDB static methods or a menu button. It checks the
 * outcome by querying the files directly or by comparing the messages Menu and Dialogs return.
 * Tests that press a button pass a function answering each dialog, which decides whether the
 * command goes ahead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalriTix.MyClass;
using Xunit;

namespace TeachingMaterialAddIn.Tests
{
    public class DataLayerTests : AddInTest
    {
        // The fixed files of DB clear and DB merge, under the working folder.
        private const string Target = "D:/ContentData/TEST/Repository.sdf";
        private const string Source2013 = "D:/ContentData/TEST/2013/Repository.sdf";

        /// <summary>
        /// Builds a fresh repository at the given path from the Repository.sql script beside the
        /// test binaries, so merge and clear tests start from the shipped schema and seed rows.
        /// </summary>
        private static void NewRepository(string file)
        {
            WordHost.Program.CreateDatabase(file, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Repository.sql"));
        }

        /// <summary>
        /// Returns the first column of every row, sorted by that column, so the expected arrays can
        /// be listed in ascending order regardless of insert order. Table and column come only from
        /// literals in these tests.
        /// </summary>
        private static object[] Ids(string file, string table, string column = "id")
        {
            return Query(file, "SELECT " + column + " FROM " + table + " ORDER BY " + column).Select(r => r[0]).ToArray();
        }

        [Fact]
        public void DbClearEmptiesTheTestRepositoryAndFirstReportsAMissingFile()
        {
            // With no file at Target yet, the clear reports the missing file first and still shows
            // its completion message as the second entry.
            List<string> missing = Menu("button4");
            Assert.Equal("No database file at " + Target, missing[0]);
            Assert.Equal("削除完了しました！", missing[1]);

            // Seeds one row in four tables so the second clear has something to remove from each.
            NewRepository(Target);
            Exec(Target, "INSERT INTO questions (id) VALUES (1); INSERT INTO property_values (question_id, type_id) VALUES (1, 1005);" +
                "INSERT INTO GridTbl (id) VALUES (1); INSERT INTO print_list (print_id, question_id) VALUES (100001, 1)");
            Assert.Equal(new[] { "削除完了しました！" }, Menu("button4"));
            foreach (string table in new[] { "GridTbl", "property_values", "questions", "print_list", "prints" })
            {
                Assert.Equal(0L, Scalar(Target, "SELECT count(*) FROM " + table));
            }
            // Clearing leaves the property type rows alone: the 22 types created with the schema
            // survive.
            Assert.Equal(22L, Scalar(Target, "SELECT count(*) FROM property_types"));
        }

        [Fact]
        public void DbMergeAddsThe2013RangeOnYesAndNothingOnNo()
        {
            NewRepository(Target);
            NewRepository(Source2013);
            Exec(Target, "INSERT INTO questions (id, title) VALUES (1700001, 'own')");
            // Source ids straddle the merged range. 111000 sits just below it, 111001 and 130514
            // fall in it, and 130515 and the grid's 140000 sit above it, so only rows keyed 111001
            // and 130514 should arrive.
            Exec(Source2013, "INSERT INTO questions (id, title, created) VALUES (111000, 'before', NULL), (111001, 'first', '2013-04-01 09:30:00'), (130514, 'last', NULL), (130515, 'after', NULL);" +
                "INSERT INTO property_values (question_id, type_id, value) VALUES (111001, 1005, 'TXS1M'), (130515, 1005, 'CPA1');" +
                "INSERT INTO GridTbl (id, title, K1005) VALUES (111001, 'first', 'TXS1M'), (140000, 'later', NULL)");

            // Answering No to the confirmation ends the command after one message and leaves
            // Target holding only its own row.
            Assert.Equal(new[] { "DBマージを実行します。よろしいですか？" }, Menu("buttonDBmarge", t => DialogResult.No));
            Assert.Equal(new object[] { 1700001 }, Ids(Target, "questions"));

            Assert.Equal(new[] { "DBマージを実行します。よろしいですか？", "処理完了！" }, Menu("buttonDBmarge", t => DialogResult.Yes));
            // After Yes, the in-range questions join the existing 1700001, and the out-of-range
            // ones (111000, 130515) are absent.
            Assert.Equal(new object[] { 111001, 130514, 1700001 }, Ids(Target, "questions"));
            // The created timestamp is formatted back with strftime to show the merge keeps both
            // the title and the date-time value.
            Assert.Equal(new object[] { "first", "2013-04-01 09:30:00" },
                Query(Target, "SELECT title, strftime('%Y-%m-%d %H:%M:%S', created) FROM questions WHERE id = 111001").Single());
            // Property values follow the same id filter: 111001's value comes across, 130515's
            // does not.
            Assert.Equal(new object[] { "TXS1M" }, Ids(Target, "property_values", "value"));
            Assert.Equal(new object[] { 111001 }, Ids(Target, "GridTbl"));

            // Merged again, the rows clash with the first merge's: each table's failure is shown.
            List<string> again = Menu("buttonDBmarge", t => DialogResult.Yes);
            // Four messages come back: the confirmation, then failures naming questions.id and
            // property_values.question_id among the rest; only those two are checked.
            Assert.Equal(4, again.Count);
            Assert.Contains("questions.id", again[1]);
            Assert.Contains("property_values.question_id", again[2]);
        }

        [Fact]
        public void NewIdsFollowTheMaximumOrStartTheirRange()
        {
            // On an empty question table each allocator returns its starting value: 10001, 100001
            // for type 1, 200001 for type 2, and 1700001 or 200001 from GetMondaiID_New by type.
            Assert.Equal(new[] { "10001", "100001", "200001", "1700001", "200001" }, new[] { ClsDB.GetMondaiID("Math"),
                ClsDB.GetMondaiID2("Math", 1), ClsDB.GetMondaiID2("Math", 2), ClsDB.GetMondaiID_New("Math", 1), ClsDB.GetMondaiID_New("Math", 2) });
            // Inserting 150000, 250000 and 1700009 shows the rules. GetMondaiID takes the overall
            // maximum plus one (1700010), and GetMondaiID2 type 1 follows 150000 (150001). The ids
            // from GetMondaiID2 type 2 and GetMondaiID_New type 1 follow 1700009, and
            // GetMondaiID_New type 2 follows 250000. Deleting templates empties that table for the
            // last check below.
            Exec(Repo("Math"), "INSERT INTO questions (id) VALUES (150000), (250000), (1700009); DELETE FROM templates");
            Assert.Equal(new[] { "1700010", "150001", "1700010", "1700010", "250001" }, new[] { ClsDB.GetMondaiID("Math"),
                ClsDB.GetMondaiID2("Math", 1), ClsDB.GetMondaiID2("Math", 2), ClsDB.GetMondaiID_New("Math", 1), ClsDB.GetMondaiID_New("Math", 2) });
            // Shipped prints 100001 to 100003 and 200001, names 1000 and 1001, no templates.
            Assert.Equal(new[] { "200002", "100004", "200002", "1002", "1001" }, new[] { ClsDB.GetPrintID("Math"),
                ClsDB.GetPrintID2("Math", 1), ClsDB.GetPrintID2("Math", 2), ClsDB.GetNamesID("Math"), ClsDB.GetTemplatesID("Math") });
        }

        [Fact]
        public void PathsPutTheRootInPlaceOfItsMarkAndFallBackUnderTheRoot()
        {
            // Every expected path is built from this root, so the test holds on any machine's root
            // folder.
            string root = ClsDB.GetSysavelRoot();
            // The third argument adds a MyData subfolder below the subject's folder.
            Assert.Equal(root + "\\sysavelHS\\Math_問題", ClsDB.GetPathName("Math", "question", false));
            Assert.Equal(root + "\\sysavelHS\\Math_問題\\MyData", ClsDB.GetPathName("Math", "question", true));
            Assert.Equal(root + "\\sysavelHS\\Math_マイプリント\\MyData", ClsDB.GetPathName("Math", "my_print", true));
            // No repository path and no disc drive: the disc path has no drive letter.
            ClsDB.SetPathName("Math", "print", "");
            Assert.Equal(":\\sysavelHS\\Math_プリント", ClsDB.GetPathName("Math", "print", false));

            // Storing a path under the root saves it with the root replaced by the {root} mark, as
            // the next query shows. Reading it back expands the mark to the full root again.
            ClsDB.SetPathName("Math", "image", root + "\\images");
            Assert.Equal("{root}\\images", Scalar(Root + "/Configure.sdf", "SELECT image_path FROM repositories WHERE code = 'Math'"));
            Assert.Equal(root + "\\images", ClsDB.GetPathName("Math", "image", false));
            // The RootFolder setting reads as the root plus the sysavelHS folder.
            Assert.Equal(root + "\\sysavelHS", ClsDB.GetSettings("RootFolder"));
        }

        [Fact]
        public void SettingsAndTheCurrentSubject()
        {
            // The starting subject name and id pair is 数学 and Math.
            Assert.Equal(new[] { "数学", "Math" }, new[] { ClsDB.GetKyoka(), ClsDB.GetKyokaID() });
            // Only the final state is checked: after both saves the current subject is 理科 with id
            // Science.
            ClsDB.KyokaSave("", "Science");
            ClsDB.KyokaSave("理科", "Science");
            Assert.Equal(new[] { "理科", "Science" }, new[] { ClsDB.GetKyoka(), ClsDB.GetKyokaID() });

            // An unset setting reads as null rather than an empty string.
            Assert.Null(ClsDB.GetSettings("LastFolder"));
            ClsDB.SetSettings("LastFolder", "a");
            ClsDB.SetSettings("LastFolder", "b");
            Assert.Equal("b", ClsDB.GetSettings("LastFolder"));
            // Saving the same name twice keeps a single row holding the latest value.
            Assert.Equal(1L, Scalar(Root + "/Configure.sdf", "SELECT count(*) FROM settings WHERE name = 'LastFolder'"));
        }

        [Fact]
        public void GridRowsKeepTheQuestionsDatesAndAreRebuiltForAnUpdatedQuestion()
        {
            // One spreadsheet row, split on commas, feeds both the question save and the property
            // save for id 1700001.
            string[] row = "M,JH,2013,TX,S1,M,12,StA,StA3,7,中1,C1,q1.docx,t_001,中1,,,,,,,,,".Split(',');
            ClsDB.ExcelQuestionSave("Math", "1700001", row);
            ClsDB.ExcelPropertySave("Math", "1700001", row);
            DateTime created = (DateTime)ClsDB.GetDataSetQuestions("Math", "1700001").Rows[0]["created"];
            // Building the grid returns 0 here. The grid copy must show the question's own created
            // date and the 1005 property value.
            Assert.Equal(0, ClsDB.AddGridTbl("Math"));
            // The grid takes the dates as text in the current culture.
            DataRow grid = ClsDB.GetDataSetGrid("Math", "1700001").Rows[0];
            Assert.Equal(created.ToString(), grid["created"].ToString());
            Assert.Equal("TXS1M", grid["K1005"]);

            // Changes only the title field, t_001 to t_002, so the grid's title column shows
            // whether a row was rebuilt.
            string[] updated = row.Select(f => f == "t_001" ? "t_002" : f).ToArray();
            ClsDB.ExcelQuestionSave("Math", "1700001", updated);
            // A second question, 1700002 with title t_003, is saved before the update so its grid
            // row can be checked later.
            ClsDB.ExcelQuestionSave("Math", "1700002", row.Select(f => f == "t_001" ? "t_003" : f).ToArray());
            Assert.Equal(0, ClsDB.UppdateGridTbl("Math", "1700001"));
            // Both flagged questions were written once, so updating one again leaves the other's row alone.
            ClsDB.ExcelQuestionSave("Math", "1700001", updated);
            Assert.Equal(0, ClsDB.UppdateGridTbl("Math", "1700001"));
            // The grid holds the updated title for 1700001 and the t_003 row for 1700002, in title
            // order.
            Assert.Equal(new object[] { "t_002", "t_003" }, Ids(Repo("Math"), "GridTbl", "title"));
            // After the update the question's uppdate flag is null again.
            Assert.Null(Scalar(Repo("Math"), "SELECT uppdate FROM questions WHERE id = 1700001"));
            // Two updates for 1700001 still leave exactly one grid row for it.
            Assert.Equal(1, ClsDB.GetGridTblCount("Math", "1700001"));

            // KoshinbiUpdate stamps the grid's modified date, which cannot be earlier than the
            // question's creation.
            ClsDB.KoshinbiUpdate("Math", "1700001");
            Assert.True((DateTime)ClsDB.GetDataSetGrid("Math", "1700001").Rows[0]["modified"] >= created);
        }

        [Fact]
        public void LookupsCountsAndDeletesOfQuestionsAndPrints()
        {
            // Two questions are seeded: 1700001 marked as recorded data, and 200005 marked as my
            // data, with a grid row and a 1005 property each.
            Exec(Repo("Math"), "INSERT INTO questions (id, title, my_flg, filename) VALUES (1700001, 'q_001', '収録データ', 'q1.docx'), (200005, 'my_001', 'マイデータ', 'm1.docx');" +
                "INSERT INTO GridTbl (id, title, my_flg, K1022) VALUES (1700001, 'q_001', '収録データ', '図A'), (200005, 'my_001', 'マイデータ', NULL);" +
                "INSERT INTO property_values (question_id, type_id, value) VALUES (1700001, 1005, 'TXS1M'), (200005, 1005, 'CPA1')");
            // An unknown filename gives null, and lookups by title, filename and id return the
            // matching question or the shipped print 100003.
            Assert.Equal(new[] { "1700001", "1700001", "q1.docx", null, "100003", "確認テスト.docx", "確認テスト.docx", "5" }, new[] {
                ClsDB.GetQIDFromFilename("Math", "q1.docx"), ClsDB.GetQuestionIDFromTitle("Math", "q_001"), ClsDB.IsQuestionTitleDuplicat("Math", "q_001"),
                ClsDB.GetQIDFromFilename("Math", "none.docx"), ClsDB.GetPIDFromFilename("Math", "確認テスト.docx"), ClsDB.IsPrintTitleDuplicat("Math", "確認テスト"),
                ClsDB.GetPrintTitleFromID("Math", "100003"), ClsDB.GetPrintCategoryCodeFromID("Math", "100003") });
            Assert.Equal(new[] { false, true, false, true }, new[] {
                ClsDB.IsMyMondai("Math", "1700001"), ClsDB.IsMyMondai("Math", "200005"), ClsDB.IsMyPrint("Math", "100003"), ClsDB.IsMyPrint("Math", "200001") });
            // Ids with no row are reported as not mine rather than failing.
            Assert.Equal(new[] { false, false }, new[] { ClsDB.IsMyMondai("Math", "1799999"), ClsDB.IsMyPrint("Math", "199999") });

            // The last argument is the order within a print. Print 100003 gets 200005 first and
            // 1700001 second, which is the order GetPrintListData and the arranged grid return.
            Assert.Equal(0, ClsDB.WritePrintList("Math", "200001", "200005", 1));
            Assert.Equal(0, ClsDB.WritePrintList("Math", "100003", "200005", 1));
            Assert.Equal(0, ClsDB.WritePrintList("Math", "100003", "1700001", 2));
            Assert.Equal(new[] { "200005|my_001", "1700001|q_001" },
                ClsDB.GetPrintListData("Math", "100003").Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]));
            // The arranged grid joins grid columns to each list entry: my_001 has no K1022 value,
            // so it shows as empty.
            Assert.Equal(new[] { "my_001||200005", "q_001|図A|1700001" },
                ClsDB.GetPrintDataSetArengGrid("Math", "100003").Rows.Cast<DataRow>().Select(r => r["title"] + "|" + r["K1022"] + "|" + r["question_id"]));
            Assert.Equal(new[] { 2, 1, 1, 1, 1 }, new[] { ClsDB.GetPrintListCount("Math", "100003"), ClsDB.GetPrintListCount("Math", "100003", "200005"),
                ClsDB.GetQuestionsCount("Math", "200005"), ClsDB.GetPrintsCount("Math", "100003"), ClsDB.GetPropertyCount("Math", "200005", "1005") });
            Assert.True(ClsDB.IsQuestionUsedInPrints("Math", "200005"));

            // The "my data" reads take the ids above 200000 of the repository they are given.
            string mine = ClsDB.GetConnectStringKyoka("Math");
            // Counted against the ids above 200000: two questions (200005, 1700001), one print
            // (200001), two grid rows and two properties. Print list has one row: 200001's, out of
            // three.
            Assert.Equal(new[] { 2, 1, 2, 1, 2 }, new[] { ClsDB.GetMondaiMydata(mine), ClsDB.GetPrintsMydata(mine), ClsDB.GetGridTableMydata(mine),
                ClsDB.GetPrintListMydata(mine), ClsDB.GetPropertyMydata(mine) }.Select(t => t.Rows.Count));

            // Each delete returns 0; afterwards the counts fall to zero. 1700001 is no longer
            // used, since print 100003's list is gone.
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { ClsDB.DeletePrintList("Math", "100003"), ClsDB.DeletePrint("Math", "100003"),
                ClsDB.DeleteQuestionList("Math", "200005"), ClsDB.DeleteQuestion("Math", "200005") });
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { ClsDB.GetPrintListCount("Math", "100003"), ClsDB.GetPrintsCount("Math", "100003"),
                ClsDB.GetQuestionsCount("Math", "200005"), ClsDB.GetPropertyCount("Math", "200005", "1005") });
            Assert.False(ClsDB.IsQuestionUsedInPrints("Math", "1700001"));
        }

        [Fact]
        public void TemplatesNamesSubjectsAndSeriesSettings()
        {
            string root = ClsDB.GetSysavelRoot();
            // Seven textbooks come from the shipped data.
            Assert.Equal(7, ClsDB.GetDataSetTextBooks().Rows.Count);
            Assert.Equal(new object[] { "標準" }, ClsDB.GetDataSetTemplates("Math", 1).Rows.Cast<DataRow>().Select(r => r["title"]));
            Assert.Equal(new object[] { "指定なし", "氏名欄" }, ClsDB.GetDataSetTemplates("Math", 2).Rows.Cast<DataRow>().Select(r => r["title"]));
            // Template and name-column paths resolve under root\sysavelHS\Templates. Names id 1000
            // has no file path and yields null.
            Assert.Equal(new[] { root + "\\sysavelHS\\Templates\\標準.dotx", root + "\\sysavelHS\\Templates\\氏名欄.docx", root + "\\sysavelHS\\Templates\\氏名欄.docx", null },
                new[] { ClsDB.GetQTemplatePath("Math", "標準"), ClsDB.GetQNameColumnPath("Math", "氏名欄"), ClsDB.GetNamesPath("Math", "1001"), ClsDB.GetNamesPath("Math", "1000") });
            // Deleting names entry 1001 removes it, so looking its title up afterwards gives null
            // while the template 1001 is still found.
            ClsDB.DeletTemplates_Names("Math", "1001", "names");
            Assert.Null(ClsDB.GetPNamesID("Math", "氏名欄"));
            Assert.Equal("1001", ClsDB.GetPTemplateID("Math", "標準"));

            // An empty directory code is refused with -1, while D1 is stored and lets the tag
            // query find the print.
            Assert.Equal(-1, ClsDB.UpdatePrintDirectoryCode("Math", "", "100003"));
            Assert.Equal(0, ClsDB.UpdatePrintDirectoryCode("Math", "D1", "100003"));
            Assert.Equal(new object[] { "確認テスト" }, ClsDB.GetPrintDataSetTag("Math", "D1").Rows.Cast<DataRow>().Select(r => r["title"]));

            // The comma list is written verbatim into the input_option of property type 1005.
            ClsDB.UpdateSashibunrui("Math", "A1T,A1P");
            Assert.Equal("A1T,A1P", Scalar(Repo("Math"), "SELECT input_option FROM property_types WHERE id = 1005"));
            // After CPA1 is set as the series classification, the H series query returns it as its
            // only key.
            ClsDB.SetSeriesBunrui("Math", "CPA1");
            Assert.Equal(new object[] { "CPA1" }, ClsDB.GetDataSetSeriesPropaty("Math", "H").Rows.Cast<DataRow>().Select(r => r["keyid"]));
        }

        [Fact]
        public void AMissingDatabaseFileIsReportedAndGivesNoValue()
        {
            // Without Configure.sdf, reading the subject id shows exactly one missing-file message
            // and returns an empty string instead of throwing.
            File.Delete(Root + "/Configure.sdf");
            string id = null;
            Assert.Equal(new[] { "No database file at " + Root + "/Configure.sdf" },
                Dialogs(() => id = ClsDB.GetKyokaID()));
            Assert.Equal("", id);
        }
    }
}
