/*
 * Registers teaching material from Word documents in batches. A chosen CSV lists documents stored
 * beside it. Each accepted row is mapped to a subject key, given an existing or new ID through
 * ClsDB and recorded in the database. The document is then opened in the running Word instance,
 * its sections are exported as WordOpenXML files, and PNG previews are rendered into a folder
 * derived from the ID. Previews copy whichever document Word has active to a temp .docx, save that
 * copy as XPS and draw each fixed page with WPF, so each caller activates the document it opened
 * before asking for one. Word is reached only through Globals.ThisAddIn, and the one shared
 * openFileDialog1 is reconfigured by each handler; a separate path copies rows in a fixed id range
 * from one SQL Server Compact file into another.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

using CalriTix.MyClass;

using Microsoft.Office.Interop.Word;
using Microsoft.VisualBasic.FileIO;
using System.Text;

using System.Windows.Xps.Packaging;
using Word = Microsoft.Office.Interop.Word;
using System.Security.AccessControl;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using Xps = System.Windows.Xps.Packaging;
using System.Data.SqlServerCe;
using System.Data;

namespace CalriTix.UserForms
{
    /// <summary>
    /// 
    /// 管理メニュー
    /// </summary>
    public partial class Form_KanriMenu : Form
    {

        /// <summary>
        /// Boxed values kept as object because the Word interop methods take their optional
        /// parameters as ref object. MISSING, passed by reference, tells Word to use its own
        /// default for that argument. FALSE is also passed as a ref argument to Documents.Open
        /// further down.
        /// </summary>
        static object TRUE = true;
        static object FALSE = false;
        static object MISSING = System.Type.Missing;
        static object openFormat = WdOpenFormat.wdOpenFormatDocument;

        /// <summary>
        /// Builds only the controls described in the designer part. Font scaling to the screen is
        /// done later, from the Load handler.
        /// </summary>
        public Form_KanriMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// word取り込み
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // openFileDialog1 is shared by several handlers, so each one sets DefaultExt, Title,
            // Filter and Multiselect before showing it. Without this, a handler would inherit
            // whatever filter or selection mode the previous handler left behind.
            openFileDialog1.DefaultExt = ".docx";
            openFileDialog1.Title = "Wordを選択してください";

            openFileDialog1.Filter = "Word|*.docx";

            openFileDialog1.Multiselect = true;

            // Cancelling the dialog does nothing. With Multiselect on, FileNames holds every
            // picked file.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {

                string[] fs = openFileDialog1.FileNames;
                
                // Each picked .docx is exported on its own. GetWord catches errors per section,
                // but the Documents.Open call is outside its try, so a file Word cannot open ends
                // this loop through an exception.
                foreach (string f in fs)
                {
                    GetWord(f);
                }
            }

        }

        /// <summary>
        /// セクションごとにXMLファイルへ書き出す
        /// </summary>
        /// <param name="wordfile"></param>
        private void GetWord(string wordfile)
        {
            // Opens the file in the add-in's Word instance and writes each section's WordOpenXML
            // to a file next to the source, named after it with a tag for the section. It then
            // closes the document without saving. The path is boxed because Documents.Open takes
            // it as ref object.
            object path = wordfile;

            String sec;
            Document doc;

            int no;

            string wordXml;

            string strFilename;

            StreamWriter outwrite;

            //閉じるときのオブジェクト
            object objCloseFormat, objCloseSave;

            //ファイルを開く
            doc = Globals.ThisAddIn.Application.Documents.Open(ref path,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING);

            //ドキュメントをアクティブに
            doc.Activate();

            //セクション
            for (no = 1; no <= doc.Sections.Count; no++)
            {
                //データを取得
                try
                {
                    // WordOpenXML of a section's range is a complete package containing only that
                    // section. It is read before the length check below, so the read happens even
                    // for sections that end up not being written.
                    wordXml = doc.Sections[no].Range.WordOpenXML;

                    // The section number picks the file tag: 1 gives Mon, 2 gives AnR and 3 gives
                    // Ans. Section 4 onward all get XXX, so later extra sections overwrite the
                    // same XXX file.
                    switch (no)
                    {
                        case 1:
                            sec = "Mon";
                            break;
                        case 2:
                            sec = "AnR";
                            break;
                        case 3:
                            sec = "Ans";
                            break;
                        default:
                            sec = "XXX";
                            break;
                    }
                    
                    // Builds the output name from the source's folder and base name. For example,
                    // C:\w\q1.docx with section 2 gives C:\w\q1-AnR.xml.
                    strFilename = Path.GetDirectoryName(wordfile);
                    
                    // The write just below happens only when the section's plain text is longer
                    // than 5 characters, so nearly empty sections leave no file behind. A file
                    // from an earlier run with the same name is overwritten, because the
                    // StreamWriter is created with append set to false.
                    strFilename = strFilename
                                    + @"\" + Path.GetFileNameWithoutExtension(wordfile)
                                    + @"-" + sec + ".xml";

                    //件数チェック
                    if (doc.Sections[no].Range.Text.Length > 5)
                    {

                        //ファイルへ書き込む
                        outwrite = new StreamWriter(strFilename, false);
                        //アウトプット stream a
                        outwrite.Write(wordXml);
                        // ファイルクローズ
                        outwrite.Close();
                    }
                }
                catch (Exception ex)
                {
                    // An error in one section is shown and the loop moves on to the next section.
                    // Files already written for earlier sections stay on disk.
                    MessageBox.Show(ex.Message);
                }
            }
            //オブジェクトが未指定のプロパティに渡す値；
            objCloseFormat = Type.Missing;
            // wdDoNotSaveChanges closes the document without a save prompt and without writing the
            // Activate and read steps back to the source file. Type.Missing fills the format and
            // routing arguments.
            objCloseSave = WdSaveOptions.wdDoNotSaveChanges;
            //保存せずに閉じる
            doc.Close(ref objCloseSave, ref objCloseFormat, ref objCloseFormat);

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, EventArgs e)
        {
            // Counts the selected files in the order FileNames returns them. The count becomes the
            // number written into each pasted block: 1 for the first file, 2 for the second, and
            // so on.
            int cnt = 0;

            openFileDialog1.DefaultExt = ".xml";
            openFileDialog1.Title = "XMLを選択してください";

            openFileDialog1.Filter = "WordXml|*.xml";

            openFileDialog1.Multiselect = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {

                string[] fs = openFileDialog1.FileNames;
                
                foreach (string f in fs)
                {
                    // The counter is raised before the call, so the first file gets 1. MakeWord
                    // uses that 1 to skip the blank-line separator.
                    cnt++;
                    MakeWord(f, cnt);
                }
            }
        }

        /// <summary>
        /// XMLをアクティブドキュメントへ流し込む
        /// </summary>
        /// <param name="wordfile"></param>
        private void MakeWord(string wordfile, int cnt)
        {
            // Appends one exported XML file to the end of the document that is active in Word. It
            // then overwrites the first "$$" found from the cursor with the question number,
            // clears section 1's primary header and puts the cursor back at the top.
            Word.Document doc;

            //ファイルを読んでデータを取得
            StreamReader sr = new StreamReader(wordfile);
            string strStream = sr.ReadToEnd();
            // ファイルクローズ
            sr.Close();


            // Works on whichever document is active in Word; nothing new is created. The section 1
            // header cleared at the end belongs to this same document.
            doc = Globals.ThisAddIn.Application.ActiveDocument;
                        
            //カーソルを文章の末尾まで移動
            object objUnit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            // EndKey with wdStory moves the selection to the very end of the whole document, not
            // just the current line.
            Globals.ThisAddIn.Application.Selection.EndKey(ref objUnit, ref MISSING);

            
            //２問目以降は先頭に３行挿入する
                if (cnt > 1)
            {
            // From the second file on, three empty paragraphs are inserted before the insertion
            // point, which puts space between the previous block and the new one. The cursor is
            // sent to the end again before the XML goes in.
            Globals.ThisAddIn.Application.Selection.InsertParagraphBefore();
            Globals.ThisAddIn.Application.Selection.InsertParagraphBefore();
            Globals.ThisAddIn.Application.Selection.InsertParagraphBefore();
            }

            //カーソルを文章の末尾まで移動
            Globals.ThisAddIn.Application.Selection.EndKey(ref objUnit, ref MISSING);
            //XMLを入力
            Globals.ThisAddIn.Application.Selection.InsertXML(strStream, ref MISSING);

            // Find on the Selection searches forward from the current selection for the literal
            // "$$". When the text is found, the selection becomes the match, so the assignment
            // below replaces exactly those two characters.
            Globals.ThisAddIn.Application.Selection.Find.Text = "$$";
            Globals.ThisAddIn.Application.Selection.Find.Forward = true;

            // The result of Execute is not checked. The lines below act on whatever the selection
            // covers after the search.
            Globals.ThisAddIn.Application.Selection.Find.Execute(ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING);
            string s;
            // Numbers below 10 become full-width digits through StrConv Wide, so 3 becomes "３".
            // From 10 upward, the plain ASCII digits are written, so 12 stays "12".
            if (cnt < 10)
            {
                s = Microsoft.VisualBasic.Strings.StrConv(cnt.ToString(), Microsoft.VisualBasic.VbStrConv.Wide, 0);
            }
            else
            {
                s = cnt.ToString();
            }
            // Writes the number into the selection and then sets its font through the selection's
            // range.
            Globals.ThisAddIn.Application.Selection.Range.Text = s;
            Globals.ThisAddIn.Application.Selection.Range.Font.Name = "ＭＳ ゴシック";

            // Clears the text of section 1's primary header in the active document. This runs on
            // every call, so the header stays empty however many files are appended.
            doc.Sections[1].Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text = null;

            // HomeKey with wdStory returns the cursor to the start of the document. The next
            // call's first EndKey moves it back to the end.
            Globals.ThisAddIn.Application.Selection.HomeKey(ref objUnit, ref MISSING);
            
            }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button3_Click(object sender, EventArgs e)
        {
            // Uses a fixed file path. Word opens the XML file as a document.
            string path = @"C:\Documents and Settings\All Users\Application Data\sysavelHS\MATH_問題\0000\10034-Que.xml";

            Microsoft.Office.Interop.Word.Document inDoc, outDoc;

            //Open a document.
            object filename = path;
            // confirmconversion false opens the file without Word's format-conversion dialog.
            object confirmconversion = false;

            //ファイルを開く
            inDoc = Globals.ThisAddIn.Application.Documents.Open(ref filename, ref confirmconversion,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING, ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING,
                                                                   ref MISSING);


            //ドキュメントをアクティブに
            inDoc.Activate();

            // Sets the header distance through the WordBasic object, which acts on the document
            // that was just activated.
            Globals.ThisAddIn.Application.WordBasic.PageSetupMargins.HeaderDistance = 8;


            // Deletes the content of section 1's primary header in the opened document before its
            // XML is copied. As a result, the copy in the new document carries an empty header.
            inDoc.Sections[1].Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Delete(ref MISSING, ref MISSING);
           
            
            //アウトドキュメントを作成
            outDoc = Globals.ThisAddIn.Application.Documents.Add(ref MISSING,
                                                                  ref MISSING,
                                                                  ref MISSING,
                                                                  ref MISSING);


            //アウトドキュメントをアクティブに
            outDoc.Activate();


            //新規アウトドキュメントのセクション数は１なのでもう１つ追加
            outDoc.Sections.Add(ref MISSING, ref MISSING);
            //アウトドキュメントのセクション１にインドキュメントのセクション１をXMLで挿入
            outDoc.Sections[1].Range.InsertXML(inDoc.Sections[1].Range.WordOpenXML, ref MISSING);

         
            // outDoc is the active document at this point, so this search for "$#" runs in the new
            // document from the current selection.
            Globals.ThisAddIn.Application.Selection.Find.Text = "$#";
            Globals.ThisAddIn.Application.Selection.Find.Forward = true;

            Globals.ThisAddIn.Application.Selection.Find.Execute(ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING);

            string strVal;

            // Uses a fixed full-width digit as the value to be boxed.
            strVal = "２";

            Word.Range obrange = Globals.ThisAddIn.Application.Selection.Range;
            object fieldType = WdFieldType.wdFieldEmpty;
            object preserveFormatting = false;
            // The field code is "eq \x(２)". In a Word EQ field, the \x switch draws a border
            // around its argument.
            object fieldText = "eq \\x(" + strVal + ")";
            // The field is added at the selection's range, which is the "$#" match when the search
            // succeeded.
            Globals.ThisAddIn.Application.Selection.Fields.Add(obrange, ref fieldType, ref fieldText ,ref preserveFormatting);
            
        }

        //フォルダ作成
        private void button_MakeFolderFromXML_Click(object sender, EventArgs e)
        {
            // rootpath starts empty, but both dialogs return early on cancel, so folder creation
            // only runs after a file and a root folder have both been chosen.
            string fname;
            string rootpath="";

            openFileDialog1.DefaultExt = ".xml";
            openFileDialog1.Title = "XMLを選択してください";

            openFileDialog1.Filter = "WordXml|*.xml";

            openFileDialog1.Multiselect = false;

            // Single selection only. One XML file describes one tree of folders.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fname = openFileDialog1.FileName;
            }
            else
            {
                return;
            }

            folderBrowserDialog1.Description =
                    "作成するルートフォルダを選択してください。";

            // FolderBrowserDialog returns the chosen folder in SelectedPath, which becomes the
            // base of every path created.
            DialogResult result = folderBrowserDialog1.ShowDialog();

            if (result == DialogResult.OK)
            {
                rootpath = folderBrowserDialog1.SelectedPath;
            }
            else
            {
                return;
            }


            // The node is added to treeView1 before any folder is made because TreeNode.FullPath
            // throws unless the node belongs to a TreeView. FullPath then joins node texts with
            // the view's PathSeparator, so "Root\Child" becomes a nested folder. Each run adds
            // another root node to the hidden tree view.
            try
            {

                //XML親子関係取得
                ClsXml clsXml = new ClsXml(fname);

                //ツリーノードに登録
                treeView1.Nodes.Add(clsXml.TNode);


                //フォルダ作成
                MakeFolder(clsXml.TNode, rootpath);

            }
            catch (Exception ex)
            {
                // An error from parsing the XML or creating a folder is shown. Folders created
                // before the failure stay on disk.
                MessageBox.Show(ex.Message);
            }
        }


        //フォルダ作成
        private void MakeFolder(TreeNode inNode, string rootpath)
        {
            // Only forwards to the recursive walk, with the same root.
            RecursiveMakeFolder(inNode, rootpath);
        }

        //再帰的にフォルダを作成
        private void RecursiveMakeFolder(TreeNode inNode,string rootpath)
        {
            // Creates the folder for this node and for each child, then descends into that child,
            // whose own call checks the same folder again. For example, root A, child B and
            // grandchild C under D:\out give D:\out\A, D:\out\A\B and D:\out\A\B\C.
            string path;

            //親フォルダ作成
            path = rootpath + @"\" + inNode.FullPath;

            // Directory.CreateDirectory also creates any missing parent folders, so a node's
            // folder can be made even if a level above it was never visited.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            //子ノードループ
            foreach (TreeNode childNode in inNode.Nodes)
            {

                //子フォルダ作成
                path = rootpath + @"\" + childNode.FullPath;

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                //さらに子ども
                RecursiveMakeFolder(childNode, rootpath);
            }

        }

        //単元csvファイル登録
        private void button_CSV_Click(object sender, EventArgs e)
        {
            
            // Reads the chosen CSV in code page 932 and keeps rows whose first field is one of
            // seven subject codes. For each kept row it normalises the title to three digits and
            // registers it with WordRead, stopping at the first failure. Finally it rebuilds the
            // grid table for the subject of the last row it handled.
            string fname;
            string strpath;
            // Starts empty so that AddGridTbl below is skipped when no row was accepted.
            string kyokaID="";
            // Counts only accepted rows, so it always equals alist.Count. The loop below indexes
            // by it.
            long cnt = 0;

            ArrayList alist = new ArrayList();

            openFileDialog1.DefaultExt = ".csv";
            openFileDialog1.Title = "CSVを選択してください";

            openFileDialog1.Filter = "CSV|*.csv";

            openFileDialog1.Multiselect = false;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fname = openFileDialog1.FileName;
            }
            else
            {
                return;
            }

            //フォルダ部分のみ
            strpath = Path.GetDirectoryName(fname);


            //ファイルを読んでデータを取得
            TextFieldParser parser = new TextFieldParser(fname, Encoding.GetEncoding(932));

            //区切り形式
            parser.TextFieldType = FieldType.Delimited;

            //区切り文字　,
            parser.Delimiters = new string[] { "," };

            //フィールドがダブルクォートで囲まれているか
            parser.HasFieldsEnclosedInQuotes = true;

            //各フィールドの前後のスペースを削除
            parser.TrimWhiteSpace = true;

            try
            {
                //最終行まで
                while (!parser.EndOfData)
                {

                    //1行読み込む
                    string[] values = parser.ReadFields();

                    // The match is exact and case-sensitive. A header row, a blank first field or
                    // "m" is silently dropped, and dropped rows do not count toward the total
                    // shown at the end.
                    if ((values[0] == "M") || (values[0] == "S")
                         || (values[0] == "Ph") || (values[0] == "Ch") || (values[0] == "Bi")
                         || (values[0] == "Ea") || (values[0] == "Ou"))
                    {
                        alist.Add(values);
                        cnt++;
                    }

                    values = null;
                }

                //1件ずつ登録
                for (long i = 0; i < cnt; i++)
                {
                    string[] f;

                    string strTitle ="";

                    f = (string[])alist[(int)i];

                    
                    // Math rows carry the file name at index 12 and the title at 13. The other
                    // subjects have both one column to the left, matching the indexes WordRead
                    // uses. The title is rewritten inside the row array, so the database receives
                    // the three-digit form, for example "単元_7" saved as "単元_007".
                    if (f[0] == "M")
                    {
                        strTitle = f[13];
                        // Title3keta changes only a numeric suffix after the last underscore.
                        // Titles without one pass through unchanged.
                        f[13] = Title3keta(strTitle);
                    }
                    else
                    {
                        strTitle = f[12];
                        f[12] = Title3keta(strTitle);
                    }

                    // Set from each row in turn, so after the loop it holds the subject of the
                    // last row processed. After a break, that is the row that failed.
                    switch (f[0])
                    {
                        case "M":
                            kyokaID = "Math";
                            break;
                        case "S":
                            kyokaID = "Science";
                            break;
                        case "Ph":
                            kyokaID = "Physical";
                            break;
                        case "Ch":
                            kyokaID = "Chemistry";
                            break;
                        case "Bi":
                            kyokaID = "Biology";
                            break;
                        case "Ea":
                            kyokaID = "Earth";
                            break;
                        case "Ou":
                            kyokaID = "Human";
                            break;
                        default:
                            kyokaID = "XXXX";
                            break;
                    }


                    // A nonzero result stops the whole run, and later rows are not registered. The
                    // message shows f[12], which for Math rows is the file name and for other
                    // subjects the title.
                    int ret = WordRead(strpath, f);
                    if (ret != 0)
                    {
                        MessageBox.Show(f[12] + "　でエラーが発生しました！");
                        break;
                    }

                    f = null;

                    // The loop runs on the UI thread. DoEvents lets the form repaint and process
                    // window messages between documents.
                    System.Windows.Forms.Application.DoEvents();

                }

                // Runs once, after the loop and even after a break, for a single subject. A CSV
                // mixing subjects only rebuilds the grid of the last row's subject.
                if (kyokaID != "")
                {
                    int ret2 = ClsDB.AddGridTbl(kyokaID);
                    if (ret2 != 0)
                    {
                        MessageBox.Show("DB構築時にエラーが発生しました！");
                    }
                }
                
                // cnt is the number of accepted rows, not the number registered, so the same total
                // is reported when the loop stopped early.
                MessageBox.Show(cnt.ToString() + " 件 登録完了しました！");

                // Brings the form back to the front after Word documents were opened and activated
                // on top of it.
                this.BringToFront();

            }
            catch (Exception ex)
            {

                //エラーが発生したらメッセージ
                MessageBox.Show(ex.Message);

            }
            finally
            {
                // Closing in finally releases the CSV file whether the run finished or an
                // exception was caught.
                parser.Close();

                this.BringToFront();
            }
        }

        //プリントcsvファイル登録
        private void buttonPrintAdd_Click(object sender, EventArgs e)
        {

            // Same CSV handling as the question import, but only exact "M" and "S" rows are kept.
            // Each row is registered by WordReadPrint and then its question list by
            // ExcelPrintListAdd. Rows use index 1 as the document's base name.
            string fname;
            string strpath;
            string kyokaID = "";
            long cnt = 0;

            ArrayList alist = new ArrayList();

            openFileDialog1.DefaultExt = ".csv";
            openFileDialog1.Title = "CSVを選択してください";

            openFileDialog1.Filter = "CSV|*.csv";

            openFileDialog1.Multiselect = false;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fname = openFileDialog1.FileName;
            }
            else
            {
                return;
            }

            //フォルダ部分のみ
            strpath = Path.GetDirectoryName(fname);


            //ファイルを読んでデータを取得
            TextFieldParser parser = new TextFieldParser(fname, Encoding.GetEncoding(932));
            
            //区切り形式
            parser.TextFieldType = FieldType.Delimited;

            //区切り文字　,
            parser.Delimiters = new string[] { "," };

            //フィールドがダブルクォートで囲まれているか
            parser.HasFieldsEnclosedInQuotes = true;

            //各フィールドの前後のスペースを削除
            parser.TrimWhiteSpace = true;

            try
            {
                //最終行まで
                while (!parser.EndOfData)
                {

                    //1行読み込む
                    string[] values = parser.ReadFields();

                    // Only "M" and "S" pass, so the other letter codes in WordReadPrint's switch
                    // are never reached from this handler.
                    if ((values[0] == "M") || (values[0] == "S"))
                    {
                        alist.Add(values);
                        cnt++;
                    }

                }

                //1件ずつ登録
                for (long i = 0; i < cnt; i++)
                {
                    string[] f;

                    f = (string[])alist[(int)i];

                    if (f[0] == "M")
                    {
                        kyokaID = "Math";
                    }
                    else if (f[0] == "S")
                    {
                        kyokaID = "Science";
                    }

                    // The print is registered first because ExcelPrintListAdd looks the print up
                    // in the database by its file name and fails with -1 when the lookup finds
                    // nothing.
                    int ret = WordReadPrint(strpath, f);
                    if (ret != 0)
                    {
                        MessageBox.Show(f[1] + "　でプリント登録エラーが発生しました！");
                        break;
                    }

                    // A failure in either step stops the loop. Rows already handled keep their
                    // records and files.
                    ret = ExcelPrintListAdd(strpath, kyokaID, f);
                    if (ret != 0)
                    {
                        MessageBox.Show(f[1] + "　でプリントリスト登録エラーが発生しました！");
                        break;
                    }
                    
                }
                
                MessageBox.Show(cnt.ToString() + " 件 登録完了しました！");

                this.BringToFront();

            }
            catch (Exception ex)
            {

                //エラーが発生したらメッセージ
                MessageBox.Show(ex.Message);

            }
            // Every exception inside the try is caught, so this close is reached on both paths
            // even without a finally.
            parser.Close();


            this.BringToFront();

        }



        //DB クリア
        private void button4_Click(object sender, EventArgs e)
        {
            // Passes a fixed .sdf path to ClsDB.DeleteTables. No confirmation is asked, and the
            // completion message does not depend on any result from the call.
            string mfile = "D:\\ContentData\\TEST\\Repository.sdf";
            ClsDB.DeleteTables(mfile);

            MessageBox.Show("削除完了しました！");
        }

        //小学校プリント登録
        private void button_Shougakou_Click(object sender, EventArgs e)
        {

            // Imports elementary-school print rows. The filter and subject mapping are looser than
            // in the print import: a row is kept when its first field contains M or S anywhere,
            // and only its first character picks the subject.
            string fname;
            string strpath;
            long cnt = 0;
            
            ArrayList alist = new ArrayList();

            openFileDialog1.DefaultExt = ".csv";
            openFileDialog1.Title = "CSVを選択してください";

            openFileDialog1.Filter = "CSV|*.csv";

            openFileDialog1.Multiselect = false;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fname = openFileDialog1.FileName;
            }
            else
            {
                return;
            }

            //フォルダ部分のみ
            strpath = Path.GetDirectoryName(fname);


            //ファイルを読んでデータを取得
            TextFieldParser parser = new TextFieldParser(fname, Encoding.GetEncoding(932));

            //区切り形式
            parser.TextFieldType = FieldType.Delimited;

            //区切り文字　,
            parser.Delimiters = new string[] { "," };

            //フィールドがダブルクォートで囲まれているか
            parser.HasFieldsEnclosedInQuotes = true;

            //各フィールドの前後のスペースを削除
            parser.TrimWhiteSpace = true;

            try
            {
                //最終行まで
                while (!parser.EndOfData)
                {

                    //1行読み込む
                    string[] values = parser.ReadFields();

                    // Contains is case-sensitive and matches anywhere. "SM1" and "3M" are kept,
                    // while "m1" is not.
                    if (
                    (values[0].Contains("M")) || (values[0].Contains("S"))
                        )
                    {
                        alist.Add(values);
                        cnt++;
                    }
                }

                //1件ずつ登録
                for (int i = 0; i < cnt; i++)
                {
                    string[] f;

                    f = (string[])alist[i];

                    // The first failing row ends the run. Rows after it are not registered.
                    int ret = WordReadShougakouPrint(strpath, f);
                    if (ret != 0)
                    {
                        MessageBox.Show(f[1] + "　でプリント登録エラーが発生しました！");
                        break;
                    }
                    
                }

                // Unlike the other imports, no count is reported.
                MessageBox.Show("登録完了しました！");

                this.BringToFront();

            }
            catch (Exception ex)
            {

                //エラーが発生したらメッセージ
                MessageBox.Show(ex.Message);

            }
            parser.Close();
            this.BringToFront();

        }



        private void Form_KanriMenu_Load(object sender, EventArgs e)
        {
            // Font scaling runs once when the form loads, after InitializeComponent has created
            // every control.
            FontSizeChanges2();
        }

        /// <summary>
        /// Scales control fonts by the add-in's F_size ratio. This happens only when the primary
        /// screen is at least W_size pixels wide; narrower screens keep the designer fonts.
        /// </summary>
        private void FontSizeChanges2()
        {

            float ratio;

            // Bounds is the full screen rectangle, including any taskbar area.
            int screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width; //横サイズ

            ratio = Globals.ThisAddIn.F_size;

            if (screenWidth >= Globals.ThisAddIn.W_size)
            {

                // Only the form's direct controls are passed in. Whether nested controls are
                // scaled too depends on ClsWindowsSize.FontSizeChange2.
                foreach (Control ctl in this.Controls)
                {
                    //呼び出し
                    ClsWindowsSize.FontSizeChange2(ctl, ratio);
                }
            }

        }

        /// <summary>
        /// wordから読み取りクイズ登録
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        private int WordRead(string wpath, string[] fields)
        {
            // Returns 0 on success and -1 when the database save fails or a section throws.
            // Otherwise the result comes from ExcelPropertySave. It resolves or creates the
            // question ID, makes the ID's folder, saves the question row and opens the document.
            // Then, for each section, it writes the XML, saves properties and renders PNG
            // previews. The document is closed at the end without saving.
            int ret = 0;

            string op, strFname, kyokaID;
            string qSaveFolder;

            string head=fields[0];

            // The file name column matches the one used by the caller: 12 for Math and 11 for the
            // others. It is used as given, so the CSV must include the extension.
            if (head == "M")
            {
                strFname = wpath + @"\" + fields[12];
            }
            else
            {
                strFname = wpath + @"\" + fields[11];
            }



            object path = strFname;


            // Same code-to-subject table as the caller's. An unknown code becomes "XXXX" and is
            // still passed on to ClsDB.
            switch (head)
            {
                case "M":
                    kyokaID = "Math";
                    break;
                case "S":
                    kyokaID = "Science";
                    break;
                case "Ph":
                    kyokaID = "Physical";
                    break;
                case "Ch":
                    kyokaID = "Chemistry";
                    break;
                case "Bi":
                    kyokaID = "Biology";
                    break;
                case "Ea":
                    kyokaID = "Earth";
                    break;
                case "Ou":
                    kyokaID = "Human";
                    break;
                default:
                    kyokaID = "XXXX";
                    break;
            }

            //ID 取得
            op = ClsDB.ExcelQuestionExist(kyokaID, fields);

            //未登録なら新規ID
            if (op == null)
            {
                // ExcelQuestionExist returns an existing ID or null. Importing the same question
                // again therefore reuses its ID and overwrites its files, while a new question
                // gets a fresh ID.
                op = ClsDB.GetMondaiID_New(kyokaID, 1);
            }

            //outファイルパス
            string outfolder;
            // The question root for the subject comes from GetPathName. The subfolder is derived
            // from the ID by GetSaveFolder_New, so every file for one question lands in the same
            // folder.
            outfolder = ClsDB.GetPathName(kyokaID, "question", false);
            //IDを分解して保存先を取得
            qSaveFolder = ClsDB.GetSaveFolder_New(op);

            //保存先フォルダ
            outfolder = outfolder + "\\" + qSaveFolder;

            //存在チェック
            if (!Directory.Exists(outfolder))
            {
                Directory.CreateDirectory(outfolder);
            }

            //問題リスト登録
            ret = ClsDB.ExcelQuestionSave(kyokaID, op, fields);
            // The database row is saved before the document is opened. When the save fails, the
            // method returns -1 without touching Word.
            if (ret != 0)
            {
                MessageBox.Show("問題　" + strFname + "　でDB登録エラーが発生しました！");
                return -1;
            }



            // With ConfirmConversions set to true, Word may show its conversion dialog when the
            // file is not a native Word document.
            object confirmconversion = true;

            //ファイルを開く
            Word.Document doc = Globals.ThisAddIn.Application.Documents.Open(ref path,
                                                                              ref confirmconversion,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING, ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING,
                                                                                       ref MISSING);

            // A count other than 2 only produces a warning. Processing continues over however many
            // sections exist.
            if (doc.Sections.Count != 2)
                {
                    string strErr = "セクション区切りエラー：" + doc.Name;
                    MessageBox.Show(strErr);
                }
                //ドキュメントをアクティブに
                doc.Activate();

                //セクション
                int sec;
            // Sections are numbered from 1 in the Word object model, hence the loop runs from 1 to
            // Count inclusive.
            for (sec = 1; sec <= doc.Sections.Count; sec++)
            {
                //データを取得
                try
                {
                    string strWord,text ="";

                    // The XML is read for every section. The file below is written only when the
                    // section's text is longer than 5 characters, but properties and previews are
                    // still produced for shorter sections.
                    strWord = doc.Sections[sec].Range.WordOpenXML;


                    // Section 1 is the question (Que), and sections 2 and 3 are both answers
                    // (Ans), so a third section overwrites the second's Ans file and previews.
                    // Later sections get XXX. For ID op, section 1 produces outfolder\op-Que.xml.
                    switch (sec)
                    {
                        case 1:
                            text = "Que";
                            break;
                        case 2:
                            if (head == "M")
                            {
                                text = "Ans";
                            }
                            else
                            {
                                text = "Ans";
                            }

                            break;
                        case 3:
                            text = "Ans";
                            break;
                        default:
                            text = "XXX";
                            break;
                    }



                    //フルファイルパス
                    string strOutFname = outfolder + @"\" + op + "-" + text + ".xml";


                    //件数チェック
                    if (doc.Sections[sec].Range.Text.Length > 5)
                    {
                        //ファイルへ書き込む
                        using (StreamWriter outwrite = new StreamWriter(strOutFname, false))
                        {
                            //アウトプット stream a
                            outwrite.Write(strWord);
                            // ファイルクローズ
                            outwrite.Close();

                        }
                    }

                    //プロパティ登録（前のセクションのエラー -1 は残す）
                    int retProp = ClsDB.ExcelPropertySave(kyokaID,  op, fields);
                    // ExcelPropertySave runs once per section with the same arguments. The last
                    // section's result is returned unless a -1 was recorded earlier; an earlier
                    // nonzero code other than -1 is replaced.
                    if (ret != -1)
                    {
                        ret = retProp;
                    }


                    //プレビューを作成
                    string id;
                    id = op + "-" + text;
                    // CreatePreview copies the active document, which is this doc because it was
                    // activated above. sec tells it which section to keep, and the images become
                    // outfolder\op-Que-0.png and so on.
                    CreatePreview(strOutFname, outfolder, id, strFname, kyokaID,sec );
                    
                }
                catch (Exception ex)
                {
                    // The error is shown and the loop continues with the next section.
                    MessageBox.Show(ex.Message);
                    // A section error sets ret to -1, and later sections keep it.
                    ret = -1;
                 

                }
            }

            //オブジェクトが未指定のプロパティに渡す値；
            object objCloseFormat = Type.Missing;
            object objCloseSave = WdSaveOptions.wdDoNotSaveChanges;

            // Closed without saving, so the source document is left as it was on disk.
            doc.Close(ref objCloseSave, ref objCloseFormat, ref objCloseFormat);

            doc = null;



            return ret;
        }

        //非保護モードでファイル変換と表示(縮小可)
        public void CreatePreview(string fname, string path, string idname, string infname, string kyokaID, int secno)
        {
            // Renders one section of the active document to PNG pages. The document's file on disk
            // is copied to a temp .docx, opened invisibly, and all sections but secno are deleted.
            // The copy is saved as XPS, each fixed page is drawn and written as path\idname-N.png,
            // and both temp files are removed afterwards.
            object xpsFileName;
            object outFileName;
            object fileFormat;

            //現在ロードしているワードファイルは置きかわらなくなったので
            object CurDoc = Globals.ThisAddIn.Application.ActiveDocument.FullName;

            //アクティブドキュメント
            outFileName = System.IO.Path.GetTempPath() + "resta_"
                    + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ")
                    + ".docx";

            // Both temp names come from the current time down to ten-thousandths of a second, with
            // a space before the extension. Each name reads the clock separately, so the .docx and
            // .xps timestamps can differ.
            xpsFileName = System.IO.Path.GetTempPath() + "resta_"
                    + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ")
                    + ".xps";


            //作業中のファイルをテンポラリーファイルへコピー
            System.IO.File.Copy(CurDoc.ToString(), outFileName.ToString(), true);


            // Any failure from opening the copy through writing the PNGs lands in the catch below.
            // The temp-file cleanup after it still runs.
            try
            {

                //保存形式を XPS に変更
                fileFormat = WdSaveFormat.wdFormatXPS;


                //テンポラリーファイルを開く
                Microsoft.Office.Interop.Word.Document inDoc = Globals.ThisAddIn.Application.Documents.Open(ref outFileName, ref MISSING,
                                                                                                             ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING, ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                             ref FALSE,
                                                                                                             ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING );

                // The 12th argument to Documents.Open is Visible, and FALSE opens the copy without
                // a window. It is activated so that the view and zoom settings below apply to it.
                inDoc.Activate();

                // Print layout view, so that the page setup applies.
                inDoc.ActiveWindow.View.Type = WdViewType.wdPrintView;

                // Sets the zoom on the application's active window to 100 percent.
                Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Zoom.Percentage = 100;

                //ここで、教科によっての例外処理
                try
                {
                    // Margins are in points, and 36 points is half an inch. Only Math documents
                    // get this layout. A failure here is ignored, so the preview is still produced
                    // with the document's own margins.
                    if (kyokaID == "Math")
                    {
                        inDoc.PageSetup.TopMargin = 36;
                        inDoc.PageSetup.LeftMargin = 36;
                        inDoc.PageSetup.RightMargin = 134;
                    }

                }
                catch
                { }

                //注意　逆引き
                //対象セクション以外を後ろから削除する
                try
                {

                    // Deleting a section renumbers the ones after it, so going from the last
                    // section down keeps secno pointing at the same section. With 3 sections and
                    // secno 2, section 3 is deleted, section 2's header is cleared, then section 1
                    // is deleted. Errors here are ignored and the XPS is made from whatever
                    // remains.
                    for (int sec = inDoc.Sections.Count; sec >= 1; sec--)
                    {
                        if (sec != secno)
                        {
                            inDoc.Sections[sec].Range.Delete(ref MISSING, ref MISSING);
                        }
                        else
                        {
                            inDoc.Sections[sec].Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text = null;
                        }
                    }

                }
                catch
                {
                }

                // Saving with wdFormatXPS writes a fixed-layout XPS of the trimmed copy to the
                // temp .xps path.
                inDoc.SaveAs2(ref xpsFileName, ref fileFormat, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                              ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING);

                // Marking the copy as saved lets it close below without a prompt, and
                // wdDoNotSaveChanges keeps the temp .docx from being rewritten.
                inDoc.Saved = true;

                //ドキュメントを閉じる
                object saveOption = WdSaveOptions.wdDoNotSaveChanges;
                inDoc.Close(ref saveOption, ref MISSING, ref MISSING);
                inDoc = null;
               
                // Opened read-only. The using block disposes the package once every page has been
                // rendered.
                using (XpsDocument xpsDoc = new Xps.XpsDocument(xpsFileName.ToString(),System.IO.FileAccess.Read))
                {

                    // The fixed document sequence is the XPS's page tree. Its paginator spans all
                    // documents in the sequence.
                    FixedDocumentSequence fixedDocSeq = xpsDoc.GetFixedDocumentSequence();

                    //ドキュメント構成
                    DocumentReferenceCollection docRefCollect = fixedDocSeq.References;

                    //ループ
                    foreach (DocumentReference docRef in docRefCollect)
                    {

                        // Loads the referenced fixed document; the returned object is not kept.
                        // Page count and pages come from the sequence's paginator, numbered from
                        // 0.
                        docRef.GetDocument(false);

                        // Each page index becomes the suffix of its image: a two-page section
                        // yields idname-0.png and idname-1.png, overwriting images of the same
                        // name.
                        int docPageCnt = fixedDocSeq.DocumentPaginator.PageCount;


                        for (int pageIdx = 0; pageIdx < docPageCnt; pageIdx++)
                        {
                          
                            //ページを固定
                            FixedPage sectionPage = (FixedPage) fixedDocSeq.DocumentPaginator.GetPage(pageIdx).Visual;


                            //サムネイル画像取得
                            System.Drawing.Bitmap thumbnail = TranslateBitmap(sectionPage);

                            //サムネイル保存
                            thumbnail.Save(path + @"\" + idname + @"-" + pageIdx.ToString() + ".png");
                            // Each bitmap is disposed right after saving so GDI+ memory does not
                            // build up across pages.
                            thumbnail.Dispose();

                        }

                    }
                }
            }
            catch
            {
                // Reports the source document's full name. The temp files are still cleaned up
                // below.
                MessageBox.Show(CurDoc + " プレビュー作成エラー！");
            }




            //カレントセキュリティを取得
            string NowSecurity;
            NowSecurity = System.Environment.UserDomainName + "\\" + System.Environment.UserName;

            // Deletes the temp .docx, adds a full-control rule for the current user to the XPS
            // file and then deletes it. Any error in these steps is ignored, which can leave a
            // temp file behind.
            try
            {
                //テンポラリーのdocxを削除
                System.IO.File.Delete(outFileName.ToString());

                //ファイルにアクセス権を追加
                ClsWord.AddFileSecurity(xpsFileName.ToString(), NowSecurity,
                                FileSystemRights.FullControl, AccessControlType.Allow);

                //テンポラリーファイルを削除
                System.IO.File.Delete(xpsFileName.ToString());
            }
            catch
            {
            }

        }

        //システムドロードは使わない・・・Wordサイズがでかくなるので
        private static System.Drawing.Bitmap TranslateBitmap(FixedPage fixedPage)
        {
            // Lays out the fixed page, renders it at 96 DPI so one device-independent unit equals
            // one pixel, and encodes it to PNG in memory. The result is returned as a GDI+ bitmap
            // the caller must dispose.
            System.Drawing.Bitmap thumbnail = null;


            //フォーマットページの領域を計測
            System.Windows.Size pageSize = new System.Windows.Size(fixedPage.Width, fixedPage.Height);

            // A FixedPage taken from a paginator has to be measured, arranged and updated before
            // RenderTargetBitmap can draw it at its page size.
            fixedPage.Measure(pageSize);
            fixedPage.Arrange(new System.Windows.Rect(new System.Windows.Point(), pageSize));
            fixedPage.UpdateLayout();

            //フォーマットをビットマップへ変換 2011-05-24                   

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(
                                                    (int)pageSize.Width,
                                                    (int)pageSize.Height,
                                                    96d,
                                                    96d,
                                                    System.Windows.Media.PixelFormats.Default);

            BitmapImage thumbnailBitmapImage = new BitmapImage();

            // At 96 DPI an A4 page of about 793.7 by 1122.5 units becomes a 793 by 1122 pixel
            // image, because the int casts truncate.
            renderBitmap.Render(fixedPage);


            // PNG keeps the rendered page lossless on its way into GDI+.
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderBitmap));


            // Disposed in the finally. The copied bitmap no longer depends on this stream.
            System.IO.MemoryStream memStream = new System.IO.MemoryStream();
            try
            {
                encoder.Save(memStream);
                // Rewinds the stream so the GDI+ Bitmap reads the PNG from its first byte.
                memStream.Position = 0;
                // GDI+ needs a bitmap's stream for as long as the bitmap lives, so the one read
                // from memStream is copied before the stream is disposed.
                using (System.Drawing.Bitmap streamBitmap = new System.Drawing.Bitmap(memStream))
                {
                    thumbnail = new System.Drawing.Bitmap(streamBitmap);
                }
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Dispose();
                }
            }

            // The caller owns the returned bitmap and must dispose it.
            return thumbnail;
        }


        private int WordReadPrint(string wpath, string[] fields)
        {
            // Registers one print document, wpath\fields[1].docx. It resolves or creates the print
            // ID, creates the ID's folder, saves the print row, renders previews of the whole
            // document and copies the .docx into the folder as op.docx. It returns 0, or -1 when
            // the save fails; exceptions from Word or file copying pass to the caller.
            int ret = 0;

            string op, strFname2, kyokaID, text;
            string outfolder;

            // The CSV gives the base name only, and ".docx" is appended here.
            string path = wpath + @"\" + fields[1] + @".docx";
            object opath = path;


            string head = fields[0];

            // Single-letter codes. The print import only sends "M" and "S", so the other cases are
            // reached only by callers passing other codes.
            switch (head)
            {
                case "M":
                    kyokaID = "Math";
                    break;
                case "S":
                    kyokaID = "Science";
                    break;
                case "P":
                    kyokaID = "Physical";
                    break;
                case "C":
                    kyokaID = "Chemistry";
                    break;
                case "B":
                    kyokaID = "Biology";
                    break;
                case "E":
                    kyokaID = "Earth";
                    break;
                case "H":
                    kyokaID = "Human";
                    break;
                    
                default:
                    kyokaID = "XXXX";
                    break;
            }



            //ID 取得
            op = ClsDB.ExcelPrintExist(kyokaID, fields);

            //未登録なら新規ID
            if (op == null)
            {
                // A null from ExcelPrintExist means the print is new, and GetPrintID2 issues the
                // next ID for the subject.
                op = ClsDB.GetPrintID2(kyokaID, 1);
            }



            //outファイルパス
            outfolder = ClsDB.GetPathName(kyokaID, "print", false);
            //IDを分解して保存先を取得
            string qSaveFolder = ClsDB.GetSaveFolder(op);

            //保存先フォルダ
            outfolder = outfolder + "\\" + qSaveFolder;

            //存在チェック
            if (!Directory.Exists(outfolder))
            {
                Directory.CreateDirectory(outfolder);
            }

            //プリントリスト登録
            ret = ClsDB.ExcelPrintSave(kyokaID, op, fields);
            // The database row is saved before Word opens the file. A failed save returns -1 with
            // nothing opened.
            if (ret != 0)
            {
                MessageBox.Show("プリント　" + path + "　でDB登録エラーが発生しました！");
                return -1;
            }

            //ファイルを開く
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.Documents.Open(
                                                                           ref opath,
                                                                           ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING, ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING,
                                                                                    ref MISSING);

            //ドキュメントをアクティブに
            doc.Activate();

            
            // Every print preview uses the same tag, so the images are named op-Prn-0.png,
            // op-Prn-1.png and so on.
            text = "Prn";


            //プレビューを作成
            string id;
            id = op + "-" + text;

            //プレビュー作成
            CreatePrintPreview(outfolder, id, path, kyokaID);



            //オブジェクトが未指定のプロパティに渡す値；
            object objCloseFormat = Type.Missing;
            object objCloseSave = WdSaveOptions.wdDoNotSaveChanges;

            // Closed without saving, so the copy below takes the source file as it was on disk.
            doc.Close(ref objCloseSave, ref objCloseFormat, ref objCloseFormat);


            //wordファイルを保存先へコピー 2013-04-22 追加
            strFname2 = outfolder + @"\" + op + ".docx";
            // Overwrites any earlier copy, so re-importing a print replaces its stored document.
            System.IO.File.Copy(path, strFname2, true);

            // ret is still 0 here, because a failed save returned earlier.
            return ret;

        }

        //小学校プリント登録
        private int WordReadShougakouPrint(string wpath, string[] fields)
        {
            // Like WordReadPrint, but it tolerates ".docx" in the name column, takes the subject
            // from the code's first character and stores a fixed value in column 4.
            int ret = 0;

            string op, strFname2, kyokaID, text;
            string outfolder;

            //ファイル名から拡張子を除く
            string fname = fields[1];
            // Replace removes every ".docx" in the name, so both "p1" and "p1.docx" lead to
            // wpath\p1.docx.
            if (fname.Contains(".docx"))
            {
                fname = fname.Replace(".docx", "");
            }

            string path = wpath + @"\" + fname + @".docx";
            object opath = path;

            // Rows reach here only when field 0 contains M or S, so it is never empty and
            // Substring(0, 1) cannot throw. "SM2" maps to Science, while "3M" gives "3" and falls
            // to "XXXX".
            string head = fields[0].Substring(0, 1);

            switch (head)
            {
                case "M":
                    kyokaID = "Math";
                    break;
                case "S":
                    kyokaID = "Science";
                    break;
                case "P":
                    kyokaID = "Physical";
                    break;
                case "C":
                    kyokaID = "Chemistry";
                    break;
                case "B":
                    kyokaID = "Biology";
                    break;
                case "E":
                    kyokaID = "Earth";
                    break;
                case "H":
                    kyokaID = "Human";
                    break;

                default:
                    kyokaID = "XXXX";
                    break;
            }

            //ID 取得
            op = ClsDB.ExcelPrintExist(kyokaID, fields);

            //未登録なら新規ID
            if (op == null)
            {
                // An existing ID is reused, so a repeated import overwrites the same folder's
                // files.
                op = ClsDB.GetPrintID2(kyokaID, 1);
            }

            //outファイルパス
            outfolder = ClsDB.GetPathName(kyokaID, "print", false);
            string qSaveFolder = ClsDB.GetSaveFolder(op);

            //保存先フォルダ
            outfolder = outfolder + "\\" + qSaveFolder;

            //存在チェック
            if (!Directory.Exists(outfolder))
            {
                Directory.CreateDirectory(outfolder);
            }

            //プリントリスト登録
            fields[4] = "指定なし";
            // Column 4 is overwritten in the caller's array just before saving. ExcelPrintExist
            // above has already seen the original value, so only the stored row gets the fixed
            // text.
            int retSave = ClsDB.ExcelPrintSave(kyokaID, op, fields);
            if (retSave != 0)
            {
                MessageBox.Show("プリント　" + path + "　でDB登録エラーが発生しました！");
                return -1;
            }

            //ファイルを開く
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.Documents.Open(
                                                                           ref opath,
                                                                           ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                                                                           ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                                                                           ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING);

            //ドキュメントをアクティブに
            doc.Activate();

            text = "Prn";

            //プレビューを作成
            string id;
            id = op + "-" + text;
            // The document opened and activated above is the one CreatePrintPreview copies.
            CreatePrintPreview(outfolder, id, path, kyokaID);

            //オブジェクトが未指定のプロパティに渡す値；
            object objCloseFormat = Type.Missing;
            object objCloseSave = WdSaveOptions.wdDoNotSaveChanges;

            doc.Close(ref objCloseSave, ref objCloseFormat, ref objCloseFormat);

            //wordファイルを保存先へコピー
            strFname2 = outfolder + @"\" + op + ".docx";
            // The source document is copied into the ID folder as op.docx, replacing an earlier
            // copy.
            System.IO.File.Copy(path, strFname2, true);

            return ret;
        }

        //------------------------------------――
        //プリント：csvファイルを読んで登録
        //--
        //引数    ：クイズパス、教科情報、プリント情報
        //戻値    ：0=成功 0以外＝失敗
        //作成    ：2013/06/03
        //------------------------------------――
        private int ExcelPrintListAdd(string strPath, string kyokaID, string[] fields)
        {

            // Rebuilds a print's ordered question list from the companion CSV fields[1].csv,
            // located beside the main CSV. Each data row names a question file without extension;
            // the method looks up its question ID and writes it with its rank. Returns 0 on
            // success and -1 on any lookup, file, write or parse failure.
            int ret = 0;
            long cnt = 0;

            string orgPath;
            string orgFile;
            string refQID;


            // １）プリントIDを取得
            string refPrintID;
            orgFile = fields[1] + ".docx";
            // The print is found by its .docx file name within the subject. An unknown print
            // returns -1 before anything is read or deleted.
            refPrintID = ClsDB.GetPIDFromFilename(kyokaID, orgFile);
            if (refPrintID == null)
            {
                MessageBox.Show(orgFile + "　が登録されていません！");
                return -1;
            }

            //問題リストファイルのパス

            orgPath = strPath + @"\" + fields[1] + ".csv";

            //ファイルが存在してなかったら

            if (!File.Exists(orgPath))
            {
                // A print without its companion CSV is reported and counted as a failure, so the
                // caller stops the whole import.
                MessageBox.Show(orgPath + "　が見つかりません！");
                return -1;
            }

            // Holds the accepted rows so the whole file is read before the old list is deleted.
            ArrayList alist = new ArrayList();

            //存在していたら

            //ファイルを読んでデータを取得
            TextFieldParser parser = new TextFieldParser(orgPath, Encoding.GetEncoding(932));

            //区切り形式
            parser.TextFieldType = FieldType.Delimited;

            //区切り文字　,
            parser.Delimiters = new string[] { "," };

            //フィールドがダブルクォートで囲まれているか
            parser.HasFieldsEnclosedInQuotes = true;

            //各フィールドの前後のスペースを削除
            parser.TrimWhiteSpace = true;

            try
            {
                //最終行まで
                while (!parser.EndOfData)
                {

                    //1行読み込む
                    string[] values = parser.ReadFields();

                    // A row whose first field contains 問題 is treated as a header and skipped;
                    // every other row becomes one list entry, blank names included.
                    if (!values[0].Contains("問題"))
                    {
                        alist.Add(values);

                        cnt++;
                    }

                }


                //先に仮登録を取り消しておく（データがなくなっている可能性があるので）
                ClsDB.DeletePrintList(kyokaID, refPrintID);




                //1件ずつ登録
                for (int i = 0; i < cnt; i++)
                {
                    string[] f;

                    // The old list has already been deleted at this point. A missing question or
                    // failed write therefore leaves the print with only the entries written so
                    // far.
                    f = (string[])alist[i];

                    orgFile = f[0] + ".docx";
                    // Each row's first field plus ".docx" must match a question registered by file
                    // name in the same subject.
                    refQID = ClsDB.GetQIDFromFilename(kyokaID, orgFile);
                    if (refQID == null)
                    {
                        MessageBox.Show(orgFile + "　が登録されていません！");
                        return -1;
                    }

                    // Ranks follow the CSV order from 1. The third data row gets rank 3, whatever
                    // header rows came before it.
                    int rank = i + 1;

                    // A write failure sets -1 and leaves the loop. The finally still closes the
                    // parser.
                    int retList = ClsDB.WritePrintList(kyokaID, refPrintID, refQID, rank);
                    if (retList != 0)
                    {
                        MessageBox.Show(orgFile + "　でプリントリスト登録エラーが発生しました！");
                        ret = -1;
                        break;
                    }
                    
                }

            }
            catch (Exception ex)
            {

                //エラーが発生したらメッセージ
                MessageBox.Show(ex.Message);

                // A parse or database exception is shown and reported as -1.
                ret = -1;

            }
            finally
            {
                // Runs on every path, including the early returns inside the try, so the companion
                // CSV is always released.
                parser.Close();
            }




            return ret;
        }



        //プリントのプレビュー画像を作成
        public void CreatePrintPreview(string path, string idname, string infname, string kyokaID )
        {
            // Renders every page of the active document to PNG. The steps match CreatePreview, but
            // sections are not trimmed, the Math margins are not applied and the zoom is not
            // changed.
            object xpsFileName;
            object outFileName;
            object fileFormat;

            //現在ロードしているワードファイルは置きかわらなくなったので
            object CurDoc = Globals.ThisAddIn.Application.ActiveDocument.FullName;

            //アクティブドキュメント
            outFileName = System.IO.Path.GetTempPath() + "resta_"
                    + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ")
                    + ".docx";

            // The same time-based temp naming as CreatePreview. The two names read the clock
            // separately.
            xpsFileName = System.IO.Path.GetTempPath() + "resta_"
                    + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ")
                    + ".xps";


            //作業中のファイルをテンポラリーファイルへコピー
            System.IO.File.Copy(CurDoc.ToString(), outFileName.ToString(), true);



            try
            {

                //保存形式を XPS に変更
                fileFormat = WdSaveFormat.wdFormatXPS;


                //テンポラリーファイルを開く
                Microsoft.Office.Interop.Word.Document inDoc = Globals.ThisAddIn.Application.Documents.Open(ref outFileName, ref MISSING,
                                                                                                             ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING, ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                             ref FALSE,
                                                                                                             ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING,
                                                                                                            ref MISSING );

                // The copy was opened invisibly; it is activated so the view change below applies
                // to it.
                inDoc.Activate();

                // Print layout view before the copy is saved as XPS.
                inDoc.ActiveWindow.View.Type = WdViewType.wdPrintView;


                // The whole copy is saved as XPS, so a multi-section print gives one image per
                // page across all its sections.
                inDoc.SaveAs2(ref xpsFileName, ref fileFormat, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                              ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING);


                inDoc.Saved = true;

                //ドキュメントを閉じる
                object saveOption = WdSaveOptions.wdDoNotSaveChanges;
                // Marked saved and closed without saving, leaving the temp .docx unchanged for
                // deletion below.
                inDoc.Close(ref saveOption, ref MISSING, ref MISSING);
                inDoc = null;

                // Read-only open. Each page becomes path\idname-N.png, with N counted from 0.
                using (XpsDocument xpsDoc = new Xps.XpsDocument(xpsFileName.ToString(), System.IO.FileAccess.Read))
                {

                    FixedDocumentSequence fixedDocSeq = xpsDoc.GetFixedDocumentSequence();

                    //ドキュメント構成
                    DocumentReferenceCollection docRefCollect = fixedDocSeq.References;

                    //ループ
                    foreach (DocumentReference docRef in docRefCollect)
                    {

                        docRef.GetDocument(false);

                        int docPageCnt = fixedDocSeq.DocumentPaginator.PageCount;


                        for (int pageIdx = 0; pageIdx < docPageCnt; pageIdx++)
                        {

                            //ページを固定
                            FixedPage sectionPage = (FixedPage)fixedDocSeq.DocumentPaginator.GetPage(pageIdx).Visual;


                            //サムネイル画像取得
                            System.Drawing.Bitmap thumbnail = TranslateBitmap(sectionPage);

                            //サムネイル保存
                            thumbnail.Save(path + @"\" + idname + @"-" + pageIdx.ToString() + ".png");
                            thumbnail.Dispose();

                        }

                    }
                }
            }
            catch
            {
                // Any failure during conversion or rendering is reported with the active
                // document's name. The cleanup below still runs.
                MessageBox.Show(CurDoc + " プレビュー作成エラー！");
            }




            //カレントセキュリティを取得
            string NowSecurity;
            NowSecurity = System.Environment.UserDomainName + "\\" + System.Environment.UserName;

            // The cleanup errors are ignored. The access rule is added before the XPS is deleted.
            try
            {
                //テンポラリーのdocxを削除
                System.IO.File.Delete(outFileName.ToString());

                //ファイルにアクセス権を追加
                ClsWord.AddFileSecurity(xpsFileName.ToString(), NowSecurity,
                                FileSystemRights.FullControl, AccessControlType.Allow);

                //テンポラリーファイルを削除
                System.IO.File.Delete(xpsFileName.ToString());
            }
            catch
            {
            }

        }

        private void buttonQuestionMnt_Click(object sender, EventArgs e)
        {
            // Opens a new, modeless maintenance window on each click. Several can be open at once.
            Form_QuestionMentenance formQueMnt = new Form_QuestionMentenance();
            formQueMnt.Show();
        }
        
        //縮小版の作成
        private System.Drawing.Image createThumbnail(System.Drawing.Image image, int w, int h)
        {
            // Draws the image scaled to fit inside w by h, keeping its aspect ratio, centred on a
            // white background. The caller owns the returned bitmap.
            var thumb = new System.Drawing.Bitmap(w, h);
            var g = System.Drawing.Graphics.FromImage(thumb);

            g.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), 0, 0, w, h);

            // The smaller of the two ratios makes the whole image fit. For an 800 by 600 image in
            // 200 by 200, the ratios are 0.25 and 0.333, so the scale is 0.25 and the image
            // becomes 200 by 150.
            var scaleW = (float)w / image.Width;
            var scaleH = (float)h / image.Height;
            var scale = Math.Min(scaleW, scaleH);

            scaleW = image.Width * scale;
            scaleH = image.Height * scale;

            // The leftover space is split evenly on both sides. In the example, (200 - 150) / 2
            // puts the image 25 pixels from the top.
            g.DrawImage(image, (w - scaleW) / 2, (h - scaleH) / 2, scaleW, scaleH); // Center;

            g.Dispose();

            return thumb;
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            MessageBox.Show("クリック");
        }

        //--------------------------------------
        // 処理　：　プリントメンテナンス画面表示
        //--------------------------------------
        private void buttonPrintMnt_Click(object sender, EventArgs e)
        {

            //メイン画面からコールされていないので、ここで初期化
            Globals.ThisAddIn.formPrintMnt = new Form_PrintMentenance();
            // A new window is stored in the add-in's shared formPrintMnt field, replacing any
            // earlier reference. Code reading that field then reaches the latest window.
            Globals.ThisAddIn.formPrintMnt.Show();

            return;
        }

        //プロパティ登録
        private void buttonPropaty_Click(object sender, EventArgs e)
        {
            Form_PropatyMnt formMnt = new Form_PropatyMnt();
            // ShowDialog is modal and blocks this menu until the property window closes.
            formMnt.ShowDialog();
        }

        //問題タイトルの３ケタ処理
        private string Title3keta(string intitle)
        {
            // Pads the number after the last underscore to at least three digits. "算数_5" gives
            // "算数_005" and "x_1234" stays "x_1234". Titles with no underscore past index 0, or
            // with a non-numeric suffix such as "x_a" or "x_", are returned unchanged.
            string retTitle = intitle;
            string strNum = "";
            int intNum = 0;
            int pos;


            // pos > 0 ignores an underscore at index 0, so "_5" is left as it is.
            pos = intitle.LastIndexOf("_");
            if(pos>0)
            {
            strNum=intitle.Substring(pos+1);
            if (int.TryParse(strNum, out intNum) == true)
            {
                // int.TryParse accepts a sign, so "x_-5" becomes "x_-005". Leading zeros already
                // present are normalised, so "x_0007" becomes "x_007".
                retTitle = intitle.Substring(0, pos + 1) + intNum.ToString("000");
            }
            }


            return retTitle;
        }

        //問題リスト登録はされているのであとはタイトルを変換すればいい
        private void buttonMondaiNo3keta_Click(object sender, EventArgs e)
        {
            
            // Only empty input is refused. Any other text, spaces included, is passed to ClsDB as
            // the subject ID unchanged.
            if(textBoxKyokaID.Text.Length == 0)
            {
                MessageBox.Show("教科IDを入力してください！");
                textBoxKyokaID.Focus();
                return;
            }
            string kyokaID;
            kyokaID = textBoxKyokaID.Text;

            // Questions are renamed first and the grid afterwards, both for the same subject.
            ClsDB.Title3ketaQuestions(kyokaID);
            ClsDB.Title3ketaGrid(kyokaID);
            
            MessageBox.Show("処理完了！");
            return;
        }

        //DBマージ
        private void buttonDBmarge_Click(object sender, EventArgs e)
        {
            //2013年版　Repository.sdf
            string path2013 = @"Data Source=" + @"D:\ContentData\TEST\2013\Repository.sdf" + @";Password=;Persist Security Info=False";
            //本番　Repository.sdf
            string path = @"Data Source=" + @"D:\ContentData\TEST\Repository.sdf" + @";Password=;Persist Security Info=False";

            // The buttons are YesNo, so anything other than No means Yes and the merge proceeds.
            string mes = "DBマージを実行します。よろしいですか？";
            DialogResult result = MessageBox.Show(mes, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                //「いいえ」の時の処理
                return;
            }


            //問題更新
            DataTable dtmondai = GetMondaiTableAll(path2013);
            // A read that failed with a SqlCeException returns null and that table is skipped. The
            // three tables are merged one after another, so a failure in one does not stop the
            // others.
            if (dtmondai != null)
            {
                AddInstallMondai(path, dtmondai);
            }

            //プロパティ更新
            DataTable dtpropaty = GetPropertyTableAll(path2013);
            if (dtpropaty != null)
            {
                AddInstallPropaty(path, dtpropaty);
            }

            //グリッド更新
            DataTable dtgrid = GetGridTableAll(path2013);
            if (dtgrid != null)
            {
                AddInstallGrid(path, dtgrid);
            }


            MessageBox.Show("処理完了！");

        }

        //問題を追加
        private void AddInstallMondai(string strConnMy, System.Data.DataTable dtbl1)
        {

            // Loads every existing row of questions into a DataTable, appends each source row as a
            // new row, and lets the command builder insert only the added rows on Update.
            // AcceptChanges runs only after a successful Update.
            DataSet dataset = new DataSet("Update");
            SqlCeDataAdapter objAdapter;
            DataTable objDataTbl = null;
            //初期化
            int intAddRec = 0;

            using (SqlCeConnection myConnection = new SqlCeConnection(strConnMy))
            {
                try
                {
                    // The using disposes the connection, and the finally closes it on every path
                    // as well.
                    myConnection.Open();
                    string sqlQuery = "SELECT * FROM questions";

                    // SqlDataAdapterを取得
                    objAdapter = new SqlCeDataAdapter(sqlQuery, myConnection);

                    // SqlCommandBuilder
                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(objAdapter);

                    // 結果を取得
                    objAdapter.Fill(dataset, "Text");
                    objDataTbl = dataset.Tables["Text"];

                    // An empty source table means no rows are added, but Update is still called.
                    intAddRec = dtbl1.Rows.Count;
                    for (int n = 0; n < intAddRec; n++)
                    {
                        System.Data.DataRow newRow = objDataTbl.NewRow();

                        // ItemArray copies values by position, so the source and target tables
                        // must have the same columns in the same order. A longer source row throws
                        // ArgumentException, which the SqlCeException catch does not handle.
                        newRow.ItemArray = dtbl1.Rows[n].ItemArray;

                        objDataTbl.Rows.Add(newRow);

                    }

                    // Update stops at the first failing insert, for example a duplicate key. Rows
                    // inserted before it stay in the database, and the error text is shown.
                    try
                    {
                        // CommandBuilderを作成
                        SqlCeCommandBuilder objBuilder = new SqlCeCommandBuilder(objAdapter);

                        // DataSetからDBを更新
                        objAdapter.Update(dataset, "Text");

                        // DataSetを更新したことを通知
                        objDataTbl.AcceptChanges();


                    }
                    catch (Exception ex)
                    {
                        // Only a SqlCeException from opening or filling is silently ignored by the
                        // outer catch. Other exception types leave the method.
                        MessageBox.Show(ex.Message);
                    }

                }
                catch (SqlCeException)
                {
                }
                finally
                {
                    // 接続終了
                    if (myConnection != null)
                        //接続を閉じる
                        myConnection.Close();
                }
            }
        }

        //プロパティを追加
        private void AddInstallPropaty(string strConnMy, System.Data.DataTable dtbl1)
        {

            // Same append-and-Update flow as AddInstallMondai, applied to property_values.
            DataSet dataset = new DataSet("Update");
            SqlCeDataAdapter objAdapter;
            DataTable objDataTbl = null;
            //初期化
            int intAddRec = 0;

            using (SqlCeConnection myConnection = new SqlCeConnection(strConnMy))
            {
                try
                {
                    myConnection.Open();
                    string sqlQuery = "SELECT * FROM property_values";

                    // SqlDataAdapterを取得
                    objAdapter = new SqlCeDataAdapter(sqlQuery, myConnection);

                    // SqlCommandBuilder
                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(objAdapter);

                    // 結果を取得
                    objAdapter.Fill(dataset, "Text");
                    objDataTbl = dataset.Tables["Text"];

                    intAddRec = dtbl1.Rows.Count;
                    for (int n = 0; n < intAddRec; n++)
                    {
                        System.Data.DataRow newRow = objDataTbl.NewRow();

                        newRow.ItemArray = dtbl1.Rows[n].ItemArray;

                        objDataTbl.Rows.Add(newRow);

                    }

                    // An insert error is shown, and rows inserted before it remain.
                    try
                    {
                        // CommandBuilderを作成
                        SqlCeCommandBuilder objBuilder = new SqlCeCommandBuilder(objAdapter);

                        // DataSetからDBを更新
                        objAdapter.Update(dataset, "Text");

                        // DataSetを更新したことを通知
                        objDataTbl.AcceptChanges();


                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                }
                catch (SqlCeException)
                {
                }
                finally
                {
                    // 接続終了
                    if (myConnection != null)
                        //接続を閉じる
                        myConnection.Close();
                }
            }
        }

        //グリッドを追加
        private void AddInstallGrid(string strConnMy, System.Data.DataTable dtbl1)
        {

            // Same flow for GridTbl, but the insert step catches only SqlCeException and shows
            // nothing, so a failure here passes silently.
            DataSet dataset = new DataSet("Update");
            SqlCeDataAdapter objAdapter;
            DataTable objDataTbl = null;
            //初期化
            int intAddRec = 0;

            using (SqlCeConnection myConnection = new SqlCeConnection(strConnMy))
            {
                try
                {
                    myConnection.Open();
                    string sqlQuery = "SELECT * FROM GridTbl";

                    // SqlDataAdapterを取得
                    objAdapter = new SqlCeDataAdapter(sqlQuery, myConnection);

                    // SqlCommandBuilder
                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(objAdapter);

                    // 結果を取得

                        objAdapter.Fill(dataset, "Text");
                        objDataTbl = dataset.Tables["Text"];

                    intAddRec = dtbl1.Rows.Count;
                    for (int n = 0; n < intAddRec; n++)
                    {
                        System.Data.DataRow newRow = objDataTbl.NewRow();

                        newRow.ItemArray = dtbl1.Rows[n].ItemArray;

                        objDataTbl.Rows.Add(newRow);

                    }

                    // Any other exception type from Update leaves the method.
                    try
                    {
                        // CommandBuilderを作成
                        SqlCeCommandBuilder objBuilder = new SqlCeCommandBuilder(objAdapter);

                        // DataSetからDBを更新
                        objAdapter.Update(dataset, "Text");

                        // DataSetを更新したことを通知
                        objDataTbl.AcceptChanges();


                    }
                    catch (SqlCeException)
                    {
                    }

                }
                catch (SqlCeException)
                {
                }
                finally
                {
                    // 接続終了
                    if (myConnection != null)
                        //接続を閉じる
                        myConnection.Close();
                }
            }
        }

        private System.Data.DataTable GetGridTableAll(string strConn)
        {

            // Reads GridTbl rows whose id lies between 111001 and 130514. BETWEEN includes both
            // ends. Returns null when opening or filling throws a SqlCeException, and an empty
            // table when no row matches.
            DataSet dataset = new DataSet("Update");
            SqlCeDataAdapter objAdapter;

            System.Data.DataTable objDataTbl = null;


            using (SqlCeConnection myConnection = new SqlCeConnection(strConn))
            {
                try
                {
                    myConnection.Open();

                    //問題ID制限を追加
                    string sqlQuery = "SELECT * FROM GridTbl where id between 111001 AND 130514";

                    // SqlDataAdapterを取得
                    objAdapter = new SqlCeDataAdapter(sqlQuery, myConnection);

                    // 結果を取得
                    objAdapter.Fill(dataset, "Text");
                    // Set only after Fill succeeds, which is why a caught error returns null.
                    objDataTbl = dataset.Tables["Text"];

                }
                catch (SqlCeException)
                {
                }
                finally
                {
                    // 接続終了
                    if (myConnection != null)
                        //接続を閉じる
                        myConnection.Close();
                }
            }

            // A null return makes the merge skip this table.
            return objDataTbl;
        }

        //問題を取得
        private System.Data.DataTable GetMondaiTableAll(string strConn)
        {

            // Same range filter on questions.id. This returns an empty table, not null, when
            // nothing matches.
            DataSet dataset = new DataSet("Update");
            SqlCeDataAdapter objAdapter;

            DataTable objDataTbl = null;


            using (SqlCeConnection myConnection = new SqlCeConnection(strConn))
            {
                try
                {
                    myConnection.Open();

                    //問題ID制限を追加
                    string sqlQuery = "SELECT * FROM questions where id between 111001 AND 130514";

                    // SqlDataAdapterを取得
                    objAdapter = new SqlCeDataAdapter(sqlQuery, myConnection);

                    // SqlCommandBuilder
                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(objAdapter);

                    // 結果を取得
                    objAdapter.Fill(dataset, "Text");
                    objDataTbl = dataset.Tables["Text"];
                }
                catch (SqlCeException)
                {
                }
                finally
                {
                    // 接続終了
                    if (myConnection != null)
                        //接続を閉じる
                        myConnection.Close();
                }
            }

            // The merge treats null as a read failure and skips the questions insert.
            return objDataTbl;
        }

        //プロパティを取得
        private System.Data.DataTable GetPropertyTableAll(string strConn)
        {

            // Filters property_values on question_id, not on id, using the same inclusive range.
            DataSet dataset = new DataSet("Update");
            SqlCeDataAdapter objAdapter;

            DataTable objDataTbl = null;


            using (SqlCeConnection myConnection = new SqlCeConnection(strConn))
            {
                try
                {
                    myConnection.Open();

                    //問題ID制限を追加
                    string sqlQuery = "SELECT * FROM property_values where question_id between 111001 AND 130514";

                    // SqlDataAdapterを取得
                    objAdapter = new SqlCeDataAdapter(sqlQuery, myConnection);

                    // 結果を取得
                    objAdapter.Fill(dataset, "Text");
                    objDataTbl = dataset.Tables["Text"];
                }
                catch (SqlCeException)
                {
                }
                finally
                {
                    // 接続終了
                    if (myConnection != null)
                        //接続を閉じる
                        myConnection.Close();
                }
            }

            // Null only after a caught SqlCeException. Otherwise the rows in the range are
            // returned, possibly none.
            return objDataTbl;
        }

    }
}
