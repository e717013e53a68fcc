namespace D_Meter
{
    partial class Form_Delete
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

        #region Windows フォーム デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.Bt_Yes = new System.Windows.Forms.Button();
            this.Bt_No = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(4, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(352, 60);
            this.label1.TabIndex = 0;
            this.label1.Text = "D-Meter のデータをすべて消去します、よろしいですか？\r\n\r\nAre you sure you want to erase all of the data?";
            // 
            // Bt_Yes
            // 
            this.Bt_Yes.Location = new System.Drawing.Point(202, 93);
            this.Bt_Yes.Name = "Bt_Yes";
            this.Bt_Yes.Size = new System.Drawing.Size(85, 32);
            this.Bt_Yes.TabIndex = 1;
            this.Bt_Yes.Text = "はい(Y)";
            this.Bt_Yes.UseVisualStyleBackColor = true;
            this.Bt_Yes.Click += new System.EventHandler(this.Bt_Yes_Click);
            // 
            // Bt_No
            // 
            this.Bt_No.Location = new System.Drawing.Point(296, 93);
            this.Bt_No.Name = "Bt_No";
            this.Bt_No.Size = new System.Drawing.Size(85, 32);
            this.Bt_No.TabIndex = 2;
            this.Bt_No.Text = "いいえ(N)";
            this.Bt_No.UseVisualStyleBackColor = true;
            this.Bt_No.Click += new System.EventHandler(this.Bt_No_Click);
            // 
            // Form_Delete
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(388, 136);
            this.ControlBox = false;
            this.Controls.Add(this.Bt_No);
            this.Controls.Add(this.Bt_Yes);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Delete";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "データ消去";
            this.Load += new System.EventHandler(this.Form_Delete_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button Bt_Yes;
        private System.Windows.Forms.Button Bt_No;
    }
}
