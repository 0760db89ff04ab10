/*
 * Builds the About dialog from values the generator class reports: the version, whether the copy
 * is registered and to whom, and whether registration menus should be hidden. The constructor has
 * to run InitializeComponent before it touches register_button, order_button or info_label,
 * because those controls are created there. Each link button goes through the shared static
 * open_url helper. The register button opens the registration form as a modal child of this
 * dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace faogen
{
    public class about : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button ok_button;
        private System.Windows.Forms.Label img_label;
        private System.Windows.Forms.Label info_label;
        private System.Windows.Forms.Button report_button;
        private System.Windows.Forms.Button register_button;
        private System.Windows.Forms.Button order_button;
        private System.Windows.Forms.Button home_button;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public about()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The version is fetched once and used in both the title bar and the info text.
            string version_string = generator.get_version_marshal();

            //
            // Set Version info on the form
            //
            this.Text = "faogen " + version_string;

            // hide the order and registration buttons in the store version.
            var is_registered = (generator.check_registration() != 0);
            // A nonzero return from hide_reg_menu marks a build in which both the register and
            // order buttons are hidden.
            var is_store_version = (generator.hide_reg_menu() != 0);

            if (is_store_version)
            {
                register_button.Visible = false;
                order_button.Visible = false;
            }

            // The last line of the text depends on check_registration: it names the registered
            // owner, or it says the copy is an unregistered demo.
            info_label.Text =
                "Faogen " + version_string + "\n" +
                "Copyright 2006 Sample Works.\n\n" +
                "Fast ambient occlusion generator.\n\n" +
                (is_registered
                 ? ("Registered to: " + generator.registration_name_marshal() + '.')
                 : ("Unregistered demo version"));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from the
            // finalizer path.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(about));
            this.ok_button = new System.Windows.Forms.Button();
            this.register_button = new System.Windows.Forms.Button();
            this.img_label = new System.Windows.Forms.Label();
            this.info_label = new System.Windows.Forms.Label();
            this.report_button = new System.Windows.Forms.Button();
            this.order_button = new System.Windows.Forms.Button();
            this.home_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ok_button
            // 
            this.ok_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ok_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ok_button.Location = new System.Drawing.Point(259, 240);
            this.ok_button.Name = "ok_button";
            this.ok_button.TabIndex = 0;
            this.ok_button.Text = "OK";
            // 
            // register_button
            // 
            this.register_button.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.register_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.register_button.Location = new System.Drawing.Point(7, 158);
            this.register_button.Name = "register_button";
            this.register_button.Size = new System.Drawing.Size(160, 30);
            this.register_button.TabIndex = 1;
            this.register_button.Text = "Enter Registration Code...";
            this.register_button.Click += new System.EventHandler(this.register_button_Click);
            // 
            // img_label
            // 
            this.img_label.Image = ((System.Drawing.Image)(resources.GetObject("img_label.Image")));
            this.img_label.Location = new System.Drawing.Point(7, 7);
            this.img_label.Name = "img_label";
            this.img_label.Size = new System.Drawing.Size(132, 132);
            this.img_label.TabIndex = 12;
            // 
            // info_label
            // 
            this.info_label.Location = new System.Drawing.Point(149, 14);
            this.info_label.Name = "info_label";
            this.info_label.Size = new System.Drawing.Size(179, 131);
            this.info_label.TabIndex = 13;
            // 
            // report_button
            // 
            this.report_button.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.report_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.report_button.Location = new System.Drawing.Point(174, 194);
            this.report_button.Name = "report_button";
            this.report_button.Size = new System.Drawing.Size(160, 30);
            this.report_button.TabIndex = 4;
            this.report_button.Text = "Report Bug/Request Feature";
            this.report_button.Click += new System.EventHandler(this.report_button_Click);
            // 
            // order_button
            // 
            this.order_button.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.order_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.order_button.Location = new System.Drawing.Point(174, 158);
            this.order_button.Name = "order_button";
            this.order_button.Size = new System.Drawing.Size(160, 30);
            this.order_button.TabIndex = 2;
            this.order_button.Text = "Order Now!";
            this.order_button.Click += new System.EventHandler(this.order_button_Click);
            // 
            // home_button
            // 
            this.home_button.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.home_button.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.home_button.Location = new System.Drawing.Point(7, 194);
            this.home_button.Name = "home_button";
            this.home_button.Size = new System.Drawing.Size(160, 30);
            this.home_button.TabIndex = 3;
            this.home_button.Text = "Visit Homepage";
            this.home_button.Click += new System.EventHandler(this.home_button_Click);
            // 
            // about
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(341, 271);
            this.Controls.Add(this.home_button);
            this.Controls.Add(this.order_button);
            this.Controls.Add(this.report_button);
            this.Controls.Add(this.info_label);
            this.Controls.Add(this.img_label);
            this.Controls.Add(this.register_button);
            this.Controls.Add(this.ok_button);
            this.DockPadding.Bottom = 48;
            this.DockPadding.Left = 7;
            this.DockPadding.Right = 7;
            this.DockPadding.Top = 7;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "about";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Hands a URL or document to the shell, which opens it with the default handler. Mono
        /// cannot shell-execute one on Linux, so there it goes to the desktop's opener, xdg-open.
        /// </summary>
        public static void open_url(string url)
        {
            // On Unix the URL is wrapped in quotes, so xdg-open receives it as one argument even
            // if it contains spaces.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start("xdg-open", "\"" + url + "\"");
            else
                System.Diagnostics.Process.Start(url);
        }

        private void home_button_Click(object sender, System.EventArgs e)
        {
            open_url("http://www.sampleworks.example/faogen.html");
        }

        private void report_button_Click(object sender, System.EventArgs e)
        {
            // The mail subject carries the running version, so each report says which build it
            // came from.
            open_url("mailto:support@sampleworks.example?subject=[report] faogen " + generator.get_version_marshal());
        }

        private void order_button_Click(object sender, System.EventArgs e)
        {
            open_url("http://www.sampleworks.example/faogen_buy.html");
        }

        private void register_button_Click(object sender, System.EventArgs e)
        {
            register register_panel = new register();
            // ShowDialog(this) makes the registration form modal and owned by this dialog, so the
            // About dialog is blocked until that form closes.
            register_panel.ShowDialog(this);
        }
    }
}
