namespace D_Meter
{
    partial class Form_Read
    {
        /// <summary>
        /// 必要なデザイナー変数です。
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
        
        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.TB_Folder = new System.Windows.Forms.TextBox();
            this.Tb_FileName = new System.Windows.Forms.TextBox();
            this.Tb_Comment = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.Bt_Sansyo = new System.Windows.Forms.Button();
            this.Bt_Save = new System.Windows.Forms.Button();
            this.Bt_Exit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(35, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "保存先/Save in";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.label2.Location = new System.Drawing.Point(17, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(135, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "ファイル名/Name";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.label3.Location = new System.Drawing.Point(5, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(148, 23);
            this.label3.TabIndex = 2;
            this.label3.Text = "コメント/Comment";
            // 
            // TB_Folder
            // 
            this.TB_Folder.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.TB_Folder.Location = new System.Drawing.Point(154, 15);
            this.TB_Folder.Name = "TB_Folder";
            this.TB_Folder.Size = new System.Drawing.Size(422, 30);
            this.TB_Folder.TabIndex = 3;
            // 
            // Tb_FileName
            // 
            this.Tb_FileName.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.Tb_FileName.Location = new System.Drawing.Point(154, 52);
            this.Tb_FileName.Name = "Tb_FileName";
            this.Tb_FileName.Size = new System.Drawing.Size(422, 30);
            this.Tb_FileName.TabIndex = 4;
            // 
            // Tb_Comment
            // 
            this.Tb_Comment.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.Tb_Comment.Location = new System.Drawing.Point(154, 89);
            this.Tb_Comment.Name = "Tb_Comment";
            this.Tb_Comment.Size = new System.Drawing.Size(422, 30);
            this.Tb_Comment.TabIndex = 5;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(154, 125);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(422, 10);
            this.progressBar1.TabIndex = 6;
            // 
            // Bt_Sansyo
            // 
            this.Bt_Sansyo.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.Bt_Sansyo.Location = new System.Drawing.Point(582, 17);
            this.Bt_Sansyo.Name = "Bt_Sansyo";
            this.Bt_Sansyo.Size = new System.Drawing.Size(108, 27);
            this.Bt_Sansyo.TabIndex = 7;
            this.Bt_Sansyo.Text = "参照/Browse";
            this.Bt_Sansyo.UseVisualStyleBackColor = true;
            this.Bt_Sansyo.Click += new System.EventHandler(this.Bt_Sansyo_Click);
            // 
            // Bt_Save
            // 
            this.Bt_Save.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.Bt_Save.Location = new System.Drawing.Point(582, 64);
            this.Bt_Save.Name = "Bt_Save";
            this.Bt_Save.Size = new System.Drawing.Size(105, 50);
            this.Bt_Save.TabIndex = 8;
            this.Bt_Save.Text = "保存/Save";
            this.Bt_Save.UseVisualStyleBackColor = true;
            this.Bt_Save.Click += new System.EventHandler(this.Bt_Save_Click);
            // 
            // Bt_Exit
            // 
            this.Bt_Exit.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(128)));
            this.Bt_Exit.Location = new System.Drawing.Point(695, 64);
            this.Bt_Exit.Name = "Bt_Exit";
            this.Bt_Exit.Size = new System.Drawing.Size(105, 50);
            this.Bt_Exit.TabIndex = 9;
            this.Bt_Exit.Text = "戻る/Return";
            this.Bt_Exit.UseVisualStyleBackColor = true;
            this.Bt_Exit.Click += new System.EventHandler(this.Bt_Exit_Click);
            // 
            // Form_Read
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(803, 140);
            this.ControlBox = false;
            this.Controls.Add(this.Bt_Exit);
            this.Controls.Add(this.Bt_Save);
            this.Controls.Add(this.Bt_Sansyo);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.Tb_Comment);
            this.Controls.Add(this.Tb_FileName);
            this.Controls.Add(this.TB_Folder);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Read";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "データ読込み";
            this.Load += new System.EventHandler(this.Form_Read_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion //Windows フォーム デザイナーで生成されたコード

    }
}
