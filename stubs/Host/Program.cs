// Host stand-in: the short program that plays Word's part. It lays out the add-in's data folder where
// it is missing, creates the Word stand-in with a blank document, hands it to the add-in, runs the add-in's startup (which
// opens the admin menu) and the message loop until the menu closes.
using System;
using System.IO;
using System.Windows.Forms;
using CalriTix;
using CalriTix.MyClass;
using Mono.Data.Sqlite;

namespace WordHost
{
    public static class Program
    {
        private static readonly string[] Subjects = { "Math", "Science", "Physical", "Chemistry", "Biology", "Earth", "Human" };

        [STAThread]
        public static void Main()
        {
            InstallData();
            Globals.ThisAddIn = new ThisAddIn { Application = StartWord() };
            Globals.ThisAddIn.ThisAddIn_Startup(null, EventArgs.Empty);
            Application.Run(Application.OpenForms[0]);
        }

        // Starts Word as Word starts: with one blank document open.
        public static Microsoft.Office.Interop.Word.Application StartWord()
        {
            Microsoft.Office.Interop.Word.Application word = new Microsoft.Office.Interop.Word.Application();
            object missing = Type.Missing;
            word.Documents.Add(ref missing, ref missing, ref missing, ref missing);
            return word;
        }

        // Creates Configure.sdf, each subject's Repository.sdf and its category files under the
        // add-in's sysavelHS folder where they are missing; existing files are left alone.
        public static void InstallData()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            string root = Path.Combine(ClsDB.GetSysavelRoot(), "sysavelHS");
            CreateDatabase(Path.Combine(root, "Configure.sdf"), Path.Combine(data, "Configure.sql"));
            foreach (string subject in Subjects)
            {
                string folder = Path.Combine(root, subject);
                CreateDatabase(Path.Combine(folder, "Repository.sdf"), Path.Combine(data, "Repository.sql"));
                foreach (string xml in new[] { "question_category.xml", "print_category.xml" })
                {
                    if (!File.Exists(Path.Combine(folder, xml)))
                    {
                        File.Copy(Path.Combine(data, xml), Path.Combine(folder, xml));
                    }
                }
            }
        }

        // Creates the database file from its SQL script unless the file is there.
        public static void CreateDatabase(string file, string script)
        {
            if (File.Exists(file))
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (SqliteConnection cn = new SqliteConnection("Data Source=" + file))
            {
                cn.Open();
                using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(script), cn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
