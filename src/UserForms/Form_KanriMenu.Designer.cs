namespace CalriTix.UserForms
{
    partial class Form_KanriMenu
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button_MakeFolderFromXML = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.button_CSV = new System.Windows.Forms.Button();
            this.buttonPrintAdd = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button_Shougakou = new System.Windows.Forms.Button();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.buttonQuestionMnt = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.buttonPropaty = new System.Windows.Forms.Button();
            this.textBoxKyokaID = new System.Windows.Forms.TextBox();
            this.buttonMondaiNo3keta = new System.Windows.Forms.Button();
            this.buttonDBmarge = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button1.Location = new System.Drawing.Point(241, 223);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(79, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Word取り込み";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // button2
            // 
            this.button2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button2.Location = new System.Drawing.Point(241, 252);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(88, 24);
            this.button2.TabIndex = 1;
            this.button2.Text = "流し込みテスト";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button3.Location = new System.Drawing.Point(47, 247);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(55, 22);
            this.button3.TabIndex = 2;
            this.button3.Text = "テスト2";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Visible = false;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button_MakeFolderFromXML
            // 
            this.button_MakeFolderFromXML.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_MakeFolderFromXML.Location = new System.Drawing.Point(108, 247);
            this.button_MakeFolderFromXML.Name = "button_MakeFolderFromXML";
            this.button_MakeFolderFromXML.Size = new System.Drawing.Size(127, 19);
            this.button_MakeFolderFromXML.TabIndex = 3;
            this.button_MakeFolderFromXML.Text = "XMLからフォルダ作成";
            this.button_MakeFolderFromXML.UseVisualStyleBackColor = true;
            this.button_MakeFolderFromXML.Visible = false;
            this.button_MakeFolderFromXML.Click += new System.EventHandler(this.button_MakeFolderFromXML_Click);
            // 
            // button_CSV
            // 
            this.button_CSV.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_CSV.Location = new System.Drawing.Point(29, 27);
            this.button_CSV.Name = "button_CSV";
            this.button_CSV.Size = new System.Drawing.Size(145, 32);
            this.button_CSV.TabIndex = 4;
            this.button_CSV.Text = "問題CSVファイル登録";
            this.button_CSV.UseVisualStyleBackColor = true;
            this.button_CSV.Click += new System.EventHandler(this.button_CSV_Click);
            // 
            // buttonPrintAdd
            // 
            this.buttonPrintAdd.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonPrintAdd.Location = new System.Drawing.Point(29, 67);
            this.buttonPrintAdd.Name = "buttonPrintAdd";
            this.buttonPrintAdd.Size = new System.Drawing.Size(145, 32);
            this.buttonPrintAdd.TabIndex = 5;
            this.buttonPrintAdd.Text = "プリントCSVファイル登録";
            this.buttonPrintAdd.UseVisualStyleBackColor = false;
            this.buttonPrintAdd.Visible = false;
            this.buttonPrintAdd.Click += new System.EventHandler(this.buttonPrintAdd_Click);
            // 
            // button4
            // 
            this.button4.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button4.Location = new System.Drawing.Point(342, 251);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(68, 25);
            this.button4.TabIndex = 6;
            this.button4.Text = "DBクリア";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button_Shougakou
            // 
            this.button_Shougakou.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_Shougakou.Location = new System.Drawing.Point(29, 107);
            this.button_Shougakou.Name = "button_Shougakou";
            this.button_Shougakou.Size = new System.Drawing.Size(145, 32);
            this.button_Shougakou.TabIndex = 7;
            this.button_Shougakou.Text = "小学校プリントCSV登録";
            this.button_Shougakou.UseVisualStyleBackColor = true;
            this.button_Shougakou.Visible = false;
            this.button_Shougakou.Click += new System.EventHandler(this.button_Shougakou_Click);
            // 
            // treeView1
            // 
            this.treeView1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.treeView1.Location = new System.Drawing.Point(14, 247);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(27, 29);
            this.treeView1.TabIndex = 8;
            this.treeView1.Visible = false;
            // 
            // buttonQuestionMnt
            // 
            this.buttonQuestionMnt.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonQuestionMnt.Location = new System.Drawing.Point(195, 27);
            this.buttonQuestionMnt.Name = "buttonQuestionMnt";
            this.buttonQuestionMnt.Size = new System.Drawing.Size(140, 32);
            this.buttonQuestionMnt.TabIndex = 9;
            this.buttonQuestionMnt.Text = "問題メンテナンス";
            this.buttonQuestionMnt.UseVisualStyleBackColor = true;
            this.buttonQuestionMnt.Click += new System.EventHandler(this.buttonQuestionMnt_Click);
            // 
            // button6
            // 
            this.button6.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button6.Location = new System.Drawing.Point(195, 67);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(140, 32);
            this.button6.TabIndex = 11;
            this.button6.Text = "プリントメンテナンス";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Visible = false;
            this.button6.Click += new System.EventHandler(this.buttonPrintMnt_Click);
            // 
            // buttonPropaty
            // 
            this.buttonPropaty.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonPropaty.Location = new System.Drawing.Point(194, 107);
            this.buttonPropaty.Name = "buttonPropaty";
            this.buttonPropaty.Size = new System.Drawing.Size(140, 32);
            this.buttonPropaty.TabIndex = 12;
            this.buttonPropaty.Text = "プロパティ管理";
            this.buttonPropaty.UseVisualStyleBackColor = true;
            this.buttonPropaty.Click += new System.EventHandler(this.buttonPropaty_Click);
            // 
            // textBoxKyokaID
            // 
            this.textBoxKyokaID.Location = new System.Drawing.Point(29, 146);
            this.textBoxKyokaID.Name = "textBoxKyokaID";
            this.textBoxKyokaID.Size = new System.Drawing.Size(106, 18);
            this.textBoxKyokaID.TabIndex = 13;
            // 
            // buttonMondaiNo3keta
            // 
            this.buttonMondaiNo3keta.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonMondaiNo3keta.Location = new System.Drawing.Point(29, 170);
            this.buttonMondaiNo3keta.Name = "buttonMondaiNo3keta";
            this.buttonMondaiNo3keta.Size = new System.Drawing.Size(145, 34);
            this.buttonMondaiNo3keta.TabIndex = 14;
            this.buttonMondaiNo3keta.Text = "問題タイトルを３ケタに";
            this.buttonMondaiNo3keta.UseVisualStyleBackColor = true;
            this.buttonMondaiNo3keta.Click += new System.EventHandler(this.buttonMondaiNo3keta_Click);
            // 
            // buttonDBmarge
            // 
            this.buttonDBmarge.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.buttonDBmarge.Location = new System.Drawing.Point(342, 215);
            this.buttonDBmarge.Name = "buttonDBmarge";
            this.buttonDBmarge.Size = new System.Drawing.Size(67, 30);
            this.buttonDBmarge.TabIndex = 15;
            this.buttonDBmarge.Text = "DBマージ";
            this.buttonDBmarge.UseVisualStyleBackColor = true;
            this.buttonDBmarge.Click += new System.EventHandler(this.buttonDBmarge_Click);
            // 
            // KanriMenu
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(422, 282);
            this.Controls.Add(this.buttonDBmarge);
            this.Controls.Add(this.buttonMondaiNo3keta);
            this.Controls.Add(this.textBoxKyokaID);
            this.Controls.Add(this.buttonPropaty);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.buttonQuestionMnt);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.button_Shougakou);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.buttonPrintAdd);
            this.Controls.Add(this.button_CSV);
            this.Controls.Add(this.button_MakeFolderFromXML);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.MaximizeBox = false;
            this.Name = "Form_KanriMenu";
            this.Text = "管理メニュー";
            this.Load += new System.EventHandler(this.Form_KanriMenu_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button_MakeFolderFromXML;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button button_CSV;
        private System.Windows.Forms.Button buttonPrintAdd;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button_Shougakou;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Button buttonQuestionMnt;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button buttonPropaty;
        private System.Windows.Forms.TextBox textBoxKyokaID;
        private System.Windows.Forms.Button buttonMondaiNo3keta;
        private System.Windows.Forms.Button buttonDBmarge;
    }
}
