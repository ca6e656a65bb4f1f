/*
 * Builds an About dialog that shows one tool's registration state, accepts an authorization code
 * and compares the installed build with a build number read from a MySQL table. The constructor
 * copies the caller's Registration and picks one of four display states. Two of those states call
 * the register handler with a null sender to run an automatic check. It then queries the server
 * build, reads the local version from the first .swidtag file, and shows the download button when
 * the texts after their colons differ. The link label and the download button open the same web
 * address.
 */
#region "Libraries"

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using MySql.Data.MySqlClient;

#endregion

namespace EvnoMex
{
    /// <summary>
    /// Shows registration state for one tool, accepts an authorization code and compares the
    /// installed build with the build number read from the server.
    /// </summary>
    public class FormAbout : System.Windows.Forms.Form
    {
        /// <summary>
        /// Public so the caller can read the dialog's copy after it closes, including any code
        /// verified here.
        /// </summary>
        public Registration AboutRegistration;

        private System.Windows.Forms.PictureBox pictureBox_Logo;
        private System.Windows.Forms.Button button_Register;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.GroupBox groupBox_Registration;
        private System.Windows.Forms.Label label_Verified;
        private System.Windows.Forms.TextBox textBox_Code;
        private System.Windows.Forms.Label label_Code;
        private System.Windows.Forms.TextBox textBox_Mac_address;
        private System.Windows.Forms.Label label_Mac_address;
        private System.Windows.Forms.Label label_Developed_by;
        private System.Windows.Forms.Label label_Copyright;
        private System.Windows.Forms.Label label_Tool_to;
        private System.Windows.Forms.TextBox textBox_email;
        private LinkLabel linkLabel_Copyright;
        /// <summary>
        /// Both build labels keep their designer text ending in ':', and the build comparison
        /// splits each label's text at that colon.
        /// </summary>
        private Label labelUserBuild;
        private Label labelLatestBuild;
        private Button buttonDownload;

        /// <summary>
        /// Stays null unless the designer adds components, which is why Dispose checks it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FormAbout(Registration currentRegistration, string toolLabel)
        {
            // Must run first, because every control touched below is created there.
            InitializeComponent();

            // Works on a copy, so verifying a code here changes AboutRegistration and leaves the
            // caller's object as it was.
            AboutRegistration = new Registration(toolLabel);
            AboutRegistration.Copy(currentRegistration);

            label_Tool_to.Text = toolLabel;
            textBox_Mac_address.Text = AboutRegistration.MacAddress;
            
            // A tool id of 0 with an empty name hides the whole code entry row, so nothing can be
            // registered from this dialog.
            if (AboutRegistration.ToolId[0] == 0 && AboutRegistration.ToolName[0].Length == 0)
            {
                label_Verified.Visible = false;
                label_Code.Visible = false;
                textBox_Code.Visible = false;
                button_Register.Visible = false;
            }
            else if (AboutRegistration.OkCodeVerified)
            {
                // The handler reads textBox_Code, so the saved code is put back before the
                // automatic check.
                textBox_Code.Text = AboutRegistration.AuthorizationCodeEntered;
                // Passing a null sender makes VerifyCodeEntered receive false, which tells it this
                // is the automatic check at load rather than a click.
                button_Register_Click(null, null);
            }
            else if (AboutRegistration.OkSponsored)
            {
                label_Verified.Visible = false;
                // The format gives the full month name, a two-digit day and a four-digit year.
                label_Code.Text = "Free to use as a courtesy of LANNOLOR until " + AboutRegistration.SponsorExpirationDate.ToString("MMMM dd, yyyy");
                textBox_Code.Visible = false;
                button_Register.Visible = false;
            }
            else
            {
                // Runs the same check on the text box's designer default, which is empty, so the
                // label reflects VerifyCodeEntered's result for no code.
                button_Register_Click(null, null);
            }

            #region Build

            //Get build version if connected
            string connectionString = "server=" + (Environment.GetEnvironmentVariable("EVNOMEX_BUILD_DB_HOST") ?? "builds.toolbox-vendor.example") + ";uid=root;pwd=<password>;database=tut;default command timeout=2;";
            // Declared outside the try so the finally block can reach it.
            MySqlConnection mySqlConnection = new MySqlConnection();
            mySqlConnection.ConnectionString = connectionString;

            try
            {
                // Any failure to open or query ends in the catch below, so the dialog still opens
                // when offline.
                mySqlConnection.Open();
                // Only the row with id 1 is read.
                string query = "SELECT Number FROM Build WHERE id=1;";
                MySqlCommand mySqlCommand = new MySqlCommand(query, mySqlConnection);
                var reader = mySqlCommand.ExecuteReader();
                while (reader.Read())
                {
                    string resultString = reader.GetString("Number");
                    // Each row read appends its Number after "Latest Build:", so more than one row
                    // puts several numbers into the text being compared.
                    labelLatestBuild.Text = labelLatestBuild.Text + " " + resultString;
                }
                // The reader is closed before the connection, which the finally block closes.
                reader.Close();

            }
            catch (Exception)
            {
                // Appending keeps the "Latest Build:" prefix. The comparison below then sees "
                // Connection Error" after the colon, which differs from any version, so the
                // download button appears.
                labelLatestBuild.Text += " Connection Error";

            }
            finally
            {
                mySqlConnection.Close();
            }

            //Get user build version
            string[] filePaths = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.swidtag");
            // Only the first .swidtag file in the current directory is read; with none, the label
            // keeps just "User Build:".
            if (filePaths.Length > 0)
            {
                string[] lines = File.ReadAllLines(filePaths[0]);
                for (int i = 0; i < lines.Length; i++)
                {
                    // The match needs this exact tag text, including the quotes and spacing.
                    if (lines[i].Contains("<swid:name id=\"version_name\">"))
                    {
                        // Keeps the text between the first '>' and the next '<' on the matching
                        // line, the version name.
                        string tempRead = lines[i].Substring(lines[i].IndexOf(">") + 1);
                        labelUserBuild.Text += " " + tempRead.Substring(0, tempRead.IndexOf("<"));
                        // Stops at the first matching line, so later version tags are ignored.
                        break;
                    }
                }
            }

            //Show download button unless user has latest version
            if (!(labelLatestBuild.Text.Substring(labelLatestBuild.Text.IndexOf(":") + 1)).Equals(labelUserBuild.Text.Substring(labelUserBuild.Text.IndexOf(":") + 1)))
            {
                // Example: "Latest Build: 5" and "User Build: 5" both leave " 5" after the colon
                // and match. With no .swidtag file, "" against " 5" differs and the button shows.
                buttonDownload.Visible = true;
            }
            else
            {
                // Replaces the whole label text, so the server's number is no longer shown.
                labelLatestBuild.Text = "You have the latest build";
            }

            // Lets pending paint messages run before the constructor returns.
            Application.DoEvents();
            #endregion

            // Set last so Close has focus whichever registration branch ran.
            this.ActiveControl = button_Close;
        }

        /// <summary>
        /// Also called from the constructor with null arguments. A non-null sender means the user
        /// clicked.
        /// </summary>
        private void button_Register_Click(object sender, EventArgs e)
        {
            // The entered text is copied into the registration before verifying, because
            // VerifyCodeEntered works on AuthorizationCodeEntered.
            AboutRegistration.AuthorizationCodeEntered = textBox_Code.Text;
            // Cleared so the message box below shows only the output of this attempt.
            AboutRegistration.sDebugMessages = "";
            if (AboutRegistration.VerifyCodeEntered(sender != null))
            {
                // Shows the code as the registration holds it after verification.
                textBox_Code.Text = AboutRegistration.AuthorizationCodeEntered;
                label_Verified.Text = "Registered";
                // Locking the box and disabling the button keep a verified code from being edited
                // or sent again.
                textBox_Code.ReadOnly = true;
                button_Register.Enabled = false;
                this.ActiveControl = button_Close;
                // Fewer than 31 days left adds the count. Otherwise the label reads "Registered
                // version".
                if (AboutRegistration.RemainingDays < 31)
                {
                    // Example: 12 remaining days gives "Registered. 12 days left.".
                    label_Verified.Text += ". " + AboutRegistration.RemainingDays.ToString("#0") + " days left.";
                }
                else label_Verified.Text += " version";
            }
            else 
            {
                // RemainingDays is compared with -99999 to tell an expired code from a wrong or
                // empty one.
                if (AboutRegistration.RemainingDays != -99999) label_Verified.Text = "Code expired. Trial version";
                else
                {
                    // An empty box means no code was tried, so no "Wrong code" text is shown.
                    if (AboutRegistration.AuthorizationCodeEntered.Length == 0) label_Verified.Text = "Trial version";
                    else label_Verified.Text = "Wrong code. Trial version";
                }
            }
            // Shown for any non-empty code that is not verified, including the automatic check in
            // the constructor.
            if (AboutRegistration.AuthorizationCodeEntered.Length > 0 && !AboutRegistration.OkCodeVerified)
                MessageBox.Show("If this is the registration code provided, please make a printscreen of this windows and send it to support@toolbox-vendor.example for troubleshooting. Thanks!" + Environment.NewLine + Environment.NewLine +
                    AboutRegistration.sDebugMessages, "Debug message", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Closes the dialog without changing the caller's registration, because all work was done
        /// on AboutRegistration.
        /// </summary>
        private void button_Close_Click(object sender, EventArgs e)
        {
            Close();
        }
        #region Boiler plate

        /// <summary>
        /// Disposes the designer container before the base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Equal minimum and maximum sizes plus a hidden maximize box keep the
        /// dialog at a fixed size.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.pictureBox_Logo = new System.Windows.Forms.PictureBox();
            this.button_Register = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.groupBox_Registration = new System.Windows.Forms.GroupBox();
            this.label_Verified = new System.Windows.Forms.Label();
            this.textBox_Code = new System.Windows.Forms.TextBox();
            this.label_Code = new System.Windows.Forms.Label();
            this.textBox_Mac_address = new System.Windows.Forms.TextBox();
            this.label_Mac_address = new System.Windows.Forms.Label();
            this.label_Developed_by = new System.Windows.Forms.Label();
            this.label_Copyright = new System.Windows.Forms.Label();
            this.label_Tool_to = new System.Windows.Forms.Label();
            this.textBox_email = new System.Windows.Forms.TextBox();
            this.linkLabel_Copyright = new System.Windows.Forms.LinkLabel();
            this.labelUserBuild = new System.Windows.Forms.Label();
            this.labelLatestBuild = new System.Windows.Forms.Label();
            this.buttonDownload = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Logo)).BeginInit();
            this.groupBox_Registration.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox_Logo
            // 
            this.pictureBox_Logo.ErrorImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_Logo.ErrorImage")));
            this.pictureBox_Logo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_Logo.Image")));
            this.pictureBox_Logo.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_Logo.InitialImage")));
            this.pictureBox_Logo.Location = new System.Drawing.Point(12, 12);
            this.pictureBox_Logo.Name = "pictureBox_Logo";
            this.pictureBox_Logo.Size = new System.Drawing.Size(74, 82);
            this.pictureBox_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Logo.TabIndex = 1;
            this.pictureBox_Logo.TabStop = false;
            // 
            // button_Register
            // 
            this.button_Register.Location = new System.Drawing.Point(98, 217);
            this.button_Register.Name = "button_Register";
            this.button_Register.Size = new System.Drawing.Size(68, 22);
            this.button_Register.TabIndex = 4;
            this.button_Register.Text = "Register";
            this.button_Register.UseVisualStyleBackColor = true;
            this.button_Register.Click += new System.EventHandler(this.button_Register_Click);
            // 
            // button_Close
            // 
            this.button_Close.Location = new System.Drawing.Point(240, 217);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(68, 22);
            this.button_Close.TabIndex = 5;
            this.button_Close.Text = "Close";
            this.button_Close.UseVisualStyleBackColor = true;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // groupBox_Registration
            // 
            this.groupBox_Registration.Controls.Add(this.label_Verified);
            this.groupBox_Registration.Controls.Add(this.textBox_Code);
            this.groupBox_Registration.Controls.Add(this.label_Code);
            this.groupBox_Registration.Controls.Add(this.textBox_Mac_address);
            this.groupBox_Registration.Controls.Add(this.label_Mac_address);
            this.groupBox_Registration.Location = new System.Drawing.Point(12, 121);
            this.groupBox_Registration.Name = "groupBox_Registration";
            this.groupBox_Registration.Size = new System.Drawing.Size(370, 86);
            this.groupBox_Registration.TabIndex = 3;
            this.groupBox_Registration.TabStop = false;
            this.groupBox_Registration.Text = "Registration";
            // 
            // label_Verified
            // 
            this.label_Verified.AutoSize = true;
            this.label_Verified.Location = new System.Drawing.Point(225, 27);
            this.label_Verified.Name = "label_Verified";
            this.label_Verified.Size = new System.Drawing.Size(65, 13);
            this.label_Verified.TabIndex = 0;
            this.label_Verified.Text = "Trial Version";
            // 
            // textBox_Code
            // 
            this.textBox_Code.Location = new System.Drawing.Point(122, 49);
            this.textBox_Code.Name = "textBox_Code";
            this.textBox_Code.Size = new System.Drawing.Size(242, 20);
            this.textBox_Code.TabIndex = 2;
            // 
            // label_Code
            // 
            this.label_Code.AutoSize = true;
            this.label_Code.Location = new System.Drawing.Point(18, 53);
            this.label_Code.Name = "label_Code";
            this.label_Code.Size = new System.Drawing.Size(98, 13);
            this.label_Code.TabIndex = 0;
            this.label_Code.Text = "Authorization code:";
            // 
            // textBox_Mac_address
            // 
            this.textBox_Mac_address.Location = new System.Drawing.Point(95, 23);
            this.textBox_Mac_address.Name = "textBox_Mac_address";
            this.textBox_Mac_address.ReadOnly = true;
            this.textBox_Mac_address.Size = new System.Drawing.Size(110, 20);
            this.textBox_Mac_address.TabIndex = 1;
            // 
            // label_Mac_address
            // 
            this.label_Mac_address.AutoSize = true;
            this.label_Mac_address.Location = new System.Drawing.Point(18, 27);
            this.label_Mac_address.Name = "label_Mac_address";
            this.label_Mac_address.Size = new System.Drawing.Size(71, 13);
            this.label_Mac_address.TabIndex = 0;
            this.label_Mac_address.Text = "Mac address:";
            // 
            // label_Developed_by
            // 
            this.label_Developed_by.AutoSize = true;
            this.label_Developed_by.Location = new System.Drawing.Point(106, 49);
            this.label_Developed_by.Name = "label_Developed_by";
            this.label_Developed_by.Size = new System.Drawing.Size(77, 13);
            this.label_Developed_by.TabIndex = 0;
            this.label_Developed_by.Text = "Contact email: ";
            // 
            // label_Copyright
            // 
            this.label_Copyright.AutoSize = true;
            this.label_Copyright.Location = new System.Drawing.Point(106, 74);
            this.label_Copyright.Name = "label_Copyright";
            this.label_Copyright.Size = new System.Drawing.Size(93, 13);
            this.label_Copyright.TabIndex = 0;
            this.label_Copyright.Text = "Copyright (c) 2013";
            // 
            // label_Tool_to
            // 
            this.label_Tool_to.AutoSize = true;
            this.label_Tool_to.Location = new System.Drawing.Point(106, 24);
            this.label_Tool_to.Name = "label_Tool_to";
            this.label_Tool_to.Size = new System.Drawing.Size(43, 13);
            this.label_Tool_to.TabIndex = 0;
            this.label_Tool_to.Text = "Tool to ";
            // 
            // textBox_email
            // 
            this.textBox_email.Location = new System.Drawing.Point(189, 45);
            this.textBox_email.Name = "textBox_email";
            this.textBox_email.ReadOnly = true;
            this.textBox_email.Size = new System.Drawing.Size(176, 20);
            this.textBox_email.TabIndex = 1;
            this.textBox_email.Text = "support@toolbox-vendor.example";
            // 
            // linkLabel_Copyright
            // 
            this.linkLabel_Copyright.AutoSize = true;
            this.linkLabel_Copyright.Location = new System.Drawing.Point(209, 74);
            this.linkLabel_Copyright.Name = "linkLabel_Copyright";
            this.linkLabel_Copyright.Size = new System.Drawing.Size(158, 13);
            this.linkLabel_Copyright.TabIndex = 2;
            this.linkLabel_Copyright.TabStop = true;
            this.linkLabel_Copyright.Text = "Gartenix Consulting && Services LLC";
            this.linkLabel_Copyright.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_Copyright_LinkClicked);
            // 
            // labelUserBuild
            // 
            this.labelUserBuild.AutoSize = true;
            this.labelUserBuild.Location = new System.Drawing.Point(12, 100);
            this.labelUserBuild.Name = "labelUserBuild";
            this.labelUserBuild.Size = new System.Drawing.Size(58, 13);
            this.labelUserBuild.TabIndex = 6;
            this.labelUserBuild.Text = "User Build:";
            // 
            // labelLatestBuild
            // 
            this.labelLatestBuild.AutoSize = true;
            this.labelLatestBuild.Location = new System.Drawing.Point(251, 100);
            this.labelLatestBuild.Name = "labelLatestBuild";
            this.labelLatestBuild.Size = new System.Drawing.Size(65, 13);
            this.labelLatestBuild.TabIndex = 7;
            this.labelLatestBuild.Text = "Latest Build:";
            // 
            // buttonDownload
            // 
            this.buttonDownload.Location = new System.Drawing.Point(135, 95);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(98, 23);
            this.buttonDownload.TabIndex = 8;
            this.buttonDownload.Text = "Download Latest";
            this.buttonDownload.UseVisualStyleBackColor = true;
            this.buttonDownload.Visible = false;
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // FormAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 246);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.labelLatestBuild);
            this.Controls.Add(this.labelUserBuild);
            this.Controls.Add(this.linkLabel_Copyright);
            this.Controls.Add(this.textBox_email);
            this.Controls.Add(this.button_Register);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.groupBox_Registration);
            this.Controls.Add(this.label_Developed_by);
            this.Controls.Add(this.label_Copyright);
            this.Controls.Add(this.label_Tool_to);
            this.Controls.Add(this.pictureBox_Logo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(410, 285);
            this.MinimumSize = new System.Drawing.Size(410, 285);
            this.Name = "FormAbout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Logo)).EndInit();
            this.groupBox_Registration.ResumeLayout(false);
            this.groupBox_Registration.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Marking the link visited changes its colour, then the address opens through the shell's
        /// default handler.
        /// </summary>
        private void linkLabel_Copyright_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkLabel_Copyright.LinkVisited = true;
            System.Diagnostics.Process.Start("http://www.toolbox-vendor.example/toolbox.html");
        }

        private void buttonDownload_Click(object sender, EventArgs e)
        {
            // The download button opens the same page as the link and marks the link as visited
            // too.
            linkLabel_Copyright.LinkVisited = true;
            System.Diagnostics.Process.Start("http://www.toolbox-vendor.example/toolbox.html");
        }
    }
}
