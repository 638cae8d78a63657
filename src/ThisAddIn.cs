/*
 * Holds the add-in's settings and the host's Word Application, shared through the static
 * Globals.ThisAddIn field; ThisAddIn_Startup only creates the admin menu form and shows it without
 * blocking, so it returns at once and the caller must run the message loop.
 */
using System;
using CalriTix.UserForms;

namespace CalriTix
{
    /// <summary>
    /// アドイン本体。ホスト（Word）が Application を渡し、起動時に管理メニューを開く。
    /// </summary>
    public class ThisAddIn
    {
        /// <summary>ホストの Word アプリケーション</summary>
        public Microsoft.Office.Interop.Word.Application Application;

        /// <summary>広い画面でのフォント倍率</summary>
        public float F_size = 1.25F;

        /// <summary>フォントを拡大する画面の横幅（この幅以上で拡大）</summary>
        public int W_size = 1600;

        /// <summary>ディスク上のデータフォルダ</summary>
        public string CD_DATA_PATH = "\\sysavelHS";

        /// <summary>プリントメンテナンス画面</summary>
        public Form_PrintMentenance formPrintMnt;

        public void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Form_KanriMenu formKanri = new Form_KanriMenu();
            formKanri.Show();
        }
    }

    /// <summary>
    /// アドインの共有オブジェクト
    /// </summary>
    public static class Globals
    {
        public static ThisAddIn ThisAddIn;
    }
}
