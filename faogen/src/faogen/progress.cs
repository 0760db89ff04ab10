/*
 * Shows two progress bars: one counts objects and the other counts iterations within the current
 * object. The caller creates the form with the number of objects. For each object it calls
 * start_object, then step_iterations as work advances, and start_flood when the texture edge flood
 * begins. ControlBox is off, so the Cancel button or Escape is the way to close the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace faogen
{
    public class progress : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button cancel_button;
        private System.Windows.Forms.ProgressBar iter_progress;
        private System.Windows.Forms.Label iter_label;
        private System.Windows.Forms.ProgressBar object_progress;
        private System.Windows.Forms.Label object_label;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public progress(int num_objects)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The object bar's maximum is the object count, so the bar is full after that many
            // start_object calls.
            object_progress.Maximum = num_objects;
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
            this.iter_progress = new System.Windows.Forms.ProgressBar();
            this.iter_label = new System.Windows.Forms.Label();
            this.object_progress = new System.Windows.Forms.ProgressBar();
            this.object_label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cancel_button
            // 
            this.cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancel_button.Location = new System.Drawing.Point(148, 136);
            this.cancel_button.Name = "cancel_button";
            this.cancel_button.Size = new System.Drawing.Size(75, 23);
            this.cancel_button.TabIndex = 1;
            this.cancel_button.Text = "Cancel";
            this.cancel_button.Click += new System.EventHandler(this.cancel_button_Click);
            // 
            // iter_progress
            // 
            this.iter_progress.Dock = System.Windows.Forms.DockStyle.Top;
            this.iter_progress.Location = new System.Drawing.Point(12, 83);
            this.iter_progress.Name = "iter_progress";
            this.iter_progress.Size = new System.Drawing.Size(347, 23);
            this.iter_progress.Step = 1;
            this.iter_progress.TabIndex = 8;
            // 
            // iter_label
            // 
            this.iter_label.Dock = System.Windows.Forms.DockStyle.Top;
            this.iter_label.Location = new System.Drawing.Point(12, 57);
            this.iter_label.Name = "iter_label";
            this.iter_label.Size = new System.Drawing.Size(347, 26);
            this.iter_label.TabIndex = 7;
            this.iter_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // object_progress
            // 
            this.object_progress.Dock = System.Windows.Forms.DockStyle.Top;
            this.object_progress.Location = new System.Drawing.Point(12, 34);
            this.object_progress.Name = "object_progress";
            this.object_progress.Size = new System.Drawing.Size(347, 23);
            this.object_progress.Step = 1;
            this.object_progress.TabIndex = 6;
            // 
            // object_label
            // 
            this.object_label.Dock = System.Windows.Forms.DockStyle.Top;
            this.object_label.Location = new System.Drawing.Point(12, 8);
            this.object_label.Name = "object_label";
            this.object_label.Size = new System.Drawing.Size(347, 26);
            this.object_label.TabIndex = 5;
            this.object_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progress
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancel_button;
            this.ClientSize = new System.Drawing.Size(371, 165);
            this.ControlBox = false;
            this.Controls.Add(this.iter_progress);
            this.Controls.Add(this.iter_label);
            this.Controls.Add(this.object_progress);
            this.Controls.Add(this.object_label);
            this.Controls.Add(this.cancel_button);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "progress";
            this.Padding = new System.Windows.Forms.Padding(12, 8, 12, 52);
            this.ShowInTaskbar = false;
            this.Text = "Progress";
            this.ResumeLayout(false);

        }
        #endregion

        public void start_object(String object_name, UInt32 num_iterations)
        {
            // The step comes before the label update, so numbering starts at 1: the first of three
            // objects shows "Processing 1 of 3".
            object_progress.PerformStep();
            object_label.Text = "Processing " + object_progress.Value.ToString() + " of " + object_progress.Maximum.ToString() + ": " + object_name;

            iter_progress.Maximum = (int)num_iterations;
            // The iteration bar is reset to 0 so that each object starts with an empty bar.
            iter_progress.Value = 0;
            iter_label.Text = "Iteration 0 of " + iter_progress.Maximum.ToString();
        }

        public void step_iterations(int add)
        {
            // ProgressBar throws ArgumentOutOfRangeException if Value goes past Maximum, so the
            // steps added per object must not total more than num_iterations.
            iter_progress.Value += add;
            iter_label.Text = "Iteration " + iter_progress.Value.ToString() + " of " + iter_progress.Maximum.ToString();
        }

        public void start_flood()
        {
            // The iteration bar is filled to show that the iterations are done while the flood
            // runs.
            iter_progress.Value = iter_progress.Maximum;
            iter_label.Text = "Performing texture edge flood";
        }

        private void cancel_button_Click(object sender, System.EventArgs e)
        {
            // The button's DialogResult is Cancel, so a caller using ShowDialog gets Cancel back
            // when the form closes.
            Close();
        }
    }
}
