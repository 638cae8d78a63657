/*
 * Reads and writes the SQL Server Compact databases behind the add-in. One shared Configure.sdf
 * holds settings, installed repositories and code conversions. One Repository.sdf per subject
 * folder holds questions, prints, print lists, property values and the flattened GridTbl. Each
 * database method builds its connection string from GetSysavelRoot, opens its own connections and
 * closes them before returning. Spreadsheet import runs through ExcelQuestionSave or
 * ExcelPrintSave and then ExcelPropertySave, which flag questions with uppdate = 1; AddGridTbl or
 * UppdateGridTbl then copy flagged questions into GridTbl and clear the flag. Most methods catch
 * SqlCeException, show its message and return null, -1, 0 or a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Resources;

namespace CalriTix.MyClass
{
    /// <summary>
    /// Static helper with no instance state; every member is reached through the class name. The
    /// static strTag is the only data kept between calls, so a category lookup and the statement
    /// that reads its result have to run back to back.
    /// </summary>
    public sealed class ClsDB
    {
        /// <summary>
        /// Result slot for GetCategoryTag and SearchNode. Callers reset it to "" and then read the
        /// Tag attribute of the matched category node from it. A lookup that finds nothing leaves
        /// it at "". Because it is static and shared, the reset, the lookup and the read must not
        /// be interleaved with another save.
        /// </summary>
        public static String strTag;
        //** 格納ディレクトリ取得 *******************************************
        public static string GetSysavelRoot()
        {
            string root = "";

            // On Windows the common application data folder is normally a path ending in
            // ProgramData. That folder name is swapped below so the databases live in a sibling
            // folder. Example: C:\ProgramData becomes C:\SysavelDB.
            string root1 = System.Environment.GetFolderPath(
                        System.Environment.SpecialFolder.CommonApplicationData);

            // Contains and Replace are case-sensitive and Replace changes every occurrence. A path
            // without that exact spelling is returned as it is, and the sysavelHS folder is then
            // looked for inside the common data folder itself.
            if (root1.Contains("ProgramData"))
            {
                root = root1.Replace("ProgramData", "SysavelDB");
            }
            else
            {
                root = root1;
            }
            // Every path and connection string in this class starts from this value, so changing
            // it moves the settings database and all subject repositories together.
            return root;
        }

        //** 接続文字列Configure ********************************************
        public static string GetConnectString()
        {
            string connectString;
            string rootf = GetSysavelRoot();
            // The settings database is <root>\sysavelHS\Configure.sdf, opened with an empty
            // password. Every settings, repositories and PropertyConv query goes through this
            // string, while question and print data use GetConnectStringKyoka.
            connectString = "Data Source=" + rootf + "\\sysavelHS\\Configure.sdf" + ";Password=;Persist Security Info=False";
            return connectString;
        }
        //** 接続文字列Repository ********************************************
        public static string GetConnectStringKyoka(string kyokaID)
        {
            // Each subject keeps its own Repository.sdf beside Configure.sdf. Every question,
            // print, property, series and GridTbl method connects through this string, so kyokaID
            // alone selects which database file is touched.
            string connectString;
            string rootf = GetSysavelRoot();
            // kyokaID becomes a folder name, so it must be a valid path segment. An empty ID
            // resolves to a Repository.sdf directly under sysavelHS.
            connectString = "Data Source=" + rootf + "\\sysavelHS\\" + kyokaID + "\\" + "Repository.sdf" + ";Password=;Persist Security Info=False";
            return connectString;
        }

        //** settings Table Write ***************************************
        public static void SetSettings(string strName, string strValue)
        {
            // Upserts one settings row. A Count(*) on name decides between an INSERT that stamps
            // both created and modified and an UPDATE that changes only value and modified. The
            // count and the write are separate statements on one connection.
            String connectString = GetConnectString();

            // The connection lives only for this call; nothing is pooled or cached by this class,
            // so each public method pays for its own Open.
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    // The parameter list pattern repeated throughout this class only copies each
                    // SqlCeParameter into cmd.Parameters. Names must match the @ placeholders in
                    // the statement text exactly.
                    cmdQuery = "SELECT Count(*) FROM settings Where name = @NAME";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@NAME", strName));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    // Count(*) always returns one integer row, so the cast does not meet null.
                    // Zero means no row has this name yet and the insert branch runs.
                    if((int)cmd.ExecuteScalar() == 0)
                    {
                        //** データー部追加 ***

                        cmdQuery = "INSERT INTO settings (name, value, created, modified) \r\n" +
                           "VALUES (@NAME, @VALUE, @CREATED, @MODIFIED)";

                        cmd = new SqlCeCommand(cmdQuery, cn);
                        List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                        parms2.Add(new SqlCeParameter("@NAME", strName));
                        parms2.Add(new SqlCeParameter("@VALUE", strValue));
                        // created and modified take two separate DateTime.Now readings, so they
                        // can differ by a tick or so on a new row.
                        parms2.Add(new SqlCeParameter("@CREATED", System.DateTime.Now));
                        parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                        foreach (var parm in parms2)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // Every row with this name is updated. created keeps the value it got on
                        // insert.
                        cmdQuery = "UPDATE settings  \r\n" +
                            "SET value = @VALUE, modified = @MODIFIED\r\n" +
                            "Where name = @NAME";

                        cmd = new SqlCeCommand(cmdQuery, cn);

                        List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                        parms2.Add(new SqlCeParameter("@NAME", strName));
                        parms2.Add(new SqlCeParameter("@VALUE", strValue));
                        parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                        foreach (var parm in parms2)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlCeException ex)
                {
                    // Only SqlCeException is caught. The message is shown and the method returns
                    // normally with no result to the caller. Other exception types propagate out
                    // of the method.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    // The using block would dispose the connection anyway. This Close in finally
                    // runs first and does nothing harmful when Open itself failed. The same
                    // pattern closes every method below.
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }

        //** settings Table Read ***************************************
        public static string GetSettings(string strName)
        {
            // Stays null when the name has no row or the query fails, so null covers both cases
            // for the caller.
            string rtnHs = null;
            string sysavelRoot = GetSysavelRoot();
            string root = sysavelRoot + "\\sysavelHS";
            string temp = sysavelRoot + "\\sysavelHS\\TEMP";
            // RootFolder and TempFolder are computed from the root path without opening the
            // database. A settings row with either name is therefore never read. TempFolder is
            // <root>\sysavelHS\TEMP.
            if (strName == "RootFolder")
            {
                return root;
            }
            else if (strName == "TempFolder")
            {
                return temp;
            }
            string connectString = GetConnectString();

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery = "SELECT value FROM settings Where name = @NAME";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@NAME", strName));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    // ExecuteScalar yields null when no row has this name, so a missing setting
                    // returns null. When several rows share the name, the first row returned wins.
                    rtnHs = (string)cmd.ExecuteScalar();
                }
                catch (SqlCeException ex)
                {
                    // A database error leaves rtnHs null, the same result a missing setting gives.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** settings Table Read ***********************
        public static string GetKyoka()
        {
            // The "" default is returned only when the query fails. When the CurrentKyoka row is
            // missing, ExecuteScalar returns null and that null is returned instead.
            string Hs = "";

            string connectString = GetConnectString();

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // Reads the contents column of the CurrentKyoka row, which KyokaSave fills
                    // with the display name. GetKyokaID reads the value column of the same row,
                    // which KyokaSave fills with the code.
                    string cmdQuery = "SELECT contents FROM settings Where name = 'CurrentKyoka'";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    // The name is a fixed literal in the query, so no parameter is needed.
                    Hs = (string)cmd.ExecuteScalar();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return Hs;
        }

        //** settings Table Read ***********************
        public static string GetKyokaID()
        {
            // As in GetKyoka, "" survives only a failed query; a missing row gives null.
            string Rids = "";

            string connectString = GetConnectString();

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // The code stored here is what other callers pass as kyokaID, which
                    // GetConnectStringKyoka turns into a repository folder.
                    string cmdQuery = "SELECT value FROM settings Where name = 'CurrentKyoka'";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    // The cast requires the value column to hold text.
                    Rids = (string)cmd.ExecuteScalar();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return Rids;
        }
        //** Get DataSetTextBooks ********************************
        public static DataTable GetDataSetTextBooks()
        {
            string connectString = GetConnectString();
            // The DataSet only carries the filled table out of the method; its name has no effect
            // on the query.
            DataSet dstResultAllAddress = new DataSet("TextBook");

            using (SqlCeConnection cn = new SqlCeConnection (connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // Lists code and title pairs of repositories flagged installed = 1. The
                    // repositories table is read from the settings database, not from a subject
                    // repository.
                    string cmdStrInfo = "SELECT code, title FROM repositories Where installed = 1";
                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResultAllAddress, "Text");
                    tbl = dstResultAllAddress.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                // tbl is null when the query failed, so callers must handle a null table as well
                // as an empty one.
                return tbl;
            }
        }

        //** setting Table　Repository Pathname **************************************
        public static void SetPathName(string kyokaID, string id, string strPath)
        {
            string drivePath;
            // The root is computed the same way GetPathName computes it, which is what lets the
            // token round-trip.
            drivePath = GetSysavelRoot();
            // Every occurrence of the current root is replaced by the {root} token before storing,
            // so a saved path stays valid if the root changes. GetPathName expands the token
            // again. Example: C:\SysavelDB\sysavelHS\X becomes {root}\sysavelHS\X. strPath must
            // not be null here.
            strPath = strPath.Replace(drivePath, "{root}");

            String connectString = GetConnectString();

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    cmdQuery = "UPDATE repositories ";
                    // id selects which path column of the repositories row is written, from a
                    // fixed list of five names. Only the path and the subject code travel as
                    // parameters.
                    switch (id)
                    {
                        case "question":
                            cmdQuery += "SET question_path = @PATH";
                            break;
                        case "my_question":
                            cmdQuery += "SET my_question_path = @PATH";
                            break;
                        case "print":
                            cmdQuery += "SET print_path = @PATH";
                            break;
                        case "my_print":
                            cmdQuery += "SET my_print_path = @PATH";
                            break;
                        case "image":
                            cmdQuery += "SET image_path = @PATH";
                            break;
                        default:
                            break;
                    }
                    // The row is matched on code = kyokaID. If no repository has that code, the
                    // update affects no rows and no error is raised.
                    cmdQuery += " Where code = @KYOKA";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);

                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@PATH", strPath));
                    parms.Add(new SqlCeParameter("@KYOKA", kyokaID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    // The affected row count is not checked; success and a no-op look the same to
                    // the caller.
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }

        //** repository Table REad　Pathname　*************************************
        public static String GetPathName(string kyokaID, string id, Boolean myflg)
        {
            // mytitle is the folder suffix used when no path is stored. It stays null when id is
            // not one of the five known values.
            string mytitle = null;
            String str = "";

            string connectString = GetConnectString();
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    cmdQuery = "Select ";
                    // Each id maps to the same *_path column SetPathName writes. question and
                    // my_question share one suffix, as their fallback folders show.
                    switch (id)
                    {
                        case "question":
                            cmdQuery += "question_path";
                            mytitle = "_問題";
                            break;
                        case "my_question":
                            cmdQuery += "my_question_path";
                            mytitle = "_問題";
                            break;
                        case "print":
                            cmdQuery += "print_path";
                            mytitle = "_プリント";
                            break;
                        case "my_print":
                            cmdQuery += "my_print_path";
                            mytitle = "_マイプリント";
                            break;
                        case "image":
                            cmdQuery += "image_path";
                            mytitle = "_画像集";
                            break;
                        default:
                            break;
                    }
                    // The repositories table is read from the settings database, matched by
                    // subject code.
                    cmdQuery += " From repositories Where code = @KYOKA";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);

                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@KYOKA", kyokaID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    Object objv;
                    // A missing repository row makes ExecuteScalar return null, which fails the
                    // DBNull test and casts to a null string. A row with an empty column returns
                    // DBNull and is mapped to null explicitly. Both cases reach the fallback path
                    // below.
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        str = null;
                    }
                    else
                    {
                        str = (string)objv;
                    }
                }
                catch
                {
                    // Every exception type returns null here, with no message box, and the
                    // fallback path is never built.
                    return null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            // A stored path has its {root} token expanded. Example: {root}\sysavelHS\X with root
            // C:\SysavelDB becomes C:\SysavelDB\sysavelHS\X.
            if (!string.IsNullOrEmpty(str))
            {
                string drivePath1;
                drivePath1 = GetSysavelRoot();
                str = str.Replace("{root}", drivePath1);
                // With myflg set, the user data subfolder MyData is appended to the stored path.
                if (myflg == true)
                {
                    str = str + "\\MyData";
                }
            }
            else
            {
                // With no stored path, user data defaults to a local folder named after the
                // subject plus suffix. Example: kyokaID Math, id print, myflg true gives
                // <root>\sysavelHS\Math_プリント\MyData.
                if (myflg == true)
                {
                    string drivePath2;
                    drivePath2 = GetSysavelRoot();
                    // An unknown id leaves mytitle null, which concatenates as "", so the folder
                    // is just the kyokaID.
                    str = drivePath2 + "\\sysavelHS\\" + kyokaID + mytitle + "\\MyData";
                }
                else
                {
                    string drive;
                    // Without myflg the fallback points at the optical drive from GetDrive,
                    // followed by Globals.ThisAddIn.CD_DATA_PATH. When no CD-ROM drive exists
                    // GetDrive returns null, which concatenates as "", so the result starts with
                    // ":".
                    drive = GetDrive();
                    str = drive + ":" + Globals.ThisAddIn.CD_DATA_PATH + "\\" + kyokaID + mytitle;
                }
            }
            return str;
        }

        //** Get DataSet　Terate ******************************************************
        public static DataTable GetDataSetTemplates(string kyokaID, int bunrui)
        {
            // The per-subject repository is opened, not the settings database.
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Templates");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    string cmdStrInfo = "SELECT id, title, path ";
                    // bunrui 1 reads the Templates table and any other value reads names. Both
                    // tables need id, title, path and sort columns, since the rest of the query
                    // text is shared.
                    if (bunrui == 1)
                    {
                        cmdStrInfo += " FROM Templates ";
                    }
                    else
                    {
                        cmdStrInfo += " FROM names ";
                    }
                    // Rows come back ordered by sort.
                    cmdStrInfo += " Order By sort";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResultAllAddress, "Template");
                    tbl = dstResultAllAddress.Tables["Template"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }

        //** questions Table Exe_Fileexist　******************************
        public static String ExcelQuestionExist(string kyokaID, string[] fields) 
        {
            String rtnHs = null;
            string filename;
            // The file name column depends on the subject layout: index 12 for Math and 11 for
            // every other kyokaID, the same indexes ExcelQuestionSave uses. fields needs at least
            // 13 or 12 entries, or the index throws before any database work.
            if(kyokaID == "Math"){
                filename = fields[12];
            }
            else
            {
                filename = fields[11];
            }
            // questions lives in the subject repository, so the same file name can exist in two
            // subjects without conflict.
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    string cmdQuery = "SELECT id FROM questions Where filename = @FILENAME";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@FILENAME", filename));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    // No matching row gives null and the method returns null. A match returns the
                    // first id found, as text.
                    objv = cmd.ExecuteScalar();
                    if (objv == null)
                    {
                        rtnHs = null;
                    }
                    else
                    {
                        // id is unboxed as Int32, so the column must be an int; another numeric
                        // type would raise InvalidCastException, which this catch does not handle.
                        rId = (Int32)objv;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }//-------------------------------------------------------------------

        //** questions Table Read QuestionID　******************************
        public static String GetQIDFromFilename(string kyokaID, string fileName)
        {
            String rtnHs = null;
            

            // Same lookup as ExcelQuestionExist, but the file name is passed in directly instead
            // of being picked out of a spreadsheet row.
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Returns the first matching id as text, or null when none matches or the
                    // query fails.
                    string cmdQuery = "SELECT id FROM questions Where filename = @FILENAME";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@FILENAME", fileName));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    objv = cmd.ExecuteScalar();
                    if (objv == null)
                    {
                        rtnHs = null;
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** Printss Table Read PrintID　******************************
        public static String GetPIDFromFilename(string kyokaID, string fileName)
        {
            String rtnHs = null;


            // Same pattern as GetQIDFromFilename, against the prints table.
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // prints ids are returned as text, null when no print has this file name.
                    string cmdQuery = "SELECT id FROM prints Where filename = @FILENAME";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@FILENAME", fileName));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    objv = cmd.ExecuteScalar();
                    if (objv == null)
                    {
                        rtnHs = null;
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** List　Table Exe_Printsexist　***************************************
        public static String ExcelPrintExist(string kyokaID, string[] fields) {
            String rtnHs = null;
            // Checks whether a print from a spreadsheet row already exists, by file name.
            String connectString = GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    string cmdQuery = "SELECT id FROM prints Where filename = @FILENAME";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    // The file name is fields[1] with .docx appended, the same name ExcelPrintSave
                    // stores. Example: a row whose second cell is Foo is looked up as Foo.docx.
                    string filename = fields[1] + ".docx";
                    parms.Add(new SqlCeParameter("@FILENAME", filename));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    objv = cmd.ExecuteScalar();
                    if (objv == null)
                    {
                        rtnHs = null;
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** File　Table Read ID　*****************************************************
        public static String GetNamesID(string kyokaID)
        {
            // Proposes the next names id as Max(id) + 1 without inserting anything. The first id
            // in an empty table is 1001. Example: highest id 1004 gives 1005. The id is only
            // claimed once a row with it is written.
            String connectString = GetConnectStringKyoka(kyokaID);
            String rtnHs = "1001";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Max over an empty table returns one row holding NULL, which arrives as
                    // DBNull rather than null, hence the DBNull test below.
                    string cmdQuery = "SELECT Max(id) FROM names";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    objv = cmd.ExecuteScalar();
                    // DBNull means the table is empty, so numbering starts at the fixed first
                    // value.
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = "1001";
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rId++;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    // On a database error the initial 1001 is returned unchanged after the
                    // message.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** Terate　Table Read ID　***************************
        public static String GetTemplatesID(string kyokaID)
        {
            // Same next-id scheme as GetNamesID, for the templates table, starting at 1001.
            String connectString = GetConnectStringKyoka(kyokaID);
            String rtnHs = "1001";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Table names in SQL Server Compact are not case-sensitive by default, so
                    // templates here and Templates in GetDataSetTemplates name the same table.
                    string cmdQuery = "SELECT Max(id) FROM templates";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = "1001";
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rId++;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** questions Table Read MondaiID　***************************
        public static String GetMondaiID(string kyokaID)
        {
            // Next question id as Max(id) + 1 across the whole questions table, starting at 10001
            // when empty or on error.
            String connectString = GetConnectStringKyoka(kyokaID);
            String rtnHs = "10001";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Example: highest question id 10250 gives 10251.
                    string cmdQuery = "SELECT Max(id) FROM questions";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = "10001";
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rId++;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** questions Table Read MondaiID(Mydata)***************
        public static String GetMondaiID2(string kyokaID, int myFlag)
        {
            // Hands out question ids in two separate bands. myFlag 1 looks only below 200000 and
            // starts that band at 100001. Any other value looks at 200000 and above and starts at
            // 200001. The readers for ids above 200000 near the end of this class select the
            // second band.
            String connectString = GetConnectStringKyoka(kyokaID);
            String rtnHs = "100001";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    string cmdQuery;
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Example: myFlag 1 with highest id below 200000 equal to 100041 returns
                    // 100042. Other values with highest id 200007 return 200008.
                    if (myFlag == 1)
                    {
                        cmdQuery = "SELECT Max(id) FROM questions Where id < 200000";
                    }
                    else
                    {
                        cmdQuery = "SELECT Max(id) FROM questions Where id >= 200000";
                    }
                    
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    objv = cmd.ExecuteScalar();
                    // An empty band returns its fixed starting id rather than the Max of the other
                    // band.
                    if (objv == System.DBNull.Value)
                    {
                        if (myFlag == 1)
                        {
                            rtnHs = "100001";
                        }
                        else
                        {
                            rtnHs = "200001";
                        }
                    }
                    else
                    {
                        // The Max is taken only within the chosen band, so ids in the other band
                        // never affect the result.
                        rId = (Int32)objv;
                        rId++;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }
        //** questions Table Read MondaiID(ミドルデータ) ***************************
        public static string GetMondaiID_New(string kyokaID, int myFlag)
        {
            // A third id scheme. myFlag 2 searches ids strictly between 200000 and 1000000. Any
            // other value searches ids of 1000000 and above together with those below 200000. The
            // starting value 1700001 is returned unchanged on a database error.
            string rtnHs = "1700001";
            string connectString = GetConnectStringKyoka(kyokaID);
            
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    string cmdQuery;
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Example: myFlag 2 with highest id in that range 200015 returns 200016.
                    if (myFlag == 2)
                    {
                        cmdQuery = "SELECT Max(id) FROM questions Where (id > 200000 AND id < 1000000)";
                    }
                    else
                    {
                        cmdQuery = "SELECT Max(id) FROM questions Where (id >= 1000000 OR id < 200000)";
                    }

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    objv = cmd.ExecuteScalar();
                    // An empty range yields 1700001 for myFlag 1 and 200001 for every other value.
                    if (objv == System.DBNull.Value)
                    {
                        if (myFlag == 1)
                        {
                            rtnHs = "1700001";
                        }
                        else
                        {
                            rtnHs = "200001";
                        }
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rId++;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** prints Table Read PrintsID(Mydata)***************
        public static String GetPrintID2(string kyokaID, int myFlag)
        {
            // Same two-band numbering as GetMondaiID2, applied to prints: below 200000 from 100001
            // for myFlag 1, otherwise 200000 and above from 200001.
            String connectString = GetConnectStringKyoka(kyokaID);
            String rtnHs = "100001";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    string cmdQuery;
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Example: myFlag 1 with highest print id below 200000 equal to 100009 returns
                    // 100010.
                    if (myFlag == 1)
                    {
                        cmdQuery = "SELECT Max(id) FROM prints Where id < 200000";
                    }
                    else
                    {
                        cmdQuery = "SELECT Max(id) FROM prints Where id >= 200000";
                    }
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        if (myFlag == 1)
                        {
                            rtnHs = "100001";
                        }
                        else
                        {
                            rtnHs = "200001";
                        }
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rId++;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** Prints Table Read ProsID　***************************
        public static String GetPrintID(string kyokaID)
        {
            // Next print id across the whole prints table, starting at 10001 when the table is
            // empty or the query fails.
            String connectString = GetConnectStringKyoka(kyokaID);
            String rtnHs = "10001";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Example: highest print id 10020 gives 10021.
                    string cmdQuery = "SELECT Max(id) FROM prints";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = "10001";
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rId++;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** File　Table Save Question　*****************************************************
        public static int ExcelQuestionSave(string kyokaID, string mondaiID, string[] fields)
        {
            // Inserts or updates one questions row from a spreadsheet row and returns 0, or -1 on
            // a database error. fields is the split row; its layout depends on the subject as set
            // below.
            int rtnHs = 0;
            String title = null;
            String category = null;
            String filename = null;

            // Math rows keep title in fields[13], category in [14] and file name in [12]. Every
            // other subject reads title from [12], category from [14] and file name from [11].
            // fields must hold at least 15 entries in both layouts.
            if (kyokaID == "Math")
            {
                title = fields[13];
                category = fields[14];
                filename = fields[12];
            }
            else
            {
                title = fields[12];
                category = fields[14];
                filename = fields[11];
            }
            
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    // The existence check is by id, while ExcelQuestionExist looks up by file
                    // name; callers can use that lookup to reuse an id.
                    cmdQuery = "SELECT Count(*) FROM questions Where id = @ID";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@ID", mondaiID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    int intExist = (int)cmd.ExecuteScalar();
                    string drivePath = GetSysavelRoot();
                    // The category tree for questions lives in
                    // <root>\sysavelHS\<kyokaID>\question_category.xml.
                    string catPath = drivePath + "\\sysavelHS\\" + kyokaID;
                    string xmlCat;
                    xmlCat = catPath + "\\question_category.xml";
                    // strTag is cleared first so that a category missing from the XML stores ""
                    // rather than the tag left by the previous import row.
                    strTag = "";
                    // After this call strTag holds the Tag of the node whose ＞-joined Text path
                    // matches the category cell.
                    GetCategoryTag(xmlCat, category);
                    // Imported questions always get my_flg 収録データ. IsMyMondai returns true only for
                    // マイデータ, so imported rows never count as user data.
                    string myflg = "収録データ";
                    if (intExist == 0)
                    {
                        cmdQuery = "INSERT INTO questions (id, title, category_code, my_flg, created, modified, filename, uppdate) \r\n" +
                           "VALUES (@ID, @TITLE, @CATEGORY, @MYFLG, @CREATED, @MODIFIED, @FILENAME, @UPPDATE)";

                        cmd = new SqlCeCommand(cmdQuery, cn);
                        List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                        parms2.Add(new SqlCeParameter("@ID", mondaiID));
                        parms2.Add(new SqlCeParameter("@TITLE", title));
                        parms2.Add(new SqlCeParameter("@CATEGORY", strTag));
                        parms2.Add(new SqlCeParameter("@MYFLG", myflg));
                        parms2.Add(new SqlCeParameter("@CREATED", System.DateTime.Now));
                        parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                        parms2.Add(new SqlCeParameter("@FILENAME", filename));
                        // uppdate = 1 queues the question for AddGridTbl or UppdateGridTbl, which
                        // copy it into GridTbl and reset the flag to NULL.
                        parms2.Add(new SqlCeParameter("@UPPDATE", 1));
                        foreach (var parm in parms2)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // On update created keeps its value, and uppdate is set back to 1 so a
                        // changed question is rebuilt in GridTbl as well.
                        cmdQuery = "UPDATE questions  \r\n" +
                            "SET title = @TITLE, category_code = @CATEGORY, uppdate = 1, \r\n" +
                            "    my_flg = @MYFLG, modified = @MODIFIED, filename = @FILENAME\r\n" +
                            "Where id = @ID";

                        cmd = new SqlCeCommand(cmdQuery, cn);
                        List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                        parms2.Add(new SqlCeParameter("@ID", mondaiID));
                        parms2.Add(new SqlCeParameter("@TITLE", title));
                        parms2.Add(new SqlCeParameter("@CATEGORY", strTag));
                        parms2.Add(new SqlCeParameter("@MYFLG", myflg));
                        parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                        parms2.Add(new SqlCeParameter("@FILENAME", filename));
                        foreach (var parm in parms2)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    // -1 marks a database failure and 0 means the insert or update ran. Exceptions
                    // other than SqlCeException, such as a short fields array, are not caught
                    // here.
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }//------------------------------------------------------------------
        
        //** Print Table Save Prints　*****************************************************
        public static int ExcelPrintSave(string kyokaID, string printID, string[] fields)
        {
            int rtnHs = 0;
            // Inserts or updates one prints row from a spreadsheet row and returns 0, or -1 on a
            // database error.
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    cmdQuery = "SELECT Count(*) FROM prints Where id = @ID";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@ID", printID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    // Existence is checked by id; the file name is rewritten on update along with
                    // every other column except created.
                    int intExist = (int)cmd.ExecuteScalar();
                    string drivePath = GetSysavelRoot();
                    string catPath = drivePath + "\\sysavelHS\\" + kyokaID;
                    string xmlCat = catPath + "\\print_category.xml";
                    strTag = "";
                    // fields[2] is the category path looked up in print_category.xml of the
                    // subject folder, filling strTag the same way as for questions.
                    GetCategoryTag(xmlCat, fields[2]);
                    string myflg = "収録データ";
                    // directory_code always starts as default from this method;
                    // UpdatePrintDirectoryCode changes it afterwards, and GetPrintDataSetTag
                    // filters on it.
                    string directory = "default";
                    // fields[1] is both the title and the file name stem, so the stored file name
                    // is always the title plus .docx. ExcelPrintExist relies on that pairing.
                    string filename = fields[1] + ".docx";
                    // The template and name columns are resolved from the titles in fields[3] and
                    // fields[4]. GetPTemplateID and GetPNamesID return null silently when no row
                    // matches.
                    string templateID = GetPTemplateID(kyokaID , fields[3]);
                    string nameID = GetPNamesID(kyokaID, fields[4]);
                    // An unknown name title is reported to the user and replaced by id 1000 so the
                    // print row can still be written.
                    if (nameID == null)
                    {
                        System.Windows.Forms.MessageBox.Show(fields[1] + " の タイトル・名前欄「"+ fields[4] + "」は登録されていません！");
                        nameID = "1000";
                    }
                    if (intExist == 0)
                    {
                        cmdQuery = "INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, my_flg, created, modified, filename) \r\n" +
                           "VALUES (@ID, @TITLE, @DIRECTORY, @CATEGORY, @TEMPLATEID, @NAMEID, @MYFLG, @CREATED, @MODIFIED, @FILENAME)";

                        cmd = new SqlCeCommand(cmdQuery, cn);
                        List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                        parms2.Add(new SqlCeParameter("@ID", printID));
                        parms2.Add(new SqlCeParameter("@TITLE", fields[1]));
                        parms2.Add(new SqlCeParameter("@DIRECTORY", directory));
                        parms2.Add(new SqlCeParameter("@CATEGORY", strTag));
                        parms2.Add(new SqlCeParameter("@TEMPLATEID", templateID));
                        parms2.Add(new SqlCeParameter("@NAMEID", nameID));
                        parms2.Add(new SqlCeParameter("@MYFLG", myflg));
                        parms2.Add(new SqlCeParameter("@CREATED", System.DateTime.Now));
                        parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                        parms2.Add(new SqlCeParameter("@FILENAME", filename));
                        foreach (var parm in parms2)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // The update keeps created and rewrites every other column, including
                        // directory_code, which goes back to default.
                        cmdQuery = "UPDATE prints  \r\n" +
                            "SET title = @TITLE, directory_code = @DIRECTORY, category_code = @CATEGORY,\r\n" +
                            "    template_id = @TEMPLATEID, name_id = @NAMEID,\r\n" +
                            "    my_flg = @MYFLG, modified = @MODIFIED, filename = @FILENAME\r\n" +
                            "Where id = @ID";

                        cmd = new SqlCeCommand(cmdQuery, cn);
                        List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                        parms2.Add(new SqlCeParameter("@ID", printID));
                        parms2.Add(new SqlCeParameter("@TITLE", fields[1]));
                        parms2.Add(new SqlCeParameter("@DIRECTORY", directory));
                        parms2.Add(new SqlCeParameter("@CATEGORY", strTag));
                        parms2.Add(new SqlCeParameter("@TEMPLATEID", templateID));
                        parms2.Add(new SqlCeParameter("@NAMEID", nameID));
                        parms2.Add(new SqlCeParameter("@MYFLG", myflg));
                        parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                        parms2.Add(new SqlCeParameter("@FILENAME", filename));
                        foreach (var parm in parms2)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }//------------------------------------------------------------------
        
        //** ポロパティSave *************************
        public static int ExcelPropertySave(string kyokaID, string mondaiID, string[] fields)
        {
            // Writes one property_values row per property type for question mondaiID, reading the
            // spreadsheet row fields. rtnHs ends as the result of the last PropertySave that ran,
            // so an earlier -1 can be replaced by a later 0.
            int rtnHs = 0;
            string id;
            string kigo = "";
            string typeID;
            string field = "";

            // ConvertItemValue returns "<fifth column>|<fourth column>" of the matching
            // PropertyConv row. Substring(2) drops a one-character prefix and the bar. Example:
            // 1|Xyz becomes Xyz. An unknown code returns null and stores nothing.
            id = ConvertItemValue("教科・科目", fields[0]);
            if (id != null)
            {
                id = id.Substring(2);
                // kigo is set only when fields[0] is a known code; otherwise it stays "" and
                // selects the non-Math layout below. The value M switches every later index to the
                // Math layout.
                kigo = fields[0];
            }
            // GetTypeID returns null when the repository has no property type with this name, and
            // the property is then skipped. A null value also ends in PropertySave returning 0
            // without writing.
            typeID = GetTypeID(kyokaID, "教科・科目");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }

            // School type, converted through PropertyConv like the subject code; an unknown code
            // stores nothing.
            id = ConvertItemValue("学校種", fields[1]);
            if (id != null)
            {
                id = id.Substring(2);
            }
            typeID = GetTypeID(kyokaID, "学校種");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }

            // The year cell is stored as it stands, with no conversion.
            id = fields[2];
            typeID = GetTypeID(kyokaID, "収録冊子（年度）");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }

            // Unlike the first two properties, an unconverted booklet code falls back to the raw
            // cell instead of null.
            id = ConvertItemValue("収録冊子（分類）", fields[3]);
            if (id != null)
            {
                id = id.Substring(2);
            }
            else
            {
                id = fields[3];
            }
            typeID = GetTypeID(kyokaID, "収録冊子（分類）");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }

            // The series name is built from several cells. Math JH rows join fields[3], [4] and
            // [5]. Other Math rows join [3] and [4] and turn every EX into CP; example: A and EX1
            // give ACP1. Non-Math rows take fields[4] from its sixth character, and Se4 is widened
            // to Se4H.
            if (kigo == "M")
            {
                if (fields[1] == "JH")
                {
                    field = fields[3] + fields[4] + fields[5];
                }
                else
                {
                    field = fields[3] + fields[4];
                    field = field.Replace("EX", "CP");
                }
            }
            else
            {
                // fields[4] must be at least five characters long here; the first five are
                // dropped.
                field = fields[4].Substring(5);
                if (field == "Se4")
                {
                    field = "Se4H";
                }
            }
            typeID = GetTypeID(kyokaID, "収録冊子（名称）");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, field);
                // The same series name marks the matching series row as installed, so
                // GetDataSetSeriesPropaty will list it. This runs only when the 収録冊子（名称） type
                // exists.
                SetSeriesBunrui(kyokaID, field);
            }

            // Only Math rows store 学年・教科. The converted code, or the raw fields[5] when unknown,
            // is the starting value.
            if (kigo == "M")
            {
                id = ConvertItemValue("教科", fields[5]);
                if (id != null)
                {
                    id = id.Substring(2);
                }
                else
                {
                    id = fields[5];
                }
                // For JH rows this fixed table replaces the value with a name. A code not in the
                // list keeps the converted or raw value.
                if (fields[1] == "JH")
                {
                    switch (fields[5])
                    {
                        case "M":
                            id = "数学";
                            break;
                        case "D":
                            id = "代数";
                            break;
                        case "K":
                            id = "幾何";
                            break;
                        case "DH":
                            id = "代数発展";
                            break;
                        case "DL":
                            id = "代数標準";
                            break;
                        case "KH":
                            id = "幾何発展";
                            break;
                        case "KL":
                            id = "幾何標準";
                            break;
                        default:
                            break;
                    }
                }
                typeID = GetTypeID(kyokaID, "学年・教科");
                if (typeID != null)
                {
                    rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
                }
            }

            // Page number comes from fields[6] for Math and fields[5] otherwise; from here the
            // Math indexes stay one ahead of the other layout.
            if (kigo == "M")
            {
                id = fields[6];
            }
            else
            {
                id = fields[5];
            }
            typeID = GetTypeID(kyokaID, "ページ");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }

            // intNo is the one-character prefix from ConvertItemValue and defaults to 1 when the
            // code is unknown. Only prefixes 2 and 3 mark values that hold placeholders filled
            // from fname1.
            string intNo = "1";
            string fname;
            string fname1;
            if (kigo == "M")
            {
                fname = fields[7];
                fname1 = fields[8];
            }
            else
            {
                fname = fields[6];
                fname1 = fields[7];
            }
            // fname is the question kind code and fname1 the cell carrying its numbers.
            id = ConvertItemValue("問題種", fname);
            if (id != null)
            {
                intNo = id.Substring(0, 1);
                id = id.Substring(2);
            }
            // The converted text has n, and for Sy and Su also m, replaced by numbers cut from
            // fname1. Example: fname StA with fname1 StA12 replaces n with 12. fname Sy with
            // fname1 Sy3-4 replaces n with 3 and m with 4. Replace acts on every n or m in the
            // text.
            if (intNo == "2" || intNo == "3")
            {
                string firstNumber;
                string number;
                string numbers;
                switch (fname)
                {
                    case "StA":
                        number = fname1.Substring(3);
                        id = id.Replace("n", number);
                        break;
                    case "StB":
                        number = fname1.Substring(3);
                        id = id.Replace("n", number);
                        break;
                    case "StC":
                        number = fname1.Substring(3);
                        id = id.Replace("n", number);
                        break;
                    case "StD":
                        number = fname1.Substring(3);
                        id = id.Replace("n", number);
                        break;
                    case "StE":
                        number = fname1.Substring(3);
                        id = id.Replace("n", number);
                        break;
                    case "Sm":
                        number = fname1.Substring(2);
                        id = id.Replace("n", number);
                        break;
                    case "Bu":
                        number = fname1.Substring(2);
                        id = id.Replace("n", number);
                        break;
                    case "Sy":
                        numbers = fname1.Substring(2);
                        // Sy and Su cells must contain a hyphen after the two-letter prefix. The
                        // part before the hyphen fills n and the part after fills m.
                        firstNumber = numbers.Substring(0, numbers.IndexOf("-"));
                        number = numbers.Substring(numbers.IndexOf("-") + 1);
                        id = id.Replace("n", firstNumber);
                        id = id.Replace("m", number);
                        break;
                    case "Su":
                        numbers = fname1.Substring(2);
                        firstNumber = numbers.Substring(0, numbers.IndexOf("-"));
                        number = numbers.Substring(numbers.IndexOf("-") + 1);
                        id = id.Replace("n", firstNumber);
                        id = id.Replace("m", number);
                        break;
                    default:
                        break;
                }
                
            }
            typeID = GetTypeID(kyokaID, "問題種");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            if (kigo == "M")
            {
                id = fields[9];
            }
            else
            {
                id = fields[8];
            }
            // The question number is normalized to three digits. Example: 7 becomes 007 and 42
            // becomes 042; an empty cell becomes 999; 1234 or 12a fail the pattern and also become
            // 999.
            string intNum = id;
            if(string.IsNullOrEmpty(intNum)){
                intNum = "999";
            }
            string intSort ="" ;
            // The pattern admits up to three digits and nothing else, so int.Parse below cannot
            // fail: empty input was already replaced by 999.
            if (System.Text.RegularExpressions.Regex.IsMatch(intNum, @"^[0-9]{0,3}$"))
            {
                int intNo1;
                intNo1 = int.Parse(intNum);
                intSort = intNo1.ToString("000");
            }
            else
            {
                intSort = "999";
            }
            typeID = GetTypeID(kyokaID, "問題番号");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, intSort);
            }
            // Grade comes from fields[10] for Math and fields[9] otherwise.
            if (kigo == "M")
            {
                id = fields[10];
            }
            else
            {
                id = fields[9];
            }
            typeID = GetTypeID(kyokaID, "学年");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            if (kigo == "M")
            {
                id = ConvertItemValue("著作権", fields[11]);
            }
            else
            {
                id = ConvertItemValue("著作権", fields[10]);
            }
            if (id != null)
            {
                id = id.Substring(2);
            }
            typeID = GetTypeID(kyokaID, "著作権");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            // fields[14] is split on the full-width ＞. Part one is stored as 学年, parts two to four
            // as chapter levels whose type names differ for Math and other subjects, and any
            // further parts are ignored. Example: A＞B＞C＞D＞E stores A, B, C and D.
            int intSel = 0;
            string[] SplitAry;
            if (kigo == "M")
            {
                SplitAry = Microsoft.VisualBasic.Strings.Split(fields[14], "＞", -1, Microsoft.VisualBasic.CompareMethod.Text);
            }
            else
            {
                SplitAry = Microsoft.VisualBasic.Strings.Split(fields[14], "＞", -1, Microsoft.VisualBasic.CompareMethod.Text);
            }
            foreach (string split in SplitAry)
            {
                intSel++;
                string typeName;
                switch (intSel)
                {
                    // Part one uses the same 学年 type as the grade cell above, so when both are
                    // present it overwrites that value.
                    case 1:
                        typeName = "学年";
                        typeID = GetTypeID(kyokaID, typeName);
                        if (typeID != null)
                        {
                            rtnHs = PropertySave(kyokaID, mondaiID, typeID, split);
                        }
                        break;
                    case 2:
                        if (kigo == "M")
                        {
                            typeName = "章名";
                        }
                        else
                        {
                            typeName = "単元名";
                        }
                        typeID = GetTypeID(kyokaID, typeName);
                        if (typeID != null)
                        {
                            rtnHs = PropertySave(kyokaID, mondaiID, typeID, split);
                        }
                        break;
                    case 3:
                        if(kigo == "M"){
                            typeName = "節名";
                        }
                        else
                        {
                            typeName = "章名";
                        }
                        typeID = GetTypeID(kyokaID, typeName);
                        if (typeID != null)
                        {
                            rtnHs = PropertySave(kyokaID, mondaiID, typeID, split);
                        }
                        break;
                    case 4:
                        if (kigo == "M")
                        {
                            typeName = "項名";
                        }
                        else
                        {
                            typeName = "節名";
                        }
                        typeID = GetTypeID(kyokaID, typeName);
                        if (typeID != null)
                        {
                            rtnHs = PropertySave(kyokaID, mondaiID, typeID, split);
                        }
                        break;
                    default:
                        break;
                }
            }
            // From here both layouts read the same indexes 15, 16, 17, 20, 21, 22 and 23; indexes
            // 18 and 19 are not read in this method.
            if (kigo == "M")
            {
                id = fields[15];
            }
            else
            {
                id = fields[15];
            }
            typeID = GetTypeID(kyokaID, "型");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            if (kigo == "M")
            {
                id = fields[16];
            }
            else
            {
                id = fields[16];
            }
            typeID = GetTypeID(kyokaID, "備考");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            // Difficulty is converted through PropertyConv; an unknown code stores nothing.
            if (kigo == "M")
            {
                id = ConvertItemValue("難易度", fields[17]);
            }
            else
            {
                id = ConvertItemValue("難易度", fields[17]);
            }
            if (id != null)
            {
                id = id.Substring(2);
            }
            typeID = GetTypeID(kyokaID, "難易度");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            // The remaining cells are stored as they stand; an empty cell leaves any earlier value
            // in place, because PropertySave ignores empty values.
            if (kigo == "M")
            {
                id = fields[20];
            }
            else
            {
                id = fields[20];
            }
            typeID = GetTypeID(kyokaID, "問題著作者");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            if (kigo == "M")
            {
                id = fields[21];
            }
            else
            {
                id = fields[21];
            }
            typeID = GetTypeID(kyokaID, "著作権備考");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            if (kigo == "M")
            {
                id = fields[22];
            }
            else
            {
                id = fields[22];
            }
            typeID = GetTypeID(kyokaID, "データ入力者");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            if (kigo == "M")
            {
                id = fields[23];
            }
            else
            {
                id = fields[23];
            }
            typeID = GetTypeID(kyokaID, "図版・写真作成者");
            if (typeID != null)
            {
                rtnHs = PropertySave(kyokaID, mondaiID, typeID, id);
            }
            return rtnHs; 
        }
        
        //** property Table jounken exist data search ***************************************
        private static string ConvertItemValue(string strBunrui, string strKigo)
        {
            // Looks up PropertyConv in the settings database by category name and code. Only the
            // first matching row is used. Null arguments are sent as "" and so match only rows
            // with empty text.
            string rtnHs = null;
            string cmdQuery;

            String connectString = GetConnectString();

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    DataSet ds = new DataSet("Propertys");
                    SqlCeDataAdapter adapter;
                    DataTable tbl = null;

                    cn.Open();
                    cmdQuery = "SELECT * FROM PropertyConv Where bunrui = @BUNRUI and kigo = @KIGO";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    // SELECT * with a parameterized filter; the adapter runs the command it is
                    // given, parameters included.
                    cmd.Parameters.Add(new SqlCeParameter("@BUNRUI", strBunrui ?? ""));
                    cmd.Parameters.Add(new SqlCeParameter("@KIGO", strKigo ?? ""));
                    adapter = new SqlCeDataAdapter(cmd);
                    adapter.Fill(ds, "Property");
                    tbl = ds.Tables["Property"];
                    if (tbl.Rows.Count > 0)
                    {
                        // Columns are read by position from SELECT *, so the table's column order
                        // matters: index 4 comes first, then a bar, then index 3. Example: a row
                        // whose fifth column is 2 and fourth is Qn returns 2|Qn. Callers split
                        // this with Substring.
                        rtnHs = tbl.Rows[0][4].ToString() + "|" + tbl.Rows[0][3].ToString();
                    }
                    else
                    {
                        rtnHs = null;
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** property_types Table jounken typeID search ***************************************
        public static string GetTypeID(string kyokaID, string typename)
        {
            // Maps a property type name to its id in the subject repository. The result is the id
            // as text or null; a SqlCeException also gives null, so the starting "" is never
            // returned.
            String connectString = GetConnectStringKyoka(kyokaID);
            String rtnHs = "";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    string cmdQuery;
                    cmdQuery = "SELECT id FROM property_types Where name = @NAME";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@NAME", typename));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    objv = cmd.ExecuteScalar();
                    // null means no row; DBNull would mean a row with an empty id. Both are
                    // treated as unknown.
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        rtnHs = null;
                    }
                    else
                    {
                        rId = (Int32)objv;
                        rtnHs = rId.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }

        //** questions Table Save Property　*****************************************************
        public static int PropertySave(string kyokaID, string mondaiID, string typeID, string property)
        {
            // Null or empty values return 0 without touching the database, so an empty cell never
            // clears or overwrites an existing value.
            int rtnHs = 0;
            if (property == null || property == "")
            {
                return 0;
            }
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    // property_values is keyed by question_id and type_id. The count decides
                    // between INSERT and UPDATE, keeping one row per pair as long as writes go
                    // through this method.
                    cmdQuery = "SELECT Count(*) FROM property_values Where question_id = @QID and type_id = @TYPEID";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@QID", mondaiID));
                    parms.Add(new SqlCeParameter("@TYPEID", typeID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    int intExist = (int)cmd.ExecuteScalar();
                    if (intExist == 0)
                    {
                        cmdQuery = "INSERT INTO property_values (question_id, type_id, value, created, modified) \r\n" +
                           "VALUES (@QID, @TYPEID, @VALUE, @CREATED, @MODIFIED)";

                        cmd = new SqlCeCommand(cmdQuery, cn);
                        List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                        parms2.Add(new SqlCeParameter("@QID", mondaiID));
                        parms2.Add(new SqlCeParameter("@TYPEID", typeID));
                        parms2.Add(new SqlCeParameter("@VALUE", property));
                        parms2.Add(new SqlCeParameter("@CREATED", System.DateTime.Now));
                        parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                        foreach (var parm in parms2)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // The update changes value and modified; created keeps the time of the
                        // first write.
                        cmdQuery = "UPDATE property_values  \r\n" +
                            "SET value = @VALUE, modified = @MODIFIED\r\n" +
                            "Where question_id = @QID and type_id = @TYPEID";

                        cmd = new SqlCeCommand(cmdQuery, cn);
                        List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                        parms2.Add(new SqlCeParameter("@QID", mondaiID));
                        parms2.Add(new SqlCeParameter("@TYPEID", typeID));
                        parms2.Add(new SqlCeParameter("@VALUE", property));
                        parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                        foreach (var parm in parms2)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    // -1 signals a database error for this one property; ExcelPropertySave may
                    // replace it with the result of a later call.
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }//------------------------------------------------------------------

        //** Get Xml Tag ***********************************************************
        private static void GetCategoryTag(string xmlFile, string category)
        {
            // Loads the category tree XML and searches it for the category text, leaving the match
            // in strTag.
            try
            {
                XmlDocument inXmlDoc = new XmlDocument();
                inXmlDoc.Load(xmlFile);

                string wordText = category;
                // The category text is normalized to match the XML paths: > becomes the full-width
                // ＞ used as separator, and every 021_ is removed. Example: 021_A>B becomes A＞B.
                wordText = wordText.Replace(">", "＞");
                wordText = wordText.Replace("021_", "");
                // The walk starts below the root element with an empty prefix, so the root's own
                // Text is never part of a path.
                SearchNode(inXmlDoc.DocumentElement, "", wordText);
            }
            catch (System.Exception ex)
            {
                // Any exception, including a missing or malformed XML file, is shown and leaves
                // strTag as the caller set it, normally "".
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Depth-first walk that builds each child's path by joining Text attributes with ＞ and
        /// compares it to inCategory. A match copies that node's Tag into strTag and does not
        /// descend further there; other children recurse. A later match elsewhere overwrites an
        /// earlier one.
        /// </summary>
        private static void SearchNode(XmlNode inXmlNode, String inText, String inCategory)
        {
            XmlNode childXmlNode;
            XmlNodeList childXmlNodeList;
            string strChild;
            if (inXmlNode.HasChildNodes)
            {
                childXmlNodeList = inXmlNode.ChildNodes;
                for (int i = 0; i <= childXmlNodeList.Count - 1; i++)
                {
                    childXmlNode = inXmlNode.ChildNodes[i];
                    // Every child is cast to XmlElement, so text, comment or whitespace nodes in
                    // the file raise InvalidCastException, which GetCategoryTag catches and shows.
                    strChild = ((System.Xml.XmlElement)(childXmlNode)).GetAttribute("Text");
                    if (inText != "")
                    {
                        strChild = inText + "＞" + strChild;
                    }
                    // Example: with top element Text A and child Text B, the child's path is A＞B
                    // and matches a category of A＞B.
                    if (inCategory == strChild)
                    {
                        strTag = ((System.Xml.XmlElement)(childXmlNode)).GetAttribute("Tag");
                    }
                    else
                    {
                        SearchNode(childXmlNode, strChild, inCategory);
                    }
                }
            }
            else
            {
                strChild = ((System.Xml.XmlElement)(inXmlNode)).GetAttribute("Text");
                strChild = inText + "＞" + strChild;
                if (inCategory == strChild)
                {
                    strTag = ((System.Xml.XmlElement)(inXmlNode)).GetAttribute("Tag");
                    return;
                }
            }
        }

        //** property form Table Read　****************************
        public static DataTable GetDataSetPropatys(string kyokaID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Propatys");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // Returns the property types that have a display order; the column list is
                    // fixed, so the table must have all ten columns.
                    string cmdStrInfo =
                        "SELECT id, name, input_method, input_option, auth, memo, seq, regist, search, grid FROM property_types ";
                    // Only types with seq above zero are returned, in seq order; seq 0 or below
                    // hides a type from this list.
                    cmdStrInfo += " WHERE (seq > 0) ORDER BY seq";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    
                    adapter.Fill(dstResultAllAddress, "Propaty");
                    tbl = dstResultAllAddress.Tables["Propaty"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }

        //** Gridを作成するテーブルを作る。
        //    列　ｔｙｐｅ＿ｉｄから串刺し列名を作成、グリッド記入要な
        //    ｒｏｗs　ｑｕｅｓｔｉｏｎから問題数の行作成　*********************
        public static int MakeGridTbl(string kyokaID)
        {
            // Rebuilds GridTbl from scratch in three phases: read property_types, drop and create
            // the table with one column per type, then copy every question and its property values
            // into it. Any SqlCeException shows a message and returns -1, leaving the table as far
            // as it got.
            int rtnHs = 0;
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Propatys");

            SqlCeDataAdapter adapter;
            DataTable tbl = null;
            DataTable tbl1 = null;
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    //** ポロバティを読み込む ****
                    string cmdStrInfo =
                        "SELECT * FROM property_types ORDER BY id";
                    // Types are read in id order, which fixes the order of the K columns in the
                    // new table.
                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResultAllAddress, "Propaty");
                    tbl = dstResultAllAddress.Tables["Propaty"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    // Returning here happens before the drop, so an existing GridTbl is left
                    // untouched.
                    return -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                
            }
            //** Gridを作成するテーブルを作成
            int i = tbl.Rows.Count;
            // Fixed columns mirror the questions table; they are followed by one text column per
            // property type.
            string sqlCreat = "CREATE TABLE GridTbl (";
            sqlCreat += "id int NOT NULL, ";
            sqlCreat += "title nvarchar(100), ";
            sqlCreat += "category_code nvarchar(100), ";
            sqlCreat += "my_flg nvarchar(50), ";
            sqlCreat += "filename nvarchar(200), ";
            sqlCreat += "created datetime, ";
            sqlCreat += "modified datetime, ";
            // Each property type becomes column K<id> of type nvarchar(300). Example: types 1001
            // and 1022 give K1001 nvarchar(300), K1022 nvarchar(300). GetPrintDataSetArengGrid
            // reads K1022 by name.
            for (int j = 0; j < i; j++ ){
                sqlCreat = sqlCreat +"K" +  tbl.Rows[j]["id"].ToString() + " nvarchar(300) ";
                // The separator is added only between type columns, so the list closes cleanly
                // after the last one.
                if (j < i - 1)
                {
                    sqlCreat += ", ";
                }
            }
            sqlCreat += ")";

            //** gridテーブルを作成する
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdStrInfo;
                    SqlCeCommand cmd;
                    // DROP fails when GridTbl does not exist yet. The empty catch lets the CREATE
                    // run anyway on a first build.
                    try
                    {
                        cmdStrInfo = "DROP TABLE GridTbl";
                        cmd = new SqlCeCommand(cmdStrInfo, cn);
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    {

                    }
                    // The new table starts empty; every row is inserted by the loop below.
                    cmd = new SqlCeCommand(sqlCreat, cn);
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            //** 問題を読み、GridTblに書き込む

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdStrInfo =
                        "SELECT * FROM questions ";
                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    // Question rows land in a second table of the same DataSet, and tbl is reused
                    // for them; the property type list is not needed past this point.
                    adapter.Fill(dstResultAllAddress, "Question");

                    tbl = dstResultAllAddress.Tables["Question"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }

            }
            // intMon and tbl1 are reassigned for each question inside the loop.
            int intMon = 0;
            string strid = "";
            string sqlInsert;
            i = tbl.Rows.Count;
            // One question per iteration: read its property_values, then insert one GridTbl row.
            // Each value goes into column K<type_id> only if IsKomokuExistGridtbl accepts that
            // column.
            for (int j = 0; j < i; j++)
            {
                strid = tbl.Rows[j]["id"].ToString();
                
                using (SqlCeConnection cn = new SqlCeConnection(connectString))
                {
                    try
                    {
                        cn.Open();
                        string cmdStrInfo =
                            "SELECT * FROM property_values WHERE question_id = @QID";
                        adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                        adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", strid));
                        DataSet dstResultAllAdd1 = new DataSet();
                        adapter.Fill(dstResultAllAdd1, "Propertyv");

                        tbl1 = dstResultAllAdd1.Tables["Propertyv"];
                    }
                    catch (SqlCeException ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        return -1;
                    }
                    finally
                    {
                        if (cn != null)
                        { cn.Close(); }
                    }
                }
                // The fixed columns are always inserted; the K columns are appended below as the
                // property values allow.
                sqlInsert = "INSERT INTO GridTbl (id, title, category_code, my_flg, filename, created, modified";
                List<SqlCeParameter> parmsIns = new List<SqlCeParameter>();
                intMon = tbl1.Rows.Count;
                string komoku = "";
                for (int k = 0; k < intMon; k++)
                {
                    komoku = "K" + tbl1.Rows[k]["type_id"].ToString();     
                    // IsKomokuExistGridtbl runs its own query on every call, twice per property
                    // value here and in the loop below. Example: a question with 20 values costs
                    // 40 extra queries.
                    if (IsKomokuExistGridtbl(kyokaID, komoku))
                    {
                        sqlInsert = sqlInsert + ", " + komoku;
                    }
                }
                sqlInsert += ") VALUES (";
                sqlInsert += "@ID, @TITLE, @CATEGORY, @MYFLG, @FILENAME, @CREATED, @MODIFIED";
                // The id goes in as the original object, keeping its integer type; the other fixed
                // columns are passed as text.
                parmsIns.Add(new SqlCeParameter("@ID", tbl.Rows[j]["id"]));
                parmsIns.Add(new SqlCeParameter("@TITLE", tbl.Rows[j]["title"].ToString()));
                parmsIns.Add(new SqlCeParameter("@CATEGORY", tbl.Rows[j]["category_code"].ToString()));
                parmsIns.Add(new SqlCeParameter("@MYFLG", tbl.Rows[j]["my_flg"].ToString()));
                parmsIns.Add(new SqlCeParameter("@FILENAME", tbl.Rows[j]["filename"].ToString()));
                // created and modified are passed as the text from ToString, and the database
                // converts them back to datetime.
                parmsIns.Add(new SqlCeParameter("@CREATED", tbl.Rows[j]["created"].ToString()));
                parmsIns.Add(new SqlCeParameter("@MODIFIED", tbl.Rows[j]["modified"].ToString()));
            
                // This second pass tests the same condition as the first so that columns and @V
                // parameters line up one to one.
                for (int k = 0; k < intMon; k++)
                {
                    komoku = "K" + tbl1.Rows[k]["type_id"].ToString();
                    if (IsKomokuExistGridtbl(kyokaID, komoku))
                    {
                        // Parameter names use the row index k, e.g. @V0 and @V3, so skipped rows
                        // leave gaps but never repeat a name.
                        sqlInsert = sqlInsert + ", @V" + k;
                        parmsIns.Add(new SqlCeParameter("@V" + k, tbl1.Rows[k]["value"].ToString()));
                    }
                }
                sqlInsert += ")";

                using (SqlCeConnection cn = new SqlCeConnection (connectString))
                {
                    try
                    {
                        cn.Open();
                        SqlCeCommand cmd;
                            cmd = new SqlCeCommand(sqlInsert, cn);
                            foreach (var parm in parmsIns)
                            {
                                cmd.Parameters.Add(parm);
                            }
                            cmd.ExecuteNonQuery();
                    }
                    catch (SqlCeException ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        return -1;
                    }
                    finally
                    {
                        if (cn != null)
                        { cn.Close(); }
                    }
                }
            }

            return rtnHs;
        }
        //--------------------------------------------------------------------
        //** Gridを作成するテーブルを作る。
        //    列　ｔｙｐｅ＿ｉｄから串刺し列名を作成、グリッド記入要な
        //    ｒｏｗs　ｑｕｅｓｔｉｏｎから問題数の行作成　*********************
        public static int UppdateGridTbl(string kyokaID, string strQuestionID)
        {
            // Removes the GridTbl row of strQuestionID, then inserts a fresh GridTbl row for every
            // question whose uppdate flag is 1, clearing each flag after its row is written.
            // Returns 0, or -1 on the first SqlCeException.
            int rtnHs = 0;
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Propatys");

            SqlCeDataAdapter adapter;
            DataTable tbl = null;
            DataTable tblP = null;
            ///// GridTblを更新する  ***********
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                cn.Open();
                // The delete runs inside a transaction on this connection and is committed before
                // any question is read.
                SqlCeTransaction sqtran = cn.BeginTransaction();
       
                try
                {
                    string cmdStrInfo =
                        "DELETE FROM GridTbl WHERE id = @ID";
                        SqlCeCommand cmd;
                        cmd = new SqlCeCommand(cmdStrInfo, cn);
                        cmd.Parameters.Add(new SqlCeParameter("@ID", strQuestionID ?? ""));
                        cmd.ExecuteNonQuery();
                    sqtran.Commit();
                }
                catch (SqlCeException ex)
                {
                    sqtran.Rollback();
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return -1;
                }
                

            }
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // All flagged questions are rebuilt, not only strQuestionID.
                    string cmdStrInfo =
                        "SELECT * FROM questions WHERE uppdate = 1";
                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResultAllAddress, "Question");
                    tbl = dstResultAllAddress.Tables["Question"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            int intMon = 0;
            string strid = "";
            string sqlInsert;
            int i = tbl.Rows.Count;
            // Each flagged question gets its own connection and its own insert and flag reset, so
            // finished questions stay done if a later one fails.
            for (int j = 0; j < i; j++)
            {
                strid = tbl.Rows[j]["id"].ToString();

                using (SqlCeConnection cn = new SqlCeConnection(connectString))
                {
                    cn.Open();
                    SqlCeTransaction sqtran = cn.BeginTransaction();
                    try
                    {
                        string cmdStrInfo =
                            "SELECT * FROM property_values WHERE question_id = @QID";
                        adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                        adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", strid));
                        DataSet dstResultAllAdd1 = new DataSet();
                        adapter.Fill(dstResultAllAdd1, "Propertyv");

                        tblP = dstResultAllAdd1.Tables["Propertyv"];

                        // Column list and parameters are built exactly as in MakeGridTbl,
                        // including the IsKomokuExistGridtbl check.
                        sqlInsert = "INSERT INTO GridTbl (id, title, category_code, my_flg, filename, created, modified";
                        List<SqlCeParameter> parmsIns = new List<SqlCeParameter>();
                        intMon = tblP.Rows.Count;
                        string komoku = "";
                        for (int k = 0; k < intMon; k++)
                        {
                            komoku = "K" + tblP.Rows[k]["type_id"].ToString();
                            if (IsKomokuExistGridtbl(kyokaID, komoku))
                            {
                                sqlInsert = sqlInsert + ", " + komoku;
                            }
                        }
                        sqlInsert += ") VALUES (";
                        sqlInsert += "@ID, @TITLE, @CATEGORY, @MYFLG, @FILENAME, @CREATED, @MODIFIED";
                        parmsIns.Add(new SqlCeParameter("@ID", tbl.Rows[j]["id"]));
                        parmsIns.Add(new SqlCeParameter("@TITLE", tbl.Rows[j]["title"].ToString()));
                        parmsIns.Add(new SqlCeParameter("@CATEGORY", tbl.Rows[j]["category_code"].ToString()));
                        parmsIns.Add(new SqlCeParameter("@MYFLG", tbl.Rows[j]["my_flg"].ToString()));
                        parmsIns.Add(new SqlCeParameter("@FILENAME", tbl.Rows[j]["filename"].ToString()));
                        parmsIns.Add(new SqlCeParameter("@CREATED", tbl.Rows[j]["created"].ToString()));
                        parmsIns.Add(new SqlCeParameter("@MODIFIED", tbl.Rows[j]["modified"].ToString()));

                        for (int k = 0; k < intMon; k++)
                        {
                            komoku = "K" + tblP.Rows[k]["type_id"].ToString();
                            if (IsKomokuExistGridtbl(kyokaID, komoku))
                            {
                                sqlInsert = sqlInsert + ", @V" + k;
                                parmsIns.Add(new SqlCeParameter("@V" + k, tblP.Rows[k]["value"].ToString()));
                            }
                        }
                        sqlInsert += ")";
                        // The insert and the flag reset each run on a fresh connection of their
                        // own.
                        using (SqlCeConnection cn1 = new SqlCeConnection(connectString))
                        {
                                cn1.Open();
                                SqlCeCommand cmd;
                                cmd = new SqlCeCommand(sqlInsert, cn1);
                                foreach (var parm in parmsIns)
                                {
                                    cmd.Parameters.Add(parm);
                                }
                                cmd.ExecuteNonQuery();
                        }
                        using (SqlCeConnection cn2 = new SqlCeConnection(connectString))
                        {
                            cn2.Open();
                            SqlCeCommand cmd;
                            // Clearing uppdate right after each insert means a failure part way
                            // leaves only the remaining questions flagged for the next run.
                            cmdStrInfo = "UPDATE questions SET uppdate = Null WHERE id = @ID";

                            cmd = new SqlCeCommand(cmdStrInfo, cn2);
                            cmd.Parameters.Add(new SqlCeParameter("@ID", strid));
                            cmd.ExecuteNonQuery();
                        }
                        sqtran.Commit();
                    }
                    catch (SqlCeException ex)
                    {
                        sqtran.Rollback();
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        // The method stops at the first failed question; questions after it are
                        // not attempted.
                        return -1;
                    }
                    finally
                    {
                        if (cn != null)
                        { cn.Close(); }
                    }
                }
            }
            return rtnHs;
        }
        //--------------------------------------------------------------------
        //** Grid Table Read　****************************
        public static DataTable GetDataSetGrid(string kyokaID, string mondaiID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Grids");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    string cmdStrInfo =
                        "SELECT * FROM GridTbl ";
                    // Reads the GridTbl row of one question; null mondaiID is sent as "".
                    cmdStrInfo = cmdStrInfo + " WHERE id = @ID";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@ID", mondaiID ?? ""));

                    adapter.Fill(dstResultAllAddress, "Grid");
                    tbl = dstResultAllAddress.Tables["Grid"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }

        //** prints Table Read　****************************
        public static DataTable GetPrintDataSetGrid(string kyokaID, string printID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Prints");
            string mode = "";
            // printID ment is a mode marker rather than an id. It lists prints like a null
            // printID, but keeps only rows whose my_flg is 収録データ.
            if (printID == "ment")
            {
                mode = printID;
                printID = null;
            }
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    string cmdStrInfo =
                        "SELECT * FROM prints ";
                    // A real printID fetches that one print. Otherwise all prints are listed with
                    // some categories left out, sorted by title.
                    if (printID != null)
                    {
                        cmdStrInfo = cmdStrInfo + " WHERE id = @ID";
                    }
                    else
                    {
                        // Math leaves out category 1; every other subject leaves out categories
                        // whose first character is 1, 2, 3 or 4.
                        if (kyokaID == "Math")
                        {
                            cmdStrInfo += " WHERE category_code != N'1'";
                        }
                        else
                        {
                            cmdStrInfo += " WHERE SUBSTRING(category_code, 1, 1) NOT IN (N'1', N'2', N'3', N'4')";
                        }
                        // The my_flg filter is appended only in ment mode, joined with AND to the
                        // category filter.
                        if (mode == "ment")
                        {
                            cmdStrInfo += " AND my_flg = '収録データ'";
                        }
                    }
                    cmdStrInfo += " ORDER by title";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    if (printID != null)
                    {
                        adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@ID", printID));
                    }

                    adapter.Fill(dstResultAllAddress, "Print");
                    tbl = dstResultAllAddress.Tables["Print"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }

        //** prints Table Read　****************************
        public static DataTable GetPrintDataSetTag(string kyokaID, string strTag)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Prints");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    string cmdStrInfo =
                        "SELECT * FROM prints ";
                    // The parameter strTag hides the static field of the same name inside this
                    // method. It is matched against directory_code, the value
                    // UpdatePrintDirectoryCode writes.
                    cmdStrInfo = cmdStrInfo + " WHERE directory_code = @DCODE";
                    cmdStrInfo += " ORDER by title";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    // null is sent as "", which matches only prints with an empty directory code.
                    adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@DCODE", strTag ?? ""));

                    adapter.Fill(dstResultAllAddress, "Print");
                    tbl = dstResultAllAddress.Tables["Print"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }
        //** Prints Table Read(Grid用)　****************************
        public static DataTable GetPrintDataSetArengGrid(string kyokaID, string printID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Prints");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // Lists the questions of one print with their GridTbl title, my_flg and K1022
                    // value. The query fails if GridTbl has no K1022 column.
                    string cmdStrInfo =
                        "SELECT GridTbl.title, GridTbl.my_flg, GridTbl.K1022, print_list.question_id";
                    // The inner join keeps only list entries whose question has a GridTbl row;
                    // entries without one are left out of the result.
                    cmdStrInfo += " FROM print_list INNER JOIN GridTbl ON print_list.question_id = GridTbl.id";
                    cmdStrInfo = cmdStrInfo + " WHERE print_list.print_id = ";
                    cmdStrInfo = cmdStrInfo + "@PID";
                    cmdStrInfo += " ORDER BY print_list.sort";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@PID", printID ?? ""));

                    adapter.Fill(dstResultAllAddress, "Print");
                    tbl = dstResultAllAddress.Tables["Print"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }
        //** List　Table Read　****************************
        public static DataTable GetPrintListData(string kyokaID, string printID)
        {
            DataSet dstResultAllAddress = new DataSet("Prints");
            
            String connectString = GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    string cmdStrInfo =
                        "SELECT print_list.question_id, questions.title";
                    // Same listing as GetPrintDataSetArengGrid, but joined to questions, so it
                    // does not depend on GridTbl being built.
                    cmdStrInfo += " FROM print_list INNER JOIN questions ON print_list.question_id = questions.id";
                    cmdStrInfo = cmdStrInfo + " WHERE print_list.print_id = ";
                    cmdStrInfo = cmdStrInfo + "@PID";
                    cmdStrInfo += " ORDER BY print_list.sort";
                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@PID", printID ?? ""));

                    adapter.Fill(dstResultAllAddress, "Print");
                    tbl = dstResultAllAddress.Tables["Print"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }

        //** List　Table count　******************************
        public static int GetPrintListCount(string kyokaID, string printID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    int rtnHs;
                    string cmdQuery;
                    cn.Open();
                    // Counts how many questions a print lists; 0 also stands for a database error.
                    cmdQuery = "SELECT Count(*) FROM print_list ";
                    cmdQuery += " WHERE print_id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@ID", printID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    // Count(*) returns one integer row, so the cast is direct.
                    rtnHs = (int)cmd.ExecuteScalar();
                    return rtnHs;
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }

        }

        //** 教科　を設定するRepository　**************************
        public static void KyokaSave(string strDisp, string strCode)
        {
            // An empty display name or code leaves the setting untouched.
            if (strDisp == "" || strCode == "")
            {
                return;
            }
            String connectString = GetConnectString();
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    // Only an existing CurrentKyoka row is changed: contents gets the display name
                    // and value the code. If the row is missing, nothing is written.
                    cmdQuery = "UPDATE settings SET contents = @DISPNAME, value = @CONTENT Where name = 'CurrentKyoka'";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@DISPNAME", strDisp));
                    parms.Add(new SqlCeParameter("@CONTENT", strCode));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);

                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }

        //** Read Delet Templates_Names ******************

        public static void DeletTemplates_Names(string kyokaID, string strID, string strTabl)
        {
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    // strTabl names the table whose row with this id is deleted; only the id is a
                    // parameter.
                    cmdQuery = "DELETE FROM ";
                    cmdQuery += strTabl;
                    cmdQuery += " Where id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@ID", strID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);

                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }
        //** names Table Read Pathname　******************
        public static string GetNamesPath(string kyokaID, string inID)
        {
            string path;
            String connectString = GetConnectStringKyoka(kyokaID);
            
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Returns the stored path of one names row with {root} expanded; no row or a
                    // failed query gives null.
                    string cmdQuery = "SELECT path FROM names WHERE id = @ID";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@ID", inID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        path = null;
                    }
                    else
                    {
                        path = (string)objv;
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    path = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            // The same {root} expansion as GetPathName, so stored paths follow the current root.
            if (!string.IsNullOrEmpty(path))
            {
                string drivePath1;
                drivePath1 = GetSysavelRoot();
                path = path.Replace("{root}", drivePath1);
            }
            return path;
        }

        //** templates Table Read Template　******************
        public static string GetQTemplatePath(string kyokaID, string templateTitle)
        {
            string path;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Looks up a template path by title rather than id; the first match wins when
                    // titles repeat.
                    string cmdQuery = "SELECT path FROM templates WHERE title = @TITLE";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", templateTitle ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        path = null;
                    }
                    else
                    {
                        path = (string)objv;
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    path = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            if (!string.IsNullOrEmpty(path))
            {
                string drivePath1;
                drivePath1 = GetSysavelRoot();
                path = path.Replace("{root}", drivePath1);
            }
            return path;
        }
        //** names Table Read Pathname　******************
        public static string GetQNameColumnPath(string kyokaID, string nameColumnTitle)
        {
            string path;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Looks up a names path by title; returns null when nothing matches.
                    string cmdQuery = "SELECT path FROM names WHERE title = @TITLE";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", nameColumnTitle ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        path = null;
                    }
                    else
                    {
                        path = (string)objv;
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    path = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            if (!string.IsNullOrEmpty(path))
            {
                string drivePath1;
                drivePath1 = GetSysavelRoot();
                path = path.Replace("{root}", drivePath1);
            }
            return path;
        }
        //** names Table Read name ID　******************
        public static string GetPNamesID(string kyokaID, string printNameColumn)
        {
            string id;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Name id by title; failures are not shown, so ExcelPrintSave can report a
                    // missing name with its own message.
                    string cmdQuery = "SELECT id FROM names WHERE title = @TITLE";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", printNameColumn ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        id = null;
                    }
                    else
                    {
                        rId = (Int32)objv;
                        id = rId.ToString();
                    }
                }
                catch (SqlCeException)
                {
                    // A database error gives the same null as a missing title.
                    id = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return id;
        }

        //** templates Table Read　******************
        public static string GetPTemplateID(string kyokaID, string printTemplate)
        {
            string id;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Template id by title, silent on failure like GetPNamesID; ExcelPrintSave
                    // stores whatever comes back.
                    string cmdQuery = "SELECT id FROM templates WHERE title = @TITLE";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", printTemplate ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        id = null;
                    }
                    else
                    {
                        rId = (Int32)objv;
                        id = rId.ToString();
                    }
                }
                catch (SqlCeException)
                {
                    id = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return id;
        }

        //** print_list Table Save Question　******************************
        public static int WritePrintList (string kyokaID, 
            string printID, string questionID, int sort)
        {
            int rtnHs = 0;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    // Appends one list entry. Nothing checks for an existing print and question
                    // pair, so callers control duplicates.
                    cmdQuery = "INSERT INTO print_list (print_id, sort, question_id, created, modified) \r\n" +
                       "VALUES (@PID, @SORT, @QID, @CREATED, @MODIFIED)";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                    parms2.Add(new SqlCeParameter("@PID", printID));
                    // sort comes from the caller and is the order GetPrintListData and
                    // GetPrintDataSetArengGrid return entries in.
                    parms2.Add(new SqlCeParameter("@SORT", sort));
                    parms2.Add(new SqlCeParameter("@QID", questionID));
                    parms2.Add(new SqlCeParameter("@CREATED", System.DateTime.Now));
                    parms2.Add(new SqlCeParameter("@MODIFIED", System.DateTime.Now));
                    foreach (var parm in parms2)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }

        //** prints Table Delete　******************************
        public static int DeletePrint(string kyokaID, string printID)
        {
            int rtnHs = 0;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    // Removes only the prints row; its print_list entries are removed separately
                    // by DeletePrintList.
                    cmdQuery = "DELETE FROM prints  \r\n" +
                       "WHERE id = @PID";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                    parms2.Add(new SqlCeParameter("@PID", printID));
                    foreach (var parm in parms2)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }//------------------------------------------------------------------

        //** print_list Table Delete　******************************
        public static int DeletePrintList(string kyokaID, string printID)
        {
            int rtnHs = 0;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    // Removes every list entry of the print, leaving the prints row itself in
                    // place.
                    cmdQuery = "DELETE FROM print_list  \r\n" +
                       "WHERE print_id = @PID";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                    parms2.Add(new SqlCeParameter("@PID", printID));
                    foreach (var parm in parms2)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }//-----------------------------------------------------------------

        //** prints Table Taitle　******************
        public static string GetPrintIDFromTitle(string kyokaID, string printTitle)
        {
            string id;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Print id by title; the first match wins and null means no print has this
                    // title.
                    string cmdQuery = "SELECT id FROM prints WHERE title = @TITLE";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", printTitle ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        id = null;
                    }
                    else
                    {
                        rId = (Int32)objv;
                        id = rId.ToString();
                    }
                }
                catch (SqlCeException)
                {
                    id = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return id;
        }

        //** プリントフォームマスターのディレクトリコードを更新する ********
        public static int UpdatePrintDirectoryCode(string strKyokaID, string strDirCode, string strID)
        {
            int rtnHs = 0;
            // An empty directory code or id returns -1 before any database access; a null id
            // passes this test and is sent as "".
            if (strDirCode == "" || strID == "")
            {
                return -1;
            }

            String connectString = GetConnectStringKyoka(strKyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    cmdQuery = "UPDATE prints SET directory_code = @DCODE Where id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@DCODE", strDirCode));
                    parms.Add(new SqlCeParameter("@ID", strID ?? ""));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }
        //** Prints Table Taitle　******************
        public static string GetPrintTitleFromID(string kyokaID, string printID)
        {
            string name;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Despite the method name, this returns the filename column of the print, not
                    // its title; null when missing or on error.
                    string cmdQuery = "SELECT filename FROM prints WHERE id = @ID";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@ID", printID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        name = null;
                    }
                    else
                    {
                        name = objv.ToString();
                    }
                }
                catch (SqlCeException)
                {
                    name = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return name;
        }

        //** prints Table Taitle　******************
        public static string GetPrintCategoryCodeFromID(string kyokaID, string printID)
        {
            string fileName;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Returns the category code as text; null when the print is missing or the
                    // query fails.
                    string cmdQuery = "SELECT category_code FROM prints WHERE id = @ID";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@ID", printID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        fileName = null;
                    }
                    else
                    {
                        fileName = objv.ToString();
                    }
                }
                catch (SqlCeException)
                {
                    fileName = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return fileName;
        }

        //** プリントタイトル重複チェック ******************
        public static string IsPrintTitleDuplicat(string kyokaID, string printTitle)
        {
            string fileName;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Returns the filename of a print that already has this title, or null when
                    // the title is free; a failed query also reads as free.
                    string cmdQuery = "SELECT filename FROM prints WHERE title = @TITLE";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", printTitle ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        fileName = null;
                    }
                    else
                    {
                        fileName = (string)objv;
                    }
                }
                catch (SqlCeException)
                {
                    fileName = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return fileName;
        }

        //** 問題がカレントの教科プリントで使われているか調べる。*************
        public static bool IsQuestionUsedInPrints(string kyokaID, string QuestionID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            bool rtnHs = false;
            
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    int objCount;
                    cn.Open();
                    // True when any print_list entry references the question.
                    string cmdQuery = "SELECT Count(*) FROM print_list WHERE question_id = @QID";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@QID", QuestionID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        rtnHs = false;
                    }
                    else
                    {
                        objCount = (int)objv;
                        if (objCount > 0)
                        {
                            rtnHs = true;
                        }
                        else
                        {
                            rtnHs = false;
                        }
                    }
                }
                catch (SqlCeException)
                {
                    // A database error is treated as not used, with no message.
                    rtnHs = false;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }
        //** 問題形題重複チェック ******************
        public static string IsQuestionTitleDuplicat(string kyokaID, string strTitle)
        {
            string fileName;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Returns the filename of a question with this title, or null when the title
                    // is free or the query fails.
                    string cmdQuery = "SELECT filename FROM questions WHERE title = @TITLE";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", strTitle ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        fileName = null;
                    }
                    else
                    {
                        fileName = (string)objv;
                        
                    }
                }
                catch (SqlCeException)
                {
                    fileName = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return fileName;
        }

        //** プリントタイトル重複チェック ******************
        public static string GetQuestionIDFromTitle(string kyokaID, string questionTitle)
        {
            string id;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    Int32 rId;
                    cn.Open();
                    // Question id by title; the first match wins when titles repeat.
                    string cmdQuery = "SELECT id FROM questions WHERE title = @TITLE";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", questionTitle ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        id = null;
                    }
                    else
                    {
                        rId = (Int32)objv;
                        id = rId.ToString();
                    }
                }
                catch (SqlCeException)
                {
                    id = null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
           return id;
        }

        //** questiones Table Delete　******************************
        public static int DeleteQuestion(string kyokaID, string QuestionID)
        {
            int rtnHs = 0;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    // Removes only the questions row; DeleteQuestionList removes its GridTbl row
                    // and property values.
                    cmdQuery = "DELETE FROM questions  \r\n" +
                       "WHERE id = @PID";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                    parms2.Add(new SqlCeParameter("@PID", QuestionID));
                    foreach (var parm in parms2)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }//------------------------------------------------------------------

        //** Gritblを削除 *********************
        public static int DeleteQuestionList(string kyokaID, string QuestionID)
        {
            int rtnHs = 0;
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    SqlCeCommand cmd;
                    // GridTbl and property_values are cleared for the question on one connection,
                    // in that order.
                    cmdQuery = "DELETE FROM GridTbl  \r\n" +
                       "WHERE id = @PID";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    List<SqlCeParameter> parms2 = new List<SqlCeParameter>();
                    parms2.Add(new SqlCeParameter("@PID", QuestionID));
                    foreach (var parm in parms2)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                    // If the GridTbl delete throws, this second delete does not run and the
                    // property values remain.
                    cmdQuery = "DELETE FROM property_values  \r\n" +
                       "WHERE question_id = @PID";
                    cmd = new SqlCeCommand(cmdQuery, cn);
                    parms2 = new List<SqlCeParameter>();
                    parms2.Add(new SqlCeParameter("@PID", QuestionID));
                    foreach (var parm in parms2)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return rtnHs;
            }
        }//-------------------------------------------------------------

        //** 問題がマイデータであるか調べる。
        public static bool IsMyMondai(string kyokaID, string mondaiID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            // The "10001" default is kept if the query fails.
            string strFlg = "10001";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Only my_flg equal to マイデータ counts as user data; imported rows carry 収録データ
                    // and a missing question yields "".
                    string cmdQuery = "SELECT my_flg FROM questions Where ID = @ID";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@ID", mondaiID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        strFlg = "";
                    }
                    else
                    {
                        strFlg = objv.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            // The comparison is exact, so any other text, including the empty string, gives false.
            if (strFlg == "マイデータ")
            { 
                return true;
            }
            return false;
        }

        //** プリントがマイデータであるか調べる。
        public static bool IsMyPrint(string kyokaID, string printID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            string strFlg = "";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    cn.Open();
                    // Same test as IsMyMondai, on the prints table; a missing print or a failed
                    // query gives false.
                    string cmdQuery = "SELECT my_flg FROM prints Where ID = @ID";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@ID", printID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value || objv == null)
                    {
                        strFlg = "";
                    }
                    else
                    {
                        strFlg = objv.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            if (strFlg == "マイデータ")
            {
                return true;
            }
            return false;
        }
        //** 使っているパソコンの光学ドライブ転送ディレクトリを取得 *********
        public static string GetDrive()
        {
            String drive = null;
            // Each entry is a root path such as C:\, and its first character is the drive letter.
            string[] MyDrive = Environment.GetLogicalDrives();
            foreach (string p in MyDrive)
            {
                // Only the drive letter is passed to DriveInfo, which accepts a letter alone.
                DriveInfo MyDriveInfo = new DriveInfo(p.Substring(0, 1));
                // Every CD-ROM drive overwrites the previous hit, so the last one in
                // GetLogicalDrives order wins. Example: D and E both optical returns E; no optical
                // drive returns null.
                if (MyDriveInfo.DriveType == DriveType.CDRom)
                {
                    drive = p.Substring(0, 1);
                }
            }

            return drive;
        }
        //** 用件定義書にある項目がGridに存在しているかを返す。 */
        public static Boolean IsKomokuExistGridtbl(string kyokaID, string komokuMei)
        { 
            
            // Decides whether GridTbl takes column komokuMei. It reads GridTbl rows with id below
            // 10100 and returns true when any come back; only an empty result is checked against
            // the column names. A failed read leaves tbl null and returns false.
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("gridtbls");
            Boolean rtnHs = false;
            SqlCeDataAdapter adapter;
            DataTable tbl = null;
            
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // Each call opens a connection and reads these rows again; nothing is cached
                    // between calls.
                    string cmdStrInfo =
                        "Select * FROM GridTbl WHERE (id < 10100)";
                    //問題データー（しゅうろデーた）のみ
                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResultAllAddress, "gridtbl");
                    tbl = dstResultAllAddress.Tables["gridtbl"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    rtnHs = false;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            // Any returned row gives true before komokuMei is looked at.
            if ((tbl != null) && (tbl.Rows.Count > 0))
            {
                return true;
            }
            //** 収録データーが無い場合はカラムを調べる
            if ((tbl != null) && (tbl.Rows.Count == 0))
            {
                // With zero rows the adapter still fills the schema, so the column list matches
                // GridTbl even though no data came back.
                foreach (DataColumn col in tbl.Columns)
                {
                    if (komokuMei == col.ColumnName)
                    {
                        rtnHs = true;
                    }
                }
            }
            return rtnHs;
        }
        ///////////////////////////////////////////////////////////////////////
        //** シリーズ分類ポロパティ読み込み **************
        public static DataTable GetDataSetSeriesPropaty(string kyokaID, string swSchool)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Propatys");
            SqlCeDataAdapter adapter;
            DataTable tbl = null;
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // Lists series rows for one school marked instal = 1, the flag SetSeriesBunrui
                    // sets during property import, ordered by sort. Returns null on error.
                    string cmdStrInfo =
                        "SELECT * FROM series ";
                    cmdStrInfo = cmdStrInfo + " WHERE school = @SCHOOL";
                    cmdStrInfo +=  " AND instal = 1";
                    cmdStrInfo += " ORDER BY sort";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@SCHOOL", swSchool ?? ""));

                    adapter.Fill(dstResultAllAddress, "Propaty");
                    tbl = dstResultAllAddress.Tables["Propaty"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return tbl;
        }
        ///////////////////////////////////////////////////////////////////////
        //** Gritblにメイドデータのデーターを追加する。 *********************
        public static int AddGridTbl(string kyokaID)
        {
            // Copies every question flagged uppdate = 1 into GridTbl and then clears all flags.
            // Returns 0, or -1 at the first SqlCeException.
            int rtnHs = 0;
            int intCount =0;
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Propatys");

            SqlCeDataAdapter adapter;
            DataTable tblQ = null;
            DataTable tblP = null;
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                cn.Open();
                try
                {
                    // Rows of every flagged question are deleted first, so the inserts below do
                    // not duplicate ids already in GridTbl.
                    string cmdStrInfo = "DELETE FROM GridTbl WHERE id IN (SELECT id FROM questions WHERE uppdate = 1)";
                        SqlCeCommand cmd;
                        cmd = new SqlCeCommand(cmdStrInfo, cn);

                        cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            //** 問題を読み、GridTblに書き込む

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // The flagged set read here is the same set the delete above targeted, since
                    // nothing clears flags in between.
                    string cmdStrInfo =
                        "SELECT * FROM questions Where uppdate = 1";
                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResultAllAddress, "Question");

                    tblQ = dstResultAllAddress.Tables["Question"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            // tblQ is null only when the read failed, and that path has already returned -1.
            intCount = tblQ.Rows.Count;
            //** 問題データーのリピート開始 ************************

            for (int j = 0; j < intCount; j++)
            {
                string strQID = tblQ.Rows[j]["id"].ToString();

                using (SqlCeConnection cn = new SqlCeConnection(connectString))
                {
                    //** プロパティーを読み込む　***************
                    try
                    {
                        cn.Open();
                        string cmdStrInfo =
                            "SELECT * FROM property_values WHERE question_id = @QID";
                        adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                        adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", strQID));
                        DataSet dstResultAllAdd1 = new DataSet();
                        adapter.Fill(dstResultAllAdd1, "Propertyv");

                        tblP = dstResultAllAdd1.Tables["Propertyv"];
                    }
                    catch (SqlCeException ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        return -1;
                    }
                    finally
                    {
                        if (cn != null)
                        { cn.Close(); }
                    }
                }
                //**プロパティーをGridに収める
                string sqlInsert = "INSERT INTO GridTbl (id, title, category_code, my_flg, filename, created, modified";
                // Column list and parameters follow the same two-pass rule as MakeGridTbl, keeping
                // K columns and @V parameters aligned.
                List<SqlCeParameter> parmsIns = new List<SqlCeParameter>();
                int intMon = tblP.Rows.Count;
                string komoku = "";
                for (int k = 0; k < intMon; k++)
                {
                    komoku = "K" + tblP.Rows[k]["type_id"].ToString();
                    // A property whose column is refused is left out of the row rather than
                    // failing the insert.
                    if (IsKomokuExistGridtbl(kyokaID, komoku))
                    {
                        sqlInsert = sqlInsert + ", " + komoku;
                    }
                }
                sqlInsert += ") VALUES (";
                sqlInsert += "@ID, @TITLE, @CATEGORY, @MYFLG, @FILENAME, @CREATED, @MODIFIED";
                parmsIns.Add(new SqlCeParameter("@ID", tblQ.Rows[j]["id"]));
                parmsIns.Add(new SqlCeParameter("@TITLE", tblQ.Rows[j]["title"].ToString()));
                parmsIns.Add(new SqlCeParameter("@CATEGORY", tblQ.Rows[j]["category_code"].ToString()));
                parmsIns.Add(new SqlCeParameter("@MYFLG", tblQ.Rows[j]["my_flg"].ToString()));
                parmsIns.Add(new SqlCeParameter("@FILENAME", tblQ.Rows[j]["filename"].ToString()));
                parmsIns.Add(new SqlCeParameter("@CREATED", tblQ.Rows[j]["created"].ToString()));
                parmsIns.Add(new SqlCeParameter("@MODIFIED", tblQ.Rows[j]["modified"].ToString()));

                for (int k = 0; k < intMon; k++)
                {
                    komoku = "K" + tblP.Rows[k]["type_id"].ToString();
                    if (IsKomokuExistGridtbl(kyokaID, komoku))
                    {
                        sqlInsert = sqlInsert + ", @V" + k;
                        parmsIns.Add(new SqlCeParameter("@V" + k, tblP.Rows[k]["value"].ToString()));
                    }
                }
                sqlInsert += ")";
                //** Gridテーブルの作成 ********************

                using (SqlCeConnection cn = new SqlCeConnection(connectString))
                {
                    try
                    {
                        cn.Open();
                        SqlCeCommand cmd;
                        cmd = new SqlCeCommand(sqlInsert, cn);
                        foreach (var parm in parmsIns)
                        {
                            cmd.Parameters.Add(parm);
                        }
                        cmd.ExecuteNonQuery();
                    }
                    catch (SqlCeException ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        // Returning here skips the final flag reset, so every flagged question
                        // stays flagged, and the next call deletes and re-inserts them all.
                        return -1;
                    }
                    finally
                    {
                        if (cn != null)
                        { cn.Close(); }
                    }
                }
            }

            //** Uppdateフラグを更新する  ***********
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // Flags are cleared in one statement, only after every insert succeeded.
                    string cmdStrInfo = "UPDATE questions SET uppdate = Null WHERE uppdate =1";
                    SqlCeCommand cmd;
                    cmd = new SqlCeCommand(cmdStrInfo, cn);

                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
            return rtnHs;
        }
        ///////////////////////////////////////////////////////////////////////
        //**指定されたテーブルの削除 ************************

        public static void DeleteTables (string dbFilename)
        {
            // Takes a database file path rather than a subject id. Empties GridTbl,
            // property_values, questions, print_list and prints in that order; a failure stops the
            // sequence with the earlier tables already emptied.
            var connectString = "Data Source=" + dbFilename + ";Password=;Persist Security Info=False";

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // The delete has no filter, so every row goes, imported and user data alike.
                    string cmdStrInfo = "delete from GridTbl";
                    SqlCeCommand cmd;
                    cmd = new SqlCeCommand(cmdStrInfo, cn);
                    cmd.ExecuteNonQuery();
                    cmdStrInfo = "delete from property_values";
                    cmd = new SqlCeCommand(cmdStrInfo, cn);
                    cmd.ExecuteNonQuery();
                    cmdStrInfo = "delete from questions";
                    cmd = new SqlCeCommand(cmdStrInfo, cn);
                    cmd.ExecuteNonQuery();
                    cmdStrInfo = "delete from print_list";
                    cmd = new SqlCeCommand(cmdStrInfo, cn);
                    cmd.ExecuteNonQuery();
                    cmdStrInfo = "delete from prints";
                    cmd = new SqlCeCommand(cmdStrInfo, cn);
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////
        //* メンテナンス用*
        //** questions Table Read　****************************
        public static DataTable GetDataSetQuestions(string kyokaID, string mondaiID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Grids");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // Reads the full questions row of one id, used for maintenance screens.
                    string cmdStrInfo =
                        "SELECT * FROM questions ";
                    cmdStrInfo = cmdStrInfo + " WHERE id = @ID";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@ID", mondaiID ?? ""));

                    adapter.Fill(dstResultAllAddress, "Grid");
                    tbl = dstResultAllAddress.Tables["Grid"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }

        //** property_valuas Table Read　****************************
        public static DataTable GetDataSetProperty(string kyokaID, string mondaiID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Grids");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // Reads all property values of one question, one row per property type.
                    string cmdStrInfo =
                        "SELECT * FROM property_values ";
                    cmdStrInfo = cmdStrInfo + " WHERE question_id = @QID";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", mondaiID ?? ""));

                    adapter.Fill(dstResultAllAddress, "Grid");
                    tbl = dstResultAllAddress.Tables["Grid"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }
        ///////シリーズ種ののデフォールトを差分問題にする。　////////
        public static void UpdateSashibunrui(string kyokaID, string mojiretu)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            string strQ;
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    // Writes mojiretu as input_option of the property type with id 1005 only; null
                    // is written as "".
                    strQ = "UPDATE property_types SET input_option = @OPTION WHERE id = 1005";
                    SqlCeCommand cmd;
                    cmd = new SqlCeCommand(strQ, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@OPTION", mojiretu ?? ""));
                    cmd.ExecuteNonQuery();

                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);

                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }
        ///////////////////////////////////////////////////////////////////////
        //** file　Table Save　*****************************************************
        public static void KoshinbiUpdate (string strKyokaID, string strQuestionID)
        {
            // Empty ids return without work; null ids pass this test.
            if (strKyokaID == "" || strQuestionID == "")
            {
                return;
            }

            String connectString = GetConnectStringKyoka(strKyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    // Stamps the current time as modified on the GridTbl row and then the
                    // questions row of one question, keeping the two copies in step.
                    cmdQuery = "UPDATE GridTbl SET modified = @MODIFI Where id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);

                    List<SqlCeParameter> parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@MODIFI", System.DateTime.Now));
                    parms.Add(new SqlCeParameter("@ID", strQuestionID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                    
                    // A fresh DateTime.Now is taken for this second update, so the two stamps can
                    // differ slightly.
                    cmdQuery = "UPDATE questions SET modified = @MODIFI Where id = @ID";

                    cmd = new SqlCeCommand(cmdQuery, cn);

                    parms = new List<SqlCeParameter>();
                    parms.Add(new SqlCeParameter("@MODIFI", System.DateTime.Now));
                    parms.Add(new SqlCeParameter("@ID", strQuestionID));
                    foreach (var parm in parms)
                    {
                        cmd.Parameters.Add(parm);
                    }
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);

                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }
        //** grid 見本用*
        //** grid Table Read　****************************
        public static DataTable GetGridTableMydata(string strConn)
        {
            DataSet dstResult = new DataSet("Update");

            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // Takes a full connection string, so it can read a repository other than the
                    // current one. id above 200000 selects the band GetMondaiID2 hands out from
                    // 200001 when myFlag is not 1.
                    string cmdStrInfo =
                        "SELECT * FROM GridTbl WHERE (id > 200000)";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResult, "Text");
                    tbl = dstResult.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }
        ///////////////////////////////////////////////////////////////////////
        //** Mondai Table Read　****************************
        public static DataTable GetMondaiMydata(string strConn)
        {
            DataSet dstResult = new DataSet("Update");

            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // Same id band as GetGridTableMydata, read from questions.
                    string cmdStrInfo =
                        "SELECT * FROM questions WHERE (id > 200000)";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResult, "Text");
                    tbl = dstResult.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }
        ///////////////////////////////////////////////////////////////////////
        //** Mondai Table Read　****************************
        public static DataTable GetPropertyMydata(string strConn)
        {
            DataSet dstResult = new DataSet("Update");

            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // property_values rows are selected by question_id in the same band, so they
                    // match the questions returned by GetMondaiMydata.
                    string cmdStrInfo =
                        "SELECT * FROM property_values WHERE (question_id > 200000)";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResult, "Text");
                    tbl = dstResult.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }
        ///////////////////////////////////////////////////////////////////////
        //** prints Table Read　****************************
        public static DataTable GetPrintsMydata(string strConn)
        {
            DataSet dstResult = new DataSet("Update");

            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // Prints in the band above 200000, numbered by GetPrintID2 when myFlag is not
                    // 1.
                    string cmdStrInfo =
                        "SELECT * FROM prints WHERE (id > 200000)";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResult, "Text");
                    tbl = dstResult.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }
        ///////////////////////////////////////////////////////////////////////
        //** print_list Table Read　****************************
        public static DataTable GetPrintListMydata(string strConn)
        {
            DataSet dstResult = new DataSet("Update");

            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;

                try
                {
                    cn.Open();
                    // List entries are selected by print_id, so they follow the prints from
                    // GetPrintsMydata.
                    string cmdStrInfo =
                        "SELECT * FROM print_list WHERE (print_id > 200000)";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResult, "Text");
                    tbl = dstResult.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
                return tbl;
            }
        }
        ///////////////////////////////////////////////////////////////////////
        //** mondai count　******************************
        public static int GetQuestionsCount(string kyokaID, string mondaiID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    int rtnHs=0;
                    cn.Open();
                    string cmdQuery;
                    // Count(*) always returns a value, so the DBNull branch is not reached in
                    // practice; 0 also stands for a database error.
                    cmdQuery = "SELECT Count(*) FROM questions ";
                    cmdQuery = cmdQuery + " WHERE id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@ID", mondaiID ?? ""));
                    objv = cmd.ExecuteScalar();
                    // Non-zero means the question exists; duplicates by id would give a count
                    // above 1.
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = 0;
                    }
                    else
                    {
                        rtnHs = (int)objv;
                    }
                    return rtnHs;
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }

        }
        ///////////////////////////////////////////////////////////////////////
        //** gridtbl count　******************************
        public static int GetGridTblCount(string kyokaID, string mondaiID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    int rtnHs = 0;
                    cn.Open();
                    string cmdQuery;
                    // Counts GridTbl rows for one id, e.g. to see whether a question has been
                    // copied into the grid yet.
                    cmdQuery = "SELECT Count(*) FROM GridTbl ";
                    cmdQuery = cmdQuery + " WHERE id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@ID", mondaiID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = 0;
                    }
                    else
                    {
                        rtnHs = (int)objv;
                    }
                    return rtnHs;
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }

        }
        ///////////////////////////////////////////////////////////////////////
        //** printss count　******************************
        public static int GetPrintsCount(string kyokaID, string printID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    Object objv;
                    int rtnHs = 0;
                    cn.Open();
                    string cmdQuery;
                    // Counts prints with one id; 0 means missing or a database error.
                    cmdQuery = "SELECT Count(*) FROM prints ";
                    cmdQuery = cmdQuery + " WHERE id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@ID", printID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = 0;
                    }
                    else
                    {
                        rtnHs = (int)objv;
                    }
                    return rtnHs;
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }

        }
        ///////////////////////////////////////////////////////////////////////
        
        //** property count　******************************
        public static int GetPropertyCount(string kyokaID, string mondaiID, string typeID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    int rtnHs = 0;
                    Object objv;
                    cn.Open();
                    string cmdQuery;
                    // Counts property rows for one question and type; PropertySave keeps this at 0
                    // or 1.
                    cmdQuery = "SELECT Count(*) FROM property_values";
                    cmdQuery = cmdQuery + " WHERE question_id = @QID";
                    cmdQuery = cmdQuery+  " AND type_id = @TYPEID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@QID", mondaiID ?? ""));
                    cmd.Parameters.Add(new SqlCeParameter("@TYPEID", typeID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = 0;
                    }
                    else
                    {
                        rtnHs = (int)objv;
                    }
                    return rtnHs;
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }

        }
        ///////////////////////////////////////////////////////////////////////
        //** printlist count　******************************
        public static int GetPrintListCount(string kyokaID, string printID, string mondaiID )
        {
            String connectString = GetConnectStringKyoka(kyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    int rtnHs = 0;
                    Object objv;
                    cn.Open();
                    string cmdQuery;
                    // This overload counts entries of one question in one print, e.g. to test
                    // membership before WritePrintList.
                    cmdQuery = "SELECT Count(*) FROM print_list";
                    cmdQuery = cmdQuery + " WHERE print_id = @PID";
                    cmdQuery = cmdQuery + " AND question_id = @QID";

                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@PID", printID ?? ""));
                    cmd.Parameters.Add(new SqlCeParameter("@QID", mondaiID ?? ""));
                    objv = cmd.ExecuteScalar();
                    if (objv == System.DBNull.Value)
                    {
                        rtnHs = 0;
                    }
                    else
                    {
                        rtnHs = (int)objv;
                    }
                    return rtnHs;
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }

        }

        /////////////////////////////////////////////////////////////////
        ///////////// Repository　Series Update //////////////////
        public static  void SetSeriesBunrui(string kyokaID, string strBunrui)
        {
            // Only the empty string is rejected. A null value falls through and is sent as "".
            if (strBunrui == "")
            {
                return;
            }
            String connectString = GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                try
                {
                    cn.Open();
                    string cmdQuery;
                    // Marks the series whose keyid equals strBunrui as installed; an unknown keyid
                    // updates nothing.
                    cmdQuery = "UPDATE series SET instal = 1 Where keyid = @KEYID";
                    SqlCeCommand cmd = new SqlCeCommand(cmdQuery, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@KEYID", strBunrui ?? ""));
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);

                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }
        //////////////////////////////////////////////////////////
        //** 保存フォルダー取得 */
        public static string GetSaveFolder(string mondaiID)
        {
            string strFol;
            // Builds a thousand-bucket folder name from the digits after the first. A second digit
            // of 0 uses the third digit alone, otherwise the second and third. Example: 10234
            // gives 2000 and 123456 gives 23000. The id needs at least three characters.
            if (mondaiID.Substring(1, 1) == "0")
            {
                strFol = mondaiID.Substring(2, 1) + "000";
            }
            else
            {
                strFol = mondaiID.Substring(1, 2) + "000";
            }
            return strFol;

        }
        //////////////////////////////////////////////////////
        //** 保存フォルダー取得 */
        public static string GetSaveFolder_New(string mondaiID)
        {
            string strFol = "";

            int iCnt = mondaiID.Length;
            // Ids longer than six characters get a two-level folder: 20 plus the first two
            // characters, a backslash, then the next two characters followed by 000.
            if (iCnt > 6)
            {
                strFol = "20" + mondaiID.Substring(0, 2) +"\\" + mondaiID.Substring(2, 2) + "000";
            }
            else
            {
                // Ids of six characters or fewer follow the same rule as GetSaveFolder.
                if (mondaiID.Substring(1, 1) == "0")
                {
                    strFol = mondaiID.Substring(2, 1) + "000";
                }
                else
                {
                    strFol = mondaiID.Substring(1, 2) + "000";
                }
            }
            return strFol;

        }
        ///////////////////////////////////////////////////////////////////////

        //** タイトル３桁転換版　********************************
        public static void Title3ketaQuestions(string kyokaID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Update");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;
                string strData = "";
                int intNum = 0;

                try
                {
                    cn.Open();
                    // Pads a one- or two-character numeric suffix after the last underscore of
                    // each question title to three digits, writing changed titles back on the same
                    // connection.
                    string cmdStrInfo = "SELECT id, title FROM questions";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResultAllAddress, "Text");
                    tbl = dstResultAllAddress.Tables["Text"];
                    int i = tbl.Rows.Count;
                    string strID = "";
                    string strTitle = "";
                    string strTitle1 = "";
                    string strSQL = "";
                    //** 問題データーのリピート開始 ************************
                    for (int j = 0; j < i; j++)
                    {
                        strID = tbl.Rows[j]["id"].ToString();
                        strTitle = tbl.Rows[j]["title"].ToString();
                        int lastIndex;
                        // A title with no underscore, or whose only underscore is the first
                        // character, is skipped.
                        lastIndex = strTitle.LastIndexOf("_");
                        if (lastIndex > 0)
                        {
                            strData = strTitle.Substring(lastIndex + 1);
                            // Suffixes of three or more characters are left alone. Example:
                            // Abc_123 is unchanged, Abc_ has an empty suffix that fails to parse.
                            if (strData.Length <= 2)
                            {
                                // TryParse accepts a sign, so a suffix of -1 becomes -001.
                                if (int.TryParse(strData, out intNum))
                                {
                                    // Example: Abc_7 becomes Abc_007 and Abc_12 becomes Abc_012.
                                    strTitle1 = strTitle.Substring(0, lastIndex + 1) + intNum.ToString("000");
                                    strSQL = "UPDATE questions SET title = @TITLE Where id = @ID";
                                    SqlCeCommand cmd;
                                    cmd = new SqlCeCommand(strSQL, cn);
                                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", strTitle1));
                                    cmd.Parameters.Add(new SqlCeParameter("@ID", strID));
                                    cmd.ExecuteNonQuery();
                                    // Each command is disposed after use; the loop works from the
                                    // table already in memory, so the updates do not disturb it.
                                    cmd.Dispose();
                                }
                            }
                        }
                    }
                        
                    
                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }
        ///////////////////////////////////////////////////////////////////////
        //** タイトル転換ｇｒｉｄ版　********************************
        public static void Title3ketaGrid(string kyokaID)
        {
            String connectString = GetConnectStringKyoka(kyokaID);
            DataSet dstResultAllAddress = new DataSet("Update");

            using (SqlCeConnection cn = new SqlCeConnection(connectString))
            {
                SqlCeDataAdapter adapter;
                DataTable tbl = null;
                string strData = "";
                int intNum = 0;

                try
                {
                    cn.Open();
                    // Same padding applied to GridTbl titles; running both methods keeps question
                    // and grid titles in agreement.
                    string cmdStrInfo = "SELECT id, title FROM GridTbl";

                    adapter = new SqlCeDataAdapter(cmdStrInfo, cn);
                    adapter.Fill(dstResultAllAddress, "Text");
                    tbl = dstResultAllAddress.Tables["Text"];
                    int i = tbl.Rows.Count;
                    string strID = "";
                    string strTitle = "";
                    string strTitle1 = "";
                    string strSQL = "";
                    //** 問題データーのリピート開始 ************************
                    for (int j = 0; j < i; j++)
                    {
                        strID = tbl.Rows[j]["id"].ToString();
                        strTitle = tbl.Rows[j]["title"].ToString();
                        int lastIndex;
                        lastIndex = strTitle.LastIndexOf("_");
                        // Same rule as Title3ketaQuestions: last underscore after position zero,
                        // then a suffix of at most two characters that parses as an integer.
                        if (lastIndex > 0)
                        {
                            strData = strTitle.Substring(lastIndex + 1);
                            if (strData.Length <= 2)
                            {
                                if (int.TryParse(strData, out intNum))
                                {
                                    strTitle1 = strTitle.Substring(0, lastIndex + 1) + intNum.ToString("000");
                                    strSQL = "UPDATE GridTbl SET title = @TITLE Where id = @ID";
                                    SqlCeCommand cmd;
                                    cmd = new SqlCeCommand(strSQL, cn);
                                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", strTitle1));
                                    cmd.Parameters.Add(new SqlCeParameter("@ID", strID));
                                    cmd.ExecuteNonQuery();
                                    cmd.Dispose();
                                }
                            }
                        }
                    }


                }
                catch (SqlCeException ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    { cn.Close(); }
                }
            }
        }
    }
}
