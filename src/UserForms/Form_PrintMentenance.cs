/*
 * On load, binds the read-only grid to what ClsDB.GetPrintDataSetGrid returns for
 * ClsDB.GetKyokaID() and the "ment" argument; the form has no other logic.
 */
using System;
using System.Windows.Forms;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    /// <summary>
    /// プリントメンテナンス
    /// </summary>
    public partial class Form_PrintMentenance : Form
    {
        public Form_PrintMentenance()
        {
            InitializeComponent();
        }

        //カレント教科のプリントをメンテナンスモードで一覧
        private void Form_PrintMentenance_Load(object sender, EventArgs e)
        {
            dataGridView1.DataSource = ClsDB.GetPrintDataSetGrid(ClsDB.GetKyokaID(), "ment");
        }
    }
}
