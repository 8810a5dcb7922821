/*
 * Lets the user enter a licence key of up to 128 characters, passes it to PIDCore.WriteLic and
 * reports each outcome in a message box. On load the texts are localised, and if a licence is
 * already valid the form says so and closes. Only a VALID result sets DialogResult OK and closes
 * the form. Failures leave it open for another try, and Cancel announces the cancellation and
 * returns Cancel.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
	public class PIDWin_RegFormFAD1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox KeyValue;
		private System.Windows.Forms.Button RegButton;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label MessageLabel;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public PIDWin_RegFormFAD1()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			UIStyle.ApplyToDialog(this, RegButton);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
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
			// PIDWin_RegFormFAD1
			// 
			this.AcceptButton = this.RegButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(369, 129);
			this.ControlBox = false;
			this.Controls.Add(this.MessageLabel);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.RegButton);
			this.Controls.Add(this.KeyValue);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PIDWin_RegFormFAD1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Registration of a License";
			this.Load += new System.EventHandler(this.RegistrationPIDForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void RegistrationPIDForm_Load(object sender, System.EventArgs e) {
			// The designer texts are replaced with resource strings for the current culture each
			// time the form loads.
			this.Text = MultiCommon.CultureControl.GetResString("FRM_REG_TTL");
			this.MessageLabel.Text = MultiCommon.CultureControl.GetResString("FRM_REG_LBL_MSG");
			this.RegButton.Text = MultiCommon.CultureControl.GetResString("FRM_REG_BTN_REG");
			this.buttonCancel.Text = MultiCommon.CultureControl.GetResString("FRM_REG_BTN_CAN");

			// With a licence already valid there is nothing to register, so the form closes
			// straight away after the notice.
			if (PID.PIDCore.GlobalPIDValues.pidValues.IsValid) {
				MessageBox.Show(this,
					MultiCommon.CultureControl.GetResString("FRM_REG_MSG_ARDY"),
					Application.ProductName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				Close();
			}
		}

		/// <summary>
		/// RegButton is the form's AcceptButton, so pressing Enter in the key box also runs this
		/// handler.
		/// </summary>
		private void RegButton_Click(object sender, System.EventArgs e) {
			// The key text is passed exactly as typed, and the returned status picks one branch
			// below. Every status except VALID leaves the form open.
			PID.PIDCore.LIC_STATUS licRet = PID.PIDCore.WriteLic(this.KeyValue.Text);
			switch (licRet) {
				case PID.PIDCore.LIC_STATUS.INVALID_KEY:
					MessageBox.Show(this,
						MultiCommon.CultureControl.GetResString("FRM_REG_ERR_INV"),
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					break;
				case PID.PIDCore.LIC_STATUS.NOT_REGIST:
					MessageBox.Show(this,
						MultiCommon.CultureControl.GetResString("FRM_REG_ERR_FAIL"),
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);

					break;
				case PID.PIDCore.LIC_STATUS.VALID:
					// For any GeneralCode other than "A", a plain success message is all that is
					// done.
					if (PID.PIDCore.GlobalPIDValues.pidValues.GeneralCode != "A") {

						MessageBox.Show(this,
							MultiCommon.CultureControl.GetResString("FRM_REG_SCC"),
							Application.ProductName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
					} else { 
						// For "A", the "lic" file in the application directory is deleted and the
						// global values are reset to an empty, FREE state before the second
						// registration form is shown modally. Its validity result is saved, the
						// values are reset again with PROFESSIONAL_2, and the first key is written
						// again only if the second form left the licence valid.
						File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"lic"));
						PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.Empty;
						PID.PIDCore.GlobalPIDValues.pidValues.ProductCode = "0";
						PID.PIDCore.GlobalPIDValues.pidValues.VersionCode = PID.PIDCore.LIC_VERSION.FREE;
						PIDWin_RegFormFAD2 regForm = new PIDWin_RegFormFAD2();
						regForm.ShowDialog();
						bool wkIsValid = PID.PIDCore.GlobalPIDValues.pidValues.IsValid;
						PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.Empty;
						PID.PIDCore.GlobalPIDValues.pidValues.ProductCode = "0";
						PID.PIDCore.GlobalPIDValues.pidValues.VersionCode = PID.PIDCore.LIC_VERSION.PROFESSIONAL_2;
						if (wkIsValid) {
							licRet = PID.PIDCore.WriteLic(this.KeyValue.Text);
							MessageBox.Show(this,
								MultiCommon.CultureControl.GetResString("FRM_REG_SCC"),
								Application.ProductName,
								MessageBoxButtons.OK,
								MessageBoxIcon.Information);
						}
					}
					// This is reached on every VALID path, even when the second form did not
					// validate, so the caller receives OK.
					this.DialogResult = System.Windows.Forms.DialogResult.OK;
					this.Close();
					break;
				case PID.PIDCore.LIC_STATUS.EXPIRED:
					// The global status is set to Empty before the expiry message is shown.
					PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus = PID.PIDCore.LIC_STATUS.Empty;
					MessageBox.Show(this,
						MultiCommon.CultureControl.GetResString("FRM_REG_ERR_EXP"),
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					break;
				// Any other status gets the same message as an invalid key.
				default:
					MessageBox.Show(this,
						MultiCommon.CultureControl.GetResString("FRM_REG_ERR_INV"),
						Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					break;
			}
		}

		private void CancelButton_Click(object sender, System.EventArgs e) {
			MessageBox.Show(this,
				MultiCommon.CultureControl.GetResString("FRM_REG_REG_CAN"),
				Application.ProductName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning);
			// buttonCancel is the form's CancelButton, so pressing Escape also shows this notice
			// and then returns Cancel.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();

		}
	}
}
