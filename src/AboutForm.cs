/*
 * Shows a fixed-size About dialog with product labels, a web link and a key-code row that starts
 * disabled, plus a hidden label that appears only while three small spots on the logo image have
 * each been clicked an odd number of times. The click handlers close the form or open the link.
 */
namespace Protocol_Builder
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Net.Mail;
    using System.Windows.Forms;

    public class AboutForm : Form
    {
        /// <summary>
        /// Each flag flips on every click inside its own spot of pictureBox1, so a second click on
        /// the same spot clears it again.
        /// </summary>
        private bool m_IRegionClicked;
        private bool m_EERegionClicked;
        private bool m_LogoRegionClicked;
        private IContainer components;
        private PictureBox pictureBox1;
        private Label label1;
        private Label label2;
        private Label label3;
        private LinkLabel linkLabel1;
        private Button OKButton;
        private TextBox KeyCdoeTextBox;
        private Label KeyCodeLabel;
        private Button RegisterButton;
        private Label DravilixLabel;
        private PictureBox pictureBox2;

        public AboutForm(bool isRegistered)
        {
            this.InitializeComponent();
            // The key-code box gets fixed text and, with the register button, is disabled, so
            // neither takes input.
            KeyCdoeTextBox.Text = "This is a Trail Version";
            KeyCdoeTextBox.Enabled = false;
            RegisterButton.Enabled = false;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void RegisterButton_Click(object sender, EventArgs e)
        {
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("www.protocol-builder.example");
        }

        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            // Coordinates are relative to pictureBox1 and the bounds are exclusive, so a click at
            // (130, 97) hits the first spot while (126, 97) hits none; the else-if chain lets one
            // click toggle at most one flag.
            if (e.X > 126 && e.X < 132 && e.Y > 95 && e.Y < 99)
            {
                this.m_IRegionClicked = !this.m_IRegionClicked;
            }
            else if (e.X > 348 && e.X < 352 && e.Y > 62 && e.Y < 67)
            {
                this.m_EERegionClicked = !this.m_EERegionClicked;
            }
            else if (e.X > 56 && e.X < 61 && e.Y > 2 && e.Y < 6)
            {
                this.m_LogoRegionClicked = !this.m_LogoRegionClicked;
            }
            // Visibility is recomputed on every click, so clearing any single flag hides the label
            // again.
            if (this.m_IRegionClicked && this.m_EERegionClicked && this.m_LogoRegionClicked)
            {
                this.DravilixLabel.Visible = true;
            }
            else
            {
                this.DravilixLabel.Visible = false;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.OKButton = new System.Windows.Forms.Button();
            this.KeyCdoeTextBox = new System.Windows.Forms.TextBox();
            this.KeyCodeLabel = new System.Windows.Forms.Label();
            this.RegisterButton = new System.Windows.Forms.Button();
            this.DravilixLabel = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Protocol_Builder.Properties.Resources.logo_final;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(388, 132);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 160);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = ".Net Protocol Builder for C#";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 177);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Version 1.4.22262";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 194);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(211, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "© 2010 Protocol Builder All rights reserved";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(18, 211);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(133, 13);
            this.linkLabel1.TabIndex = 4;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "www.protocol-builder.example";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(314, 257);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 5;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // KeyCdoeTextBox
            // 
            this.KeyCdoeTextBox.Location = new System.Drawing.Point(82, 257);
            this.KeyCdoeTextBox.Name = "KeyCdoeTextBox";
            this.KeyCdoeTextBox.Size = new System.Drawing.Size(141, 20);
            this.KeyCdoeTextBox.TabIndex = 6;
            // 
            // KeyCodeLabel
            // 
            this.KeyCodeLabel.AutoSize = true;
            this.KeyCodeLabel.Location = new System.Drawing.Point(21, 260);
            this.KeyCodeLabel.Name = "KeyCodeLabel";
            this.KeyCodeLabel.Size = new System.Drawing.Size(53, 13);
            this.KeyCodeLabel.TabIndex = 7;
            this.KeyCodeLabel.Text = "Key Code";
            // 
            // RegisterButton
            // 
            this.RegisterButton.Location = new System.Drawing.Point(231, 257);
            this.RegisterButton.Name = "RegisterButton";
            this.RegisterButton.Size = new System.Drawing.Size(75, 23);
            this.RegisterButton.TabIndex = 8;
            this.RegisterButton.Text = "Register";
            this.RegisterButton.UseVisualStyleBackColor = true;
            this.RegisterButton.Click += new System.EventHandler(this.RegisterButton_Click);
            // 
            // DravilixLabel
            // 
            this.DravilixLabel.AutoSize = true;
            this.DravilixLabel.Location = new System.Drawing.Point(18, 231);
            this.DravilixLabel.Name = "DravilixLabel";
            this.DravilixLabel.Size = new System.Drawing.Size(147, 13);
            this.DravilixLabel.TabIndex = 9;
            this.DravilixLabel.Text = "Developed by Dravilix Fennerex";
            this.DravilixLabel.Visible = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::Protocol_Builder.Properties.Resources.Net_Protocol_Builder_128;
            this.pictureBox2.Location = new System.Drawing.Point(315, 160);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(84, 84);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 10;
            this.pictureBox2.TabStop = false;
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(410, 289);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.DravilixLabel);
            this.Controls.Add(this.RegisterButton);
            this.Controls.Add(this.KeyCodeLabel);
            this.Controls.Add(this.KeyCdoeTextBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(426, 325);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(426, 325);
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About .Net Protocol Builder";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
