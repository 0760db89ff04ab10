/*
 * A modal registration dialog that reads a name and a serial and checks them through
 * generator.check_serial. The button that opens the order page passes an address to
 * about.open_url. The OK button is also the form's AcceptButton, so pressing Enter checks the
 * serial. Only a result of 3 sets DialogResult to OK, which closes the dialog. Other results show
 * an error and leave the dialog open so the user can try again. Cancel, or Escape through
 * CancelButton, closes it with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace faogen
{
	public class register : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cancel_button;
		private System.Windows.Forms.Button ok_button;
		private System.Windows.Forms.Label name_label;
		private System.Windows.Forms.Label serial_label;
		private System.Windows.Forms.Label prompt_label;
		private System.Windows.Forms.Button order_button;
        private System.Windows.Forms.TextBox serial_box;
		private System.Windows.Forms.TextBox name_box;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public register() {
			// Required for Win Form Designer support
			InitializeComponent();
			// Replaces the window title after InitializeComponent, which leaves Text unset.
			Text = "Unregistered demo version";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// components stays null unless the designer adds components, so the null check is
			// needed.
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.cancel_button = new System.Windows.Forms.Button();
			this.ok_button = new System.Windows.Forms.Button();
			this.serial_box = new System.Windows.Forms.TextBox();
			this.name_box = new System.Windows.Forms.TextBox();
			this.name_label = new System.Windows.Forms.Label();
			this.serial_label = new System.Windows.Forms.Label();
			this.prompt_label = new System.Windows.Forms.Label();
			this.order_button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cancel_button
			// 
			this.cancel_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancel_button.Location = new System.Drawing.Point(238, 142);
			this.cancel_button.Name = "cancel_button";
			this.cancel_button.TabIndex = 4;
			this.cancel_button.Text = "Cancel";
			// 
			// ok_button
			// 
			this.ok_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ok_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ok_button.Location = new System.Drawing.Point(150, 142);
			this.ok_button.Name = "ok_button";
			this.ok_button.TabIndex = 3;
			this.ok_button.Text = "Enter serial";
			this.ok_button.Click += new System.EventHandler(this.ok_button_Click);
			// 
			// serial_box
			// 
			this.serial_box.Location = new System.Drawing.Point(130, 102);
			this.serial_box.Name = "serial_box";
			this.serial_box.Size = new System.Drawing.Size(182, 20);
			this.serial_box.TabIndex = 2;
			this.serial_box.Text = "";
			// 
			// name_box
			// 
			this.name_box.Location = new System.Drawing.Point(130, 74);
			this.name_box.Name = "name_box";
			this.name_box.Size = new System.Drawing.Size(182, 20);
			this.name_box.TabIndex = 1;
			this.name_box.Text = "";
			// 
			// name_label
			// 
			this.name_label.Location = new System.Drawing.Point(7, 74);
			this.name_label.Name = "name_label";
			this.name_label.Size = new System.Drawing.Size(121, 20);
			this.name_label.TabIndex = 11;
			this.name_label.Text = "Registration Name:";
			this.name_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// serial_label
			// 
			this.serial_label.Location = new System.Drawing.Point(7, 102);
			this.serial_label.Name = "serial_label";
			this.serial_label.Size = new System.Drawing.Size(121, 20);
			this.serial_label.TabIndex = 12;
			this.serial_label.Text = "Serial Number:";
			this.serial_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// prompt_label
			// 
			this.prompt_label.Location = new System.Drawing.Point(7, 46);
			this.prompt_label.Name = "prompt_label";
			this.prompt_label.Size = new System.Drawing.Size(302, 20);
			this.prompt_label.TabIndex = 13;
			this.prompt_label.Text = "Enter Registration Information Here:";
			this.prompt_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// order_button
			// 
			this.order_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.order_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.order_button.Location = new System.Drawing.Point(7, 7);
			this.order_button.Name = "order_button";
			this.order_button.Size = new System.Drawing.Size(306, 33);
			this.order_button.TabIndex = 5;
			this.order_button.Text = "Order Online";
			this.order_button.Click += new System.EventHandler(this.order_button_Click);
			// 
			// register
			// 
			this.AcceptButton = this.ok_button;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel_button;
			this.ClientSize = new System.Drawing.Size(320, 173);
			this.Controls.Add(this.order_button);
			this.Controls.Add(this.prompt_label);
			this.Controls.Add(this.serial_label);
			this.Controls.Add(this.name_label);
			this.Controls.Add(this.name_box);
			this.Controls.Add(this.serial_box);
			this.Controls.Add(this.cancel_button);
			this.Controls.Add(this.ok_button);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "register";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		private void order_button_Click(object sender, System.EventArgs e) {
			about.open_url("http://www.vendor-shop.example/faogen_buy.html");
		}

		/// <summary>
		/// Only result 3 sets DialogResult, and doing so closes the modal form. Codes 0 to 2 show
		/// an error and keep the dialog open, and any other value does nothing.
		/// </summary>
		private void ok_button_Click(object sender, System.EventArgs e) {
			int res = generator.check_serial(name_box.Text, serial_box.Text);
			switch (res) {
			case 0:
				MessageBox.Show(this, "Invalid serial.", "Error!", MessageBoxButtons.OK);
				break;
			case 1:
				MessageBox.Show(this, "Expired serial.", "Error!", MessageBoxButtons.OK);
				break;
			case 2:
				MessageBox.Show(this, "Blocked serial.", "Error!", MessageBoxButtons.OK);
				break;
			case 3:
				MessageBox.Show(this, "Thanks for registration!\nPlease restart faogen to disable all trial limitations.", "Congratulations!", MessageBoxButtons.OK);
				DialogResult = DialogResult.OK;
				break;
			}
		}
	}
}
