/*
 * Shows the licence key entry dialog and decides whether the typed key registers the product. A
 * key matching a built-in legacy key sets the shared licence status to VALID without touching
 * storage. Any other key goes to PID.PIDCore.WriteLic. A VALID result is accepted only if the term
 * it leaves in pidValues reaches the fixed cutoff. The caller reads DialogResult: OK on success,
 * Cancel only through the cancel button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
	/// <summary>
	/// PIDWin_RegFormFAD2 の概要の説明です。
	/// </summary>
	public class PIDWin_RegFormFAD2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox KeyValue;
		private System.Windows.Forms.Button RegButton;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label MessageLabel;

		public PIDWin_RegFormFAD2()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			UIStyle.ApplyToDialog(this, RegButton);
		}

		/// <summary>
		/// Replaces the designer placeholder texts with localized resource strings and message
		/// 10018 once the form loads.
		/// </summary>
		private void RegistrationPIDForm_Load(object sender, System.EventArgs e)
		{
			//リソースローダーを使用
			this.Text = MultiCommon.CultureControl.GetResString("FRM_REG_TTL");
			this.MessageLabel.Text = FileAuthorityDesigner.Lib.Messages.Message(10018);
			this.RegButton.Text = MultiCommon.CultureControl.GetResString("FRM_REG_BTN_REG");
			this.buttonCancel.Text = MultiCommon.CultureControl.GetResString("FRM_REG_BTN_CAN");
		}

		private void RegButton_Click(object sender, System.EventArgs e)
		{
			// The legacy check runs first, so legacy keys never reach WriteLic and no lic file is
			// written or removed for them.
			if( this.ChkOldV1( KeyValue.Text ) )
			{
				PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.VALID;
				this.DialogResult = DialogResult.OK;
				this.Close(); 
				return;
			}

			// On VALID, the term that WriteLic stored in pidValues is compared with the cutoff. A
			// term ending earlier makes the key refused, and its stored file is removed.
			if( ( PID.PIDCore.WriteLic( this.KeyValue.Text ) ) == PID.PIDCore.LIC_STATUS.VALID )
			{
				//有効期限が 2099 年でない
				if( PID.PIDCore.GlobalPIDValues.pidValues.TermOfValidity < System.DateTime.ParseExact( "2099/12/31","yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture ) )
				{
					//無効なので lic を削除する
					System.IO.File.Delete( System.IO.Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "lic" ) );
					MessageBox.Show(this, MultiCommon.CultureControl.GetResString("FRM_REG_ERR_INV"),Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					// Resets the shared status so it stops reporting the just-written licence as
					// valid. The dialog stays open for another try.
					PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.Empty;
				}
				else
				{
					this.DialogResult = DialogResult.OK;
					this.Close(); 
				}
			}
			else
			{
				// An invalid key leaves the dialog open with the typed text intact for another
				// attempt.
				MessageBox.Show(this, MultiCommon.CultureControl.GetResString("FRM_REG_ERR_INV"),Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			// Cancelling always shows a warning before returning Cancel. Escape also ends up here,
			// because buttonCancel is the form's CancelButton.
			MessageBox.Show(this, MultiCommon.CultureControl.GetResString("FRM_REG_REG_CAN"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			this.DialogResult = DialogResult.Cancel;
			this.Close(); 
		}

		/// <summary>
		/// V1の個人レライセンスチェックを行う
		/// </summary>
		private bool ChkOldV1( String key )
		{
			bool bRet = false;

			String[] oldkeys = new String[] 
			{ 
				"LEGACY_LICENSE_KEY_01",
				"LEGACY_LICENSE_KEY_02",
				"LEGACY_LICENSE_KEY_03",
				"LEGACY_LICENSE_KEY_04",
				"LEGACY_LICENSE_KEY_05",
				"LEGACY_LICENSE_KEY_06",
				"LEGACY_LICENSE_KEY_07",
				"LEGACY_LICENSE_KEY_08",
				"LEGACY_LICENSE_KEY_09",
				"LEGACY_LICENSE_KEY_10"
			};

			// Both sides are lowercased, so the comparison ignores case; the first match ends the
			// loop.
			foreach( String key2 in oldkeys )
			{
				if( key2.ToLower() == key.ToLower() )
				{
					bRet = true;
					break;
				}
			}

			return( bRet );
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
			this.KeyValue = new System.Windows.Forms.TextBox();
			this.RegButton = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.MessageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// KeyValue
			// 
			this.KeyValue.Location = new System.Drawing.Point(14, 44);
			this.KeyValue.MaxLength = 128;
			this.KeyValue.Name = "KeyValue";
			this.KeyValue.Size = new System.Drawing.Size(343, 19);
			this.KeyValue.TabIndex = 0;
			// 
			// RegButton
			// 
			this.RegButton.Location = new System.Drawing.Point(73, 89);
			this.RegButton.Name = "RegButton";
			this.RegButton.Size = new System.Drawing.Size(75, 23);
			this.RegButton.TabIndex = 5;
			this.RegButton.Text = "OK";
			this.RegButton.UseVisualStyleBackColor = true;
			this.RegButton.Click += new System.EventHandler(this.RegButton_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(226, 89);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// MessageLabel
			// 
			this.MessageLabel.AutoSize = true;
			this.MessageLabel.Location = new System.Drawing.Point(14, 13);
			this.MessageLabel.Name = "MessageLabel";
			this.MessageLabel.Size = new System.Drawing.Size(35, 12);
			this.MessageLabel.TabIndex = 7;
			this.MessageLabel.Text = "label1";
			// 
			// RegistrationPIDForm
			// 
			this.CancelButton = this.buttonCancel;
			this.AcceptButton = this.RegButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(369, 129);
			this.ControlBox = false;
			this.Controls.Add(this.MessageLabel);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.RegButton);
			this.Controls.Add(this.KeyValue);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PIDWin_RegFormFAD2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Registration of a License";
			this.Load += new System.EventHandler(this.RegistrationPIDForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
