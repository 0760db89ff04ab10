/*
 * Builds a fixed-size modal Options dialog: a PropertyGrid fills the form above OK and Cancel
 * buttons. Those buttons set DialogResult and serve as the Accept and Cancel buttons, so Enter and
 * Escape close the dialog too.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace faogen
{
    public class options : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button cancel_button;
        private System.Windows.Forms.Button ok_button;
        /// <summary>
        /// The grid is public so the caller can set SelectedObject before ShowDialog and check the
        /// edited object after an OK result.
        /// </summary>
        public System.Windows.Forms.PropertyGrid grid;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public options()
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
            this.grid = new System.Windows.Forms.PropertyGrid();
            this.cancel_button = new System.Windows.Forms.Button();
            this.ok_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.CommandsVisibleIfAvailable = true;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.LargeButtons = false;
            this.grid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.grid.Location = new System.Drawing.Point(4, 4);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(258, 299);
            this.grid.TabIndex = 4;
            this.grid.Text = "PropertyGrid";
            this.grid.ToolbarVisible = false;
            this.grid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.grid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // cancel_button
            // 
            this.cancel_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancel_button.Location = new System.Drawing.Point(184, 320);
            this.cancel_button.Name = "cancel_button";
            this.cancel_button.TabIndex = 6;
            this.cancel_button.Text = "Cancel";
            // 
            // ok_button
            // 
            this.ok_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ok_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ok_button.Location = new System.Drawing.Point(96, 320);
            this.ok_button.Name = "ok_button";
            this.ok_button.TabIndex = 5;
            this.ok_button.Text = "OK";
            // 
            // options
            // 
            this.AcceptButton = this.ok_button;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancel_button;
            this.ClientSize = new System.Drawing.Size(266, 351);
            this.Controls.Add(this.cancel_button);
            this.Controls.Add(this.ok_button);
            this.Controls.Add(this.grid);
            this.DockPadding.Bottom = 48;
            this.DockPadding.Left = 4;
            this.DockPadding.Right = 4;
            this.DockPadding.Top = 4;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "options";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
