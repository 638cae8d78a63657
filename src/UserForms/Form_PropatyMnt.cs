/*
 * On load, lists what ClsDB.GetDataSetPropatys gives for the ID from ClsDB.GetKyokaID and keeps
 * that ID in strID; the button asks ClsDB.MakeGridTbl to rebuild for the same ID, reporting a
 * return of 0 as done and anything else as an error.
 */
using System;
using System.Windows.Forms;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    /// <summary>
    /// プロパティ管理
    /// </summary>
    public partial class Form_PropatyMnt : Form
    {
        private string strID;

        public Form_PropatyMnt()
        {
            InitializeComponent();
        }

        private void Form_PropatyMnt_Load(object sender, EventArgs e)
        {
            strID = ClsDB.GetKyokaID();
            dataGridView1.DataSource = ClsDB.GetDataSetPropatys(strID);
        }

        //プロパティからグリッドテーブルを作り直す
        private void buttonMakeGrid_Click(object sender, EventArgs e)
        {
            if (ClsDB.MakeGridTbl(strID) == 0)
            {
                MessageBox.Show("完了");
            }
            else
            {
                MessageBox.Show("グリッドテーブル作成エラー！");
            }
        }
    }
}
