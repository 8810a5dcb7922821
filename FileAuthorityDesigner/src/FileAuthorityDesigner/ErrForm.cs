/*
 * Shows an array of error lines in a read-only multiline text box above a Close button. The button
 * label and window title come from Messages.Message by number, and the shared dialog style is
 * applied. Closing only closes the form, and any exception raised while closing is logged instead
 * of being thrown.
 */
using System;
using System.Windows.Forms;

namespace FileAuthorityDesigner
{
	public class ErrForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox _textBox;
		private System.Windows.Forms.Button buttonClose;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public ErrForm(string[] err)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Each array element becomes one line of the text box, and ReadOnly stops the user
			// from editing the errors.
			_textBox.Lines = err;
			_textBox.ReadOnly = true;
			buttonClose.Text= FileAuthorityDesigner.Lib.Messages.Message(1037);
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = FileAuthorityDesigner.Lib.Messages.Message(10273);
			this.ShowIcon = false;
			UIStyle.ApplyToDialog(this);
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch (Exception err) {
				FADLog.Error("ErrForm.Close", err, 32, "buttonClose_Click", "C:\\work\\rel3032\\FileAuthorityDesigner_v3_dnf45\\FAD\\ErrForm.cs");
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this._textBox = new System.Windows.Forms.TextBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _textBox
			// 
			this._textBox.Dock = System.Windows.Forms.DockStyle.Top;
			this._textBox.Location = new System.Drawing.Point(0, 0);
			this._textBox.Multiline = true;
			this._textBox.Name = "_textBox";
			this._textBox.Size = new System.Drawing.Size(503, 261);
			this._textBox.TabIndex = 1;
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(0, 267);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// ErrForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(503, 294);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this._textBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "ErrForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "ErrForm";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
