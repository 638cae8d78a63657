/*
 * Exercises the question maintenance screen: which series check boxes and booklet lists it builds
 * from the installed series, which layout it picks, and how checked grid rows enter its download
 * list. The constructor runs before each test, so every test starts with two questions and the
 * series TXA1 and CPA1 set. All and SeriesBoxes walk the whole control tree so that nested check
 * boxes are found.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalriTix.MyClass;
using CalriTix.UserForms;
using Xunit;

namespace TeachingMaterialAddIn.Tests
{
    public class QuestionMaintenanceTests : AddInTest
    {
        public QuestionMaintenanceTests()
        {
            Exec(Repo("Math"), "INSERT INTO questions (id, title, filename) VALUES (1700001, 'a_001', 'q1.docx'), (1700002, 'a_002', 'q2.docx')");
            foreach (string keyid in new[] { "TXA1", "CPA1" })
            {
                // Each key set here shows up as a series check box in the non-JH layout.
                ClsDB.SetSeriesBunrui("Math", keyid);
            }
        }

        private static IEnumerable<Control> All(Control parent)
        {
            // The walk is depth-first with each parent before its children, so check box order
            // follows the control tree.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static string[] SeriesBoxes(Form form)
        {
            return All(form).OfType<CheckBox>().Select(c => c.Name).ToArray();
        }

        [Fact]
        public void MenuOpensTheScreenWithTheInstalledSeriesBookletsAndQuestions()
        {
            // Adding TXS1M and CPS1D switches the screen to the JH layout, where the constructor's
            // TXA1 and CPA1 boxes no longer appear.
            ClsDB.SetSeriesBunrui("Math", "TXS1M");
            ClsDB.SetSeriesBunrui("Math", "CPS1D");
            using (Form_KanriMenu menu = new Form_KanriMenu())
            {
                menu.Show();
                // The screen stays open after the menu is disposed, so it is looked up afterwards
                // through OpenForms.
                Click(menu, "buttonQuestionMnt");
            }
            Form_QuestionMentenance screen = Application.OpenForms.OfType<Form_QuestionMentenance>().Single();
            // The system mathematics ("JH") layout
            Assert.Equal(new[] { "TXS1M", "CPS1D" }, SeriesBoxes(screen));
            Assert.Equal(new[] { "数学Ⅰ 教科書", "数学Ⅰ 問題集" }, ((CheckedListBox)Field(screen, "listSashiBox")).Items.Cast<string>());
            // SashiList holds codes in the same order as listSashiBox's items: A1T for the 教科書
            // entry and A1P for the 問題集 entry.
            Assert.Equal(new[] { "A1T", "A1P" }, (List<string>)Field(screen, "SashiList"));
            DataGridView grid = (DataGridView)Field(screen, "dataGridView1");
            // Grid column 1 holds the id and column 2 the file name, while column 0 is the check
            // column that the clear test reads.
            Assert.Equal(new[] { "1700001|q1.docx", "1700002|q2.docx" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value + "|" + r.Cells[2].Value));
        }

        [Fact]
        public void WithoutSystemMathematicsSeriesTheScreenUsesTheOtherLayout()
        {
            using (Form_QuestionMentenance screen = new Form_QuestionMentenance())
            {
                screen.Show();
                Assert.Equal(new[] { "TXA1", "CPA1" }, SeriesBoxes(screen));
                // In this layout flowText is shown and flowShidosho is hidden.
                Assert.True(((FlowLayoutPanel)Field(screen, "flowText")).Visible);
                Assert.False(((FlowLayoutPanel)Field(screen, "flowShidosho")).Visible);
            }
        }

        [Fact]
        public void CheckedRowsAreListedOnceAndTheListEmptiesOnlyOnYes()
        {
            using (Form_QuestionMentenance screen = new Form_QuestionMentenance())
            {
                screen.Show();
                Dictionary<string, string> list = (Dictionary<string, string>)Field(screen, "downLoadArry");
                // With no row checked, adding lists nothing.
                Click(screen, "buttonListAdd");
                Assert.Empty(list);

                Click(screen, "buttonAllSel");
                Click(screen, "buttonListAdd");
                // A second add of the same rows still leaves two entries, because the list is
                // keyed by question id.
                Click(screen, "buttonListAdd");
                Assert.Equal(new[] { "1700001=q1.docx", "1700002=q2.docx" }, list.Select(p => p.Key + "=" + p.Value));

                Click(screen, "buttonAllClear");
                // buttonAllClear unchecks the rows but leaves the list as it is, as the count of 2
                // below shows.
                Assert.Equal(false, ((DataGridView)Field(screen, "dataGridView1"))[0, 1].Value);
                // The last argument answers each dialog, and No keeps both entries.
                Assert.Equal(new[] { "選択リストを空にしますか？" }, Dialogs(() => Click(screen, "buttonListClear"), t => DialogResult.No));
                Assert.Equal(2, list.Count);
                Dialogs(() => Click(screen, "buttonListClear"), t => DialogResult.Yes);
                Assert.Empty(list);
            }
        }
    }
}
