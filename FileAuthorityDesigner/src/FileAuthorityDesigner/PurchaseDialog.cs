/*
 * Shows purchase information: two text lines and a clickable link. They come from the first three
 * lines of a Shift_JIS file named prc in the application folder when that file exists, and
 * otherwise from messages 38 to 40. Clicking the link passes its text to the shell to open, and
 * the single button closes the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
	/// <summary>
	/// PurchaseDialog の概要の説明です。
	/// </summary>
	public class PurchaseDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblInfo1;
		private System.Windows.Forms.Label lblInfo2;
		private System.Windows.Forms.LinkLabel lnkURL;
		private System.Windows.Forms.Button btnOK;

		public PurchaseDialog()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// Set after InitializeComponent so it replaces the designer's title.
			this.Text = Messages.Message(37);
			this.ShowIcon = false;
			UIStyle.ApplyToDialog(this, btnOK);
		}

		/// <summary>
		/// 使用されているリソースに対するクリーンアップを行います。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.lblInfo1 = new System.Windows.Forms.Label();
			this.lblInfo2 = new System.Windows.Forms.Label();
			this.lnkURL = new System.Windows.Forms.LinkLabel();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInfo1
			// 
			this.lblInfo1.AutoSize = true;
			this.lblInfo1.Location = new System.Drawing.Point(39, 13);
			this.lblInfo1.Name = "lblInfo1";
			this.lblInfo1.Size = new System.Drawing.Size(35, 12);
			this.lblInfo1.TabIndex = 0;
			this.lblInfo1.Text = "label1";
			// 
			// lblInfo2
			// 
			this.lblInfo2.AutoSize = true;
			this.lblInfo2.Location = new System.Drawing.Point(39, 41);
			this.lblInfo2.Name = "lblInfo2";
			this.lblInfo2.Size = new System.Drawing.Size(35, 12);
			this.lblInfo2.TabIndex = 1;
			this.lblInfo2.Text = "label1";
			// 
			// lnkURL
			// 
			this.lnkURL.AutoSize = true;
			this.lnkURL.Location = new System.Drawing.Point(39, 70);
			this.lnkURL.Name = "lnkURL";
			this.lnkURL.Size = new System.Drawing.Size(56, 12);
			this.lnkURL.TabIndex = 2;
			this.lnkURL.TabStop = true;
			this.lnkURL.Text = "linkLabel1";
			this.lnkURL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkURL_LinkClicked);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.Location = new System.Drawing.Point(388, 92);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(74, 21);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// PurchaseDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(469, 125);
			this.ControlBox = false;
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lnkURL);
			this.Controls.Add(this.lblInfo2);
			this.Controls.Add(this.lblInfo1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "PurchaseDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PurchaseDialog";
			this.Load += new System.EventHandler(this.PurchaseDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void PurchaseDialog_Load(object sender, System.EventArgs e)
		{
			// Lines after the third are read but ignored. A file with fewer lines leaves the
			// remaining controls showing their designer placeholder texts.
			string style=Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "prc");
 			if(File.Exists(style))
			{
 				using(StreamReader sr=new StreamReader(style, System.Text.Encoding.GetEncoding("Shift_JIS")))
				{
					int i=0;
					string temp;
					while((temp=sr.ReadLine())!=null){
 						switch(i){
							case 0:
								this.lblInfo1.Text=temp;
								break;
							case 1:
								this.lblInfo2.Text=temp;
								break;
							case 2:
								this.lnkURL.Text=temp;
								break;
						}
						i++;
					}
				}
			}
			else
			{
				this.lblInfo1.Text = Messages.Message(38);
				this.lblInfo2.Text = Messages.Message(39);
				this.lnkURL.Text = Messages.Message(40);
			}
		}

		private void lnkURL_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The displayed text itself is started as a process, so the third line of the file, or
			// message 40, must be something the shell can open, such as a web address.
			System.Diagnostics.Process.Start(this.lnkURL.Text);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// btnOK is both AcceptButton and CancelButton with DialogResult Cancel, so Enter,
			// Escape and a click all close the dialog with Cancel.
			this.Close();
		}
	}
}
