/*
 * Checks the management menu form: how startup opens it and scales its fonts by comparing W_size
 * with the primary screen width, and how its three-digit title button rewrites question and grid
 * titles for the subject typed into the form. Each test shows the form non-modally and reads its
 * controls by name through Field.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalriTix;
using CalriTix.UserForms;
using Xunit;

namespace TeachingMaterialAddIn.Tests
{
    public class MenuTests : AddInTest
    {
        [Fact]
        public void StartupOpensTheMenuWithFontsScaledOnlyFromTheScreenWidth()
        {
            int width = Screen.PrimaryScreen.Bounds.Width;
            // A W_size equal to the screen width is the case that scales fonts by 1.25.
            Globals.ThisAddIn.W_size = width;
            // Startup is called directly with a null sender, and it must leave exactly one menu
            // open for Single to pass.
            Globals.ThisAddIn.ThisAddIn_Startup(null, EventArgs.Empty);
            Form_KanriMenu menu = Application.OpenForms.OfType<Form_KanriMenu>().Single();
            Assert.Equal("管理メニュー", menu.Text);
            Assert.Equal(9F * 1.25F, ((Button)Field(menu, "button_CSV")).Font.Size, 3);
            // The text box takes the form's font; it is scaled once, not twice.
            Assert.Equal(8.25F * 1.25F, ((TextBox)Field(menu, "textBoxKyokaID")).Font.Size, 3);

            // One pixel over the screen width leaves the button at its designed 9 points.
            Globals.ThisAddIn.W_size = width + 1;
            using (Form_KanriMenu narrow = new Form_KanriMenu())
            {
                narrow.Show();
                Assert.Equal(9F, ((Button)Field(narrow, "button_CSV")).Font.Size, 3);
            }
        }

        [Fact]
        public void TitlesGetThreeDigitNumbersForTheTypedSubject()
        {
            // The number after the last underscore is the part that gets padded. abc_1234 already
            // has more than three digits and is left alone.
            Exec(Repo("Math"), "INSERT INTO questions (id, title) VALUES (1700001, 'abc_7'), (1700002, 'abc_1234'), (1700003, 'x_y_12');" +
                "INSERT INTO GridTbl (id, title) VALUES (1700001, 'abc_7'), (1700002, 'abc_1234')");
            using (Form_KanriMenu menu = new Form_KanriMenu())
            {
                menu.Show();
                // With the subject box empty, the button only prompts and changes no title.
                Assert.Equal(new[] { "教科IDを入力してください！" }, Dialogs(() => Click(menu, "buttonMondaiNo3keta")));
                Assert.Equal("abc_7", Scalar(Repo("Math"), "SELECT title FROM questions WHERE id = 1700001"));

                ((TextBox)Field(menu, "textBoxKyokaID")).Text = "Math";
                // Dialogs returns the texts of the message boxes shown during the action.
                Assert.Equal(new[] { "処理完了！" }, Dialogs(() => Click(menu, "buttonMondaiNo3keta")));
            }
            Assert.Equal(new object[] { "abc_007", "abc_1234", "x_y_012" },
                Query(Repo("Math"), "SELECT title FROM questions ORDER BY id").Select(r => r[0]));
            // GridTbl titles get the same padding as the questions table.
            Assert.Equal(new object[] { "abc_007", "abc_1234" },
                Query(Repo("Math"), "SELECT title FROM GridTbl ORDER BY id").Select(r => r[0]));
        }
    }
}
