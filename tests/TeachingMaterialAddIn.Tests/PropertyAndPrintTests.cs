/*
 * Covers two screens reached from the menu. The property type screen lists type names in its grid,
 * and its make-grid button rebuilds GridTbl with one K column per type and one row per question.
 * The print maintenance screen shows a list of prints that depends on which subjects are
 * registered. Column reads one named column of a form's dataGridView1 for every row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalriTix;
using CalriTix.MyClass;
using CalriTix.UserForms;
using Xunit;

namespace TeachingMaterialAddIn.Tests
{
    public class PropertyAndPrintTests : AddInTest
    {
        private static object[] Column(Form form, string column)
        {
            DataGridView grid = (DataGridView)Field(form, "dataGridView1");
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value).ToArray();
        }

        [Fact]
        public void PropertyScreenListsTheTypesInSeqOrderAndRebuildsTheGridFromThem()
        {
            // Type 1023 is added at seq 23, so the rebuilt grid must grow a K1023 column. Question
            // 1700002 has only a 1009 value, so its other K columns come out NULL.
            Exec(Repo("Math"), "INSERT INTO property_types (id, name, seq) VALUES (1023, '追加項目', 23);" +
                "INSERT INTO questions (id, title, created) VALUES (1700001, 'a_001', '2026-12-01 10:00:00'), (1700002, 'a_002', NULL);" +
                "INSERT INTO property_values (question_id, type_id, value) VALUES (1700001, 1005, 'TXS1M'), (1700001, 1023, 'x'), (1700002, 1009, '002')");
            object[] names = null;
            List<string> messages = null;
            using (Form_KanriMenu menu = new Form_KanriMenu())
            using (Timer timer = new Timer { Interval = 50 })
            {
                menu.Show();
                // The screen is read, driven and closed from a 50 ms timer tick because the click
                // on buttonPropaty is still running while the screen is open. The null check on
                // names makes this happen once even if more ticks fire.
                timer.Tick += (sender, e) =>
                {
                    Form_PropatyMnt screen = Application.OpenForms.OfType<Form_PropatyMnt>().FirstOrDefault(f => f.Visible);
                    if (screen != null && names == null)
                    {
                        names = Column(screen, "name");
                        messages = Dialogs(() => Click(screen, "buttonMakeGrid"));
                        screen.Close();
                    }
                };
                timer.Start();
                Click(menu, "buttonPropaty");
            }
            // Names come in seq order, not id order.
            Assert.Equal(new object[] { "収録冊子（名称）", "教科・科目", "学校種", "収録冊子（分類）", "学年・教科" }, names.Take(5));
            // The grid below gets 23 K columns while only 22 names are listed, because the
            // 収録冊子（年度） type is left out of the list.
            Assert.Equal(22, names.Length);
            Assert.DoesNotContain("収録冊子（年度）", names);
            Assert.Equal(new[] { "完了" }, messages);

            // The first seven GridTbl columns are fixed, and after them come K1001 to K1023 in id
            // order.
            Assert.Equal(Enumerable.Range(1001, 23).Select(id => "K" + id),
                Query(Repo("Math"), "PRAGMA table_info(GridTbl)").Select(r => (string)r[1]).Skip(7));
            Assert.Equal(new[] { "1700001|a_001|TXS1M|x|", "1700002|a_002|||002" },
                Query(Repo("Math"), "SELECT id || '|' || title || '|' || ifnull(K1005, '') || '|' || ifnull(K1023, '') || '|' || ifnull(K1009, '') FROM GridTbl ORDER BY id")
                    .Select(r => (string)r[0]));
        }

        [Fact]
        public void PrintMaintenanceListsTheShippedPrintsOutsideTheExcludedCategories()
        {
            using (Form_KanriMenu menu = new Form_KanriMenu())
            {
                menu.Show();
                Click(menu, "button6");
                // Before any subject is registered, both shipped prints appear.
                Assert.Equal(new object[] { "単元プリント", "確認テスト" }, Column(Globals.ThisAddIn.formPrintMnt, "title"));

                // Registering 理科 for the Science repository changes what is excluded, and the
                // second click reloads the list.
                ClsDB.KyokaSave("理科", "Science");
                Click(menu, "button6");
                Assert.Equal(new object[] { "確認テスト" }, Column(Globals.ThisAddIn.formPrintMnt, "title"));
            }
        }
    }
}
