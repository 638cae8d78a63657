using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using CalriTix;
using CalriTix.MyClass;
using CalriTix.UserForms;
using Mono.Data.Sqlite;
using Xunit;

// The tests share the add-in's data folder and its Globals, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeachingMaterialAddIn.Tests
{
    /// <summary>
    /// Each test starts from the data the host lays out and Word as the host starts it; files the test makes
    /// go under "work" in the working folder.
    /// </summary>
    public abstract class AddInTest : IDisposable
    {
        protected static readonly string Root = ClsDB.GetSysavelRoot() + "/sysavelHS";
        protected static readonly string Work = Path.GetFullPath("work");

        // Answers a message box that no Dialogs call expects, so that the test fails instead of hanging.
        private static int dialogsRunning;
        /// <summary>
        /// A WinForms timer ticks only while this thread pumps messages, which it does while a
        /// modal dialog is open, so the guard acts exactly when the code under test is blocked on a
        /// dialog.
        /// </summary>
        private readonly Timer guard = new Timer { Interval = 200 };
        private readonly List<string> unexpected = new List<string>();

        protected AddInTest()
        {
            guard.Tick += (sender, e) =>
            {
                // The guard skips all boxes while any Dialogs call is running, leaving them to
                // that call's timer so their texts reach its result.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => dialogsRunning == 0 && f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    unexpected.Add((string)Field(form, "msgbox_text"));
                    // Setting DialogResult closes the modal box and hands OK back to the code that
                    // showed it.
                    form.DialogResult = DialogResult.OK;
                }
            };
            guard.Start();
            // Clearing these folders and Work gives every test the same starting files.
            foreach (string dir in new[] { Root, "D:", "C:", Work })
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            Directory.CreateDirectory(Work);
            // InstallData only creates missing files, so it lays down fresh copies here because
            // Root was just deleted.
            WordHost.Program.InstallData();
            // The add-in's startup is not run, so no admin menu opens; tests open one through
            // Menu.
            Globals.ThisAddIn = new ThisAddIn { Application = WordHost.Program.StartWord() };
        }

        public void Dispose()
        {
            guard.Dispose();
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
            // The assertion comes after the forms are disposed, so a test with a stray message box
            // still cleans up before it fails.
            Assert.Empty(unexpected);
        }

        protected static string Repo(string subject)
        {
            return Root + "/" + subject + "/Repository.sdf";
        }

        protected static List<object[]> Query(string file, string sql)
        {
            List<object[]> rows = new List<object[]>();
            // Opens the file with SQLite directly, not through the SqlCe wrapper, so tests see
            // exactly what the add-in stored.
            using (SqliteConnection cn = new SqliteConnection("Data Source=" + file + ";Journal Mode=Default"))
            {
                cn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, cn))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                        {
                            // DBNull becomes null so that assertions can compare against null.
                            row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        protected static object Scalar(string file, string sql)
        {
            // Returns the first column of the first row; gives null both when there are no rows
            // and when that cell is NULL.
            return Query(file, sql).Select(r => r[0]).FirstOrDefault();
        }

        protected static void Exec(string file, string sql)
        {
            // Runs statements through Query and discards any rows.
            Query(file, sql);
        }

        // A .docx whose body holds the sections' paragraphs; each section but the last ends with a
        // section break.
        protected static string Docx(string name, params string[][] sections)
        {
            XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            XElement body = new XElement(w + "body");
            for (int s = 0; s < sections.Length; s++)
            {
                for (int i = 0; i < sections[s].Length; i++)
                {
                    XElement p = new XElement(w + "p", new XElement(w + "r", new XElement(w + "t", sections[s][i])));
                    // With sections {"a","b"} and {"c"}, only "b" gets a section break; "c" is
                    // closed by the body's final sectPr.
                    if (s < sections.Length - 1 && i == sections[s].Length - 1)
                    {
                        p.AddFirst(new XElement(w + "pPr", new XElement(w + "sectPr")));
                    }
                    body.Add(p);
                }
            }
            body.Add(new XElement(w + "sectPr"));
            string path = Path.Combine(Work, name);
            using (ZipArchive zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            using (Stream stream = zip.CreateEntry("word/document.xml").Open())
            {
                new XDocument(new XElement(w + "document", new XAttribute(XNamespace.Xmlns + "w", w), body)).Save(stream);
            }
            return path;
        }

        protected static string Csv(string name, params string[] lines)
        {
            string path = Path.Combine(Work, name);
            // Lines are written in code page 932.
            File.WriteAllLines(path, lines, Encoding.GetEncoding(932));
            return path;
        }

        protected static object Field(object target, string name)
        {
            return FieldInfo(target, name).GetValue(target);
        }

        private static FieldInfo FieldInfo(object target, string name)
        {
            // Walks the base types because GetField does not return private fields that are
            // declared on a base class.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field;
                }
            }
            // Throws when no class in the chain declares the field.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        // Clicks a button of the form, shown first as a hidden one must be to take a click, or runs the
        // handler of an unwired one.
        protected static void Click(Form form, string button)
        {
            // A name ending in "_Click" is treated as a handler method and invoked with a null
            // sender.
            if (button.EndsWith("_Click"))
            {
                form.GetType().GetMethod(button, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { null, EventArgs.Empty });
            }
            else
            {
                Button control = (Button)Field(form, button);
                control.Visible = true;
                control.PerformClick();
            }
        }

        /// <summary>
        /// Runs the action while a WinForms timer on this thread answers the modal dialogs it opens:
        /// a file dialog takes the next of the files ("a|b" for several), a folder dialog the next
        /// folder, a message box the answer for its text (OK when none is given). Returns the texts of
        /// the message boxes in order.
        /// </summary>
        protected static List<string> Dialogs(Action action, Func<string, DialogResult> answer, params string[] files)
        {
            List<string> messages = new List<string>();
            Queue<string> queue = new Queue<string>(files);
            HashSet<Form> answered = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Forgetting forms that are now hidden lets a dialog form that is shown again
                    // be answered again.
                    answered.RemoveWhere(f => !f.Visible);
                    // The list is copied first because answering a dialog closes it, which changes
                    // OpenForms.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !answered.Contains(f)).ToList())
                    {
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            string text = (string)Field(form, "msgbox_text");
                            messages.Add(text);
                            answered.Add(form);
                            form.DialogResult = answer == null ? DialogResult.OK : answer(text);
                        }
                        else if (form.GetType().Name == "DialogForm")
                        {
                            // The DialogForm keeps the common dialog it shows in its "owner"
                            // field; the path and button are set on that dialog.
                            object dialog = Field(form, "owner");
                            answered.Add(form);
                            if (dialog is FolderBrowserDialog)
                            {
                                // Dequeue throws when fewer files or folders were passed than
                                // dialogs were opened.
                                FieldInfo(dialog, "selectedPath").SetValue(dialog, queue.Dequeue());
                                ((Button)Field(dialog, "okButton")).PerformClick();
                            }
                            else
                            {
                                // "a.docx|b.docx" becomes "a.docx" "b.docx", each quoted and
                                // separated by a space; a single name is entered bare.
                                string[] names = queue.Dequeue().Split('|');
                                ((ComboBox)Field(dialog, "fileNameComboBox")).Text =
                                    names.Length == 1 ? names[0] : string.Join(" ", names.Select(n => "\"" + n + "\""));
                                ((Button)Field(dialog, "openSaveButton")).PerformClick();
                            }
                        }
                    }
                };
                timer.Start();
                // While the count is above zero the guard leaves message boxes alone; the finally
                // block lowers it even when the action throws.
                dialogsRunning++;
                try
                {
                    // The action runs synchronously, and the timer gets its ticks from the message
                    // loops of the dialogs the action opens.
                    action();
                }
                finally
                {
                    dialogsRunning--;
                }
            }
            return messages;
        }

        protected static List<string> Dialogs(Action action, params string[] files)
        {
            return Dialogs(action, null, files);
        }

        // Clicks the button of a new admin menu, answering its dialogs as Dialogs does.
        protected static List<string> Menu(string button, Func<string, DialogResult> answer, params string[] files)
        {
            using (Form_KanriMenu menu = new Form_KanriMenu())
            {
                // The menu is shown so that its buttons can take clicks, and it is disposed when
                // the call returns.
                menu.Show();
                return Dialogs(() => Click(menu, button), answer, files);
            }
        }

        /// <summary>
        /// This overload answers OK to every message box.
        /// </summary>
        protected static List<string> Menu(string button, params string[] files)
        {
            return Menu(button, null, files);
        }
    }
}
