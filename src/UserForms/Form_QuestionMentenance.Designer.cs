namespace CalriTix.UserForms
{
    partial class Form_QuestionMentenance
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.flowGakko = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowSeries = new System.Windows.Forms.FlowLayoutPanel();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.columnSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonAllSel = new System.Windows.Forms.Button();
            this.buttonAllClear = new System.Windows.Forms.Button();
            this.buttonListAdd = new System.Windows.Forms.Button();
            this.buttonListClear = new System.Windows.Forms.Button();
            this.flowGakko.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // flowGakko
            // 
            this.flowGakko.AutoScroll = true;
            this.flowGakko.Controls.Add(this.flowLayoutPanel1);
            this.flowGakko.Location = new System.Drawing.Point(12, 12);
            this.flowGakko.Name = "flowGakko";
            this.flowGakko.Size = new System.Drawing.Size(400, 500);
            this.flowGakko.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // flowSeries
            // 
            this.flowSeries.AutoSize = true;
            this.flowSeries.Name = "flowSeries";
            this.flowSeries.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnSelect,
            this.columnID,
            this.columnFileName});
            this.dataGridView1.Location = new System.Drawing.Point(420, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(460, 500);
            this.dataGridView1.TabIndex = 1;
            // 
            // columnSelect
            // 
            this.columnSelect.HeaderText = "選択";
            this.columnSelect.Name = "columnSelect";
            // 
            // columnID
            // 
            this.columnID.HeaderText = "問題ID";
            this.columnID.Name = "columnID";
            this.columnID.ReadOnly = true;
            // 
            // columnFileName
            // 
            this.columnFileName.HeaderText = "ファイル名";
            this.columnFileName.Name = "columnFileName";
            this.columnFileName.ReadOnly = true;
            // 
            // buttonAllSel
            // 
            this.buttonAllSel.Location = new System.Drawing.Point(420, 520);
            this.buttonAllSel.Name = "buttonAllSel";
            this.buttonAllSel.Size = new System.Drawing.Size(100, 30);
            this.buttonAllSel.TabIndex = 2;
            this.buttonAllSel.Text = "すべて選択";
            this.buttonAllSel.UseVisualStyleBackColor = true;
            this.buttonAllSel.Click += new System.EventHandler(this.buttonAllSel_Click);
            // 
            // buttonAllClear
            // 
            this.buttonAllClear.Location = new System.Drawing.Point(526, 520);
            this.buttonAllClear.Name = "buttonAllClear";
            this.buttonAllClear.Size = new System.Drawing.Size(100, 30);
            this.buttonAllClear.TabIndex = 3;
            this.buttonAllClear.Text = "すべて解除";
            this.buttonAllClear.UseVisualStyleBackColor = true;
            this.buttonAllClear.Click += new System.EventHandler(this.buttonAllClear_Click);
            // 
            // buttonListAdd
            // 
            this.buttonListAdd.Location = new System.Drawing.Point(632, 520);
            this.buttonListAdd.Name = "buttonListAdd";
            this.buttonListAdd.Size = new System.Drawing.Size(100, 30);
            this.buttonListAdd.TabIndex = 4;
            this.buttonListAdd.Text = "一覧に追加";
            this.buttonListAdd.UseVisualStyleBackColor = true;
            this.buttonListAdd.Click += new System.EventHandler(this.buttonListAdd_Click);
            // 
            // buttonListClear
            // 
            this.buttonListClear.Location = new System.Drawing.Point(738, 520);
            this.buttonListClear.Name = "buttonListClear";
            this.buttonListClear.Size = new System.Drawing.Size(120, 30);
            this.buttonListClear.TabIndex = 5;
            this.buttonListClear.Text = "選択リストクリア";
            this.buttonListClear.UseVisualStyleBackColor = true;
            this.buttonListClear.Click += new System.EventHandler(this.buttonListClear_Click);
            // 
            // Form_QuestionMentenance
            // 
            this.ClientSize = new System.Drawing.Size(892, 562);
            this.Controls.Add(this.buttonListClear);
            this.Controls.Add(this.buttonListAdd);
            this.Controls.Add(this.buttonAllClear);
            this.Controls.Add(this.buttonAllSel);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.flowGakko);
            this.Name = "Form_QuestionMentenance";
            this.Text = "問題メンテナンス";
            this.Load += new System.EventHandler(this.Form_QuestionMentenance_Load);
            this.flowGakko.ResumeLayout(false);
            this.flowGakko.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowGakko;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowSeries;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnID;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnFileName;
        private System.Windows.Forms.Button buttonAllSel;
        private System.Windows.Forms.Button buttonAllClear;
        private System.Windows.Forms.Button buttonListAdd;
        private System.Windows.Forms.Button buttonListClear;

        // シリーズ欄（MakeSeriesPropaty, MakeSeriesListBox が作成する）
        private System.Windows.Forms.FlowLayoutPanel flowText;
        private System.Windows.Forms.FlowLayoutPanel flowShidosho;
        private System.Windows.Forms.FlowLayoutPanel flowSankousho;
        private System.Windows.Forms.FlowLayoutPanel flowMondai;
        private System.Windows.Forms.FlowLayoutPanel flowSystem1;
        private System.Windows.Forms.FlowLayoutPanel flowSystem2;
        private System.Windows.Forms.FlowLayoutPanel flowSystem3;
        private System.Windows.Forms.FlowLayoutPanel flowSystem4;
        private System.Windows.Forms.FlowLayoutPanel flowSystem5;
        private System.Windows.Forms.FlowLayoutPanel flowSystem6;
        private System.Windows.Forms.FlowLayoutPanel flowSystem7;
        private System.Windows.Forms.FlowLayoutPanel flowSystem8;
        private System.Windows.Forms.FlowLayoutPanel flowSystem9;
        private System.Windows.Forms.Label labelSeries;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Label labelShidosho;
        private System.Windows.Forms.Label labelSashiJH;
        private System.Windows.Forms.Label labelSashiH;
        private System.Windows.Forms.Label labelSystem1;
        private System.Windows.Forms.Label labelSystem2;
        private System.Windows.Forms.Label labelSystem3;
        private System.Windows.Forms.Label labelSystem4;
        private System.Windows.Forms.Label labelSystem5;
        private System.Windows.Forms.Label labelSystem1Text1;
        private System.Windows.Forms.Label labelSystem1Text2;
        private System.Windows.Forms.Label labelSystem1Text3;
        private System.Windows.Forms.Label labelSystem2Text1;
        private System.Windows.Forms.Label labelSystem2Text2;
        private System.Windows.Forms.Label labelSystem2Text3;
        private System.Windows.Forms.CheckBox[] seriesChekBoxes;
        private System.Windows.Forms.CheckedListBox listSashiBox;
    }
}
