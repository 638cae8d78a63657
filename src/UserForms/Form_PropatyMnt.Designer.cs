namespace CalriTix.UserForms
{
    partial class Form_PropatyMnt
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
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.buttonMakeGrid = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.Size = new System.Drawing.Size(560, 300);
            this.dataGridView1.TabIndex = 0;
            // 
            // buttonMakeGrid
            // 
            this.buttonMakeGrid.Location = new System.Drawing.Point(12, 320);
            this.buttonMakeGrid.Name = "buttonMakeGrid";
            this.buttonMakeGrid.Size = new System.Drawing.Size(160, 32);
            this.buttonMakeGrid.TabIndex = 1;
            this.buttonMakeGrid.Text = "グリッド再作成";
            this.buttonMakeGrid.UseVisualStyleBackColor = true;
            this.buttonMakeGrid.Click += new System.EventHandler(this.buttonMakeGrid_Click);
            // 
            // Form_PropatyMnt
            // 
            this.ClientSize = new System.Drawing.Size(584, 364);
            this.Controls.Add(this.buttonMakeGrid);
            this.Controls.Add(this.dataGridView1);
            this.Name = "Form_PropatyMnt";
            this.Text = "プロパティ管理";
            this.Load += new System.EventHandler(this.Form_PropatyMnt_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button buttonMakeGrid;
    }
}
