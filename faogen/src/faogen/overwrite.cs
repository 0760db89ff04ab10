/*
 * Builds a fixed-size modal dialog that asks whether existing files should be overwritten. It has
 * no logic of its own. Its result comes from the OK and Cancel buttons' DialogResult values, which
 * Enter and Escape also trigger through AcceptButton and CancelButton.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace faogen
{
    public class overwrite : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button cancel_button;
        private System.Windows.Forms.Button ok_button;
        /// <summary>
        /// The checkbox offers a "Don't Ask Again - Always Overwrite" choice shown below the
        /// question area.
        /// </summary>
        private System.Windows.Forms.CheckBox always_overwrite_check;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public overwrite()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cancel_button = new System.Windows.Forms.Button();
            this.ok_button = new System.Windows.Forms.Button();
            this.always_overwrite_check = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cancel_button
            // 
            this.cancel_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancel_button.Location = new System.Drawing.Point(304, 336);
            this.cancel_button.Name = "cancel_button";
            this.cancel_button.TabIndex = 3;
            this.cancel_button.Text = "Cancel";
            // 
            // ok_button
            // 
            this.ok_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ok_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ok_button.Location = new System.Drawing.Point(216, 336);
            this.ok_button.Name = "ok_button";
            this.ok_button.TabIndex = 2;
            this.ok_button.Text = "OK";
            // 
            // always_overwrite_check
            // 
            this.always_overwrite_check.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.always_overwrite_check.Location = new System.Drawing.Point(12, 296);
            this.always_overwrite_check.Name = "always_overwrite_check";
            this.always_overwrite_check.Size = new System.Drawing.Size(368, 24);
            this.always_overwrite_check.TabIndex = 4;
            this.always_overwrite_check.Text = "Don\'t Ask Again -  Always Overwrite";
            // 
            // overwrite
            // 
            this.AcceptButton = this.ok_button;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancel_button;
            this.ClientSize = new System.Drawing.Size(386, 367);
            this.Controls.Add(this.always_overwrite_check);
            this.Controls.Add(this.cancel_button);
            this.Controls.Add(this.ok_button);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "overwrite";
            this.Text = "Overwrite Files?";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
