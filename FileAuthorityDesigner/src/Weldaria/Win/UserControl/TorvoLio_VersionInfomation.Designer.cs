namespace Weldaria.Win.UserControl
{
    partial class TorvoLio_VersionInfomation
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxCompanyName;
        private System.Windows.Forms.TextBox textBoxProductName;
        private System.Windows.Forms.TextBox textBoxProductVersion;
        private System.Windows.Forms.Button buttonOK;
        private TorvoLio_UC_CompanyLink torvoLio_UC_CompanyLink;
        private TorvoLio_UC_CompanyLink torvoLio_UC_CompanyLink1;
    
        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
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
            this.labelCopyright = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxCompanyName = new System.Windows.Forms.TextBox();
            this.textBoxProductName = new System.Windows.Forms.TextBox();
            this.textBoxProductVersion = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.torvoLio_UC_CompanyLink = new Weldaria.Win.UserControl.TorvoLio_UC_CompanyLink();
            this.SuspendLayout();
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelCopyright.Location = new System.Drawing.Point(146, 80);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(82, 15);
            this.labelCopyright.TabIndex = 10;
            this.labelCopyright.Text = "著作権情報";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label3.Location = new System.Drawing.Point(146, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 15);
            this.label3.TabIndex = 8;
            this.label3.Text = "会社名";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new System.Drawing.Point(146, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 15);
            this.label2.TabIndex = 7;
            this.label2.Text = "製品名";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(146, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 15);
            this.label1.TabIndex = 6;
            this.label1.Text = "バージョン";
            // 
            // textBoxCompanyName
            // 
            this.textBoxCompanyName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxCompanyName.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBoxCompanyName.Location = new System.Drawing.Point(228, 60);
            this.textBoxCompanyName.Name = "textBoxCompanyName";
            this.textBoxCompanyName.ReadOnly = true;
            this.textBoxCompanyName.Size = new System.Drawing.Size(360, 15);
            this.textBoxCompanyName.TabIndex = 5;
            this.textBoxCompanyName.Text = "CompanyName";
            // 
            // textBoxProductName
            // 
            this.textBoxProductName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxProductName.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBoxProductName.Location = new System.Drawing.Point(228, 20);
            this.textBoxProductName.Name = "textBoxProductName";
            this.textBoxProductName.ReadOnly = true;
            this.textBoxProductName.Size = new System.Drawing.Size(360, 15);
            this.textBoxProductName.TabIndex = 4;
            this.textBoxProductName.Text = "ProductName";
            // 
            // textBoxProductVersion
            // 
            this.textBoxProductVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxProductVersion.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBoxProductVersion.Location = new System.Drawing.Point(228, 40);
            this.textBoxProductVersion.Name = "textBoxProductVersion";
            this.textBoxProductVersion.ReadOnly = true;
            this.textBoxProductVersion.Size = new System.Drawing.Size(360, 15);
            this.textBoxProductVersion.TabIndex = 3;
            this.textBoxProductVersion.Text = "ProductVersion";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOK.Location = new System.Drawing.Point(506, 104);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // torvoLio_UC_CompanyLink
            // 
            this.torvoLio_UC_CompanyLink.Location = new System.Drawing.Point(147, 98);
            this.torvoLio_UC_CompanyLink.Name = "torvoLio_UC_CompanyLink";
            this.torvoLio_UC_CompanyLink.Size = new System.Drawing.Size(371, 29);
            this.torvoLio_UC_CompanyLink.TabIndex = 11;
            this.torvoLio_UC_CompanyLink.TargetURL = "http://www.vendor.example";
            // 
            // TorvoLio_VersionInfomation
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(591, 141);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxCompanyName);
            this.Controls.Add(this.torvoLio_UC_CompanyLink);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxProductVersion);
            this.Controls.Add(this.textBoxProductName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TorvoLio_VersionInfomation";
            this.Text = "VersionInfomation";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
