/*
 * Shows a fixed message after an error and offers either to close, or to log the error text and
 * mail the log as an attachment. The send handler appends a timestamped line to a log file in the
 * current directory. It then builds the message and SMTP client step by step while advancing a
 * progress bar. Finally it reports success or failure in a message box and closes the form in
 * either case.
 */
namespace Protocol_Builder
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using System.Windows.Forms;

    public class SendErrorForm : Form
    {
        /// <summary>
        /// Error text from the second constructor; it stays null when the parameterless constructor
        /// is used.
        /// </summary>
        private string m_ExceptionErrorRaised;
        private IContainer components;
        private Button SendErrorButton;
        private Button DontSendButton;
        private Label NeedsToCloseLable;
        private Label PleaseSendReportLable;
        private Label ConfidentialLable;
        private ProgressBar SendProgressBar;
        private Label SendLabel;

        public SendErrorForm()
        {
            this.InitializeComponent();
        }

        public SendErrorForm(string Error)
        {
            this.InitializeComponent();
            this.m_ExceptionErrorRaised = Error;
        }

        private void DontSendButton_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void SendErrorButton_Click(object sender, EventArgs e)
        {
            this.SendLabel.Visible = true;
            this.SendProgressBar.Visible = true;
            // With Maximum 55, this start value of 5 plus eight steps of 5 brings the bar to 45
            // just before Send, so it never fills.
            this.SendProgressBar.Value = 5;
            // Update repaints at once; the handler runs on the UI thread, so the form would
            // otherwise not redraw until it returns.
            base.Update();

            // The using block closes the writer before the Attachment below opens the same file.
            using (StreamWriter writer = System.IO.File.AppendText("ABPLog.txt"))
            {
                writer.WriteLine("------- Exception Error Raised: " + this.m_ExceptionErrorRaised + "          At:  " + DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToLongTimeString());
                writer.Flush();
                writer.Close();
            }
            MailMessage message = new MailMessage("error.reports@mail.example", "error.reports@mail.example", "Error", "See the attached the Log file. The exception is" + this.m_ExceptionErrorRaised);
            base.Update();
            this.SendProgressBar.Value += 5;
            base.Update();
            Attachment attachment = new Attachment("ABPLog.txt");
            this.SendProgressBar.Value += 5;
            base.Update();
            message.Attachments.Add(attachment);
            this.SendProgressBar.Value += 5;
            base.Update();
            this.SendProgressBar.Value += 5;
            base.Update();
            // The host comes from the SmtpHost app setting, falling back to the built-in host when
            // that key is absent.
            SmtpClient client = new SmtpClient(System.Configuration.ConfigurationManager.AppSettings["SmtpHost"] ?? "smtp.gmail.com");
            this.SendProgressBar.Value += 5;
            base.Update();
            client.EnableSsl = true;
            this.SendProgressBar.Value += 5;
            base.Update();
            client.Credentials = new NetworkCredential("error.reports@mail.example", "PASSWORD_PLACEHOLDER");
            this.SendProgressBar.Value += 5;
            base.Update();
            try
            {
                this.SendProgressBar.Value += 5;
                base.Update();
                client.Send(message);
                this.SendProgressBar.Visible = false;
                this.SendLabel.Visible = false;
                MessageBox.Show("Thank you very much for sending the report, we will work hard to fix this problem as soon as possible.", "Error Repport", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                base.Close();

            }
            catch (Exception)
            {
                // A failure in Send lands here, so the user sees a message and the form closes
                // instead of the exception leaving the handler.
                this.SendProgressBar.Visible = false;
                this.SendLabel.Visible = false;
                base.Update();
                MessageBox.Show("Thank you for trying to send the report, we could not send it for some reason.", "Error Repport", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                base.Close();
            }
            // Disposal runs after either branch, because Close does not end this method.
            attachment.Dispose();
            message.Dispose();
            client.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendErrorForm));
            this.SendErrorButton = new System.Windows.Forms.Button();
            this.DontSendButton = new System.Windows.Forms.Button();
            this.NeedsToCloseLable = new System.Windows.Forms.Label();
            this.PleaseSendReportLable = new System.Windows.Forms.Label();
            this.ConfidentialLable = new System.Windows.Forms.Label();
            this.SendProgressBar = new System.Windows.Forms.ProgressBar();
            this.SendLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // SendErrorButton
            // 
            this.SendErrorButton.Location = new System.Drawing.Point(601, 134);
            this.SendErrorButton.Name = "SendErrorButton";
            this.SendErrorButton.Size = new System.Drawing.Size(100, 23);
            this.SendErrorButton.TabIndex = 0;
            this.SendErrorButton.Text = "Send Error";
            this.SendErrorButton.UseVisualStyleBackColor = true;
            this.SendErrorButton.Click += new System.EventHandler(this.SendErrorButton_Click);
            // 
            // DontSendButton
            // 
            this.DontSendButton.Location = new System.Drawing.Point(484, 134);
            this.DontSendButton.Name = "DontSendButton";
            this.DontSendButton.Size = new System.Drawing.Size(100, 23);
            this.DontSendButton.TabIndex = 1;
            this.DontSendButton.Text = "Don\'t Send Error";
            this.DontSendButton.UseVisualStyleBackColor = true;
            this.DontSendButton.Click += new System.EventHandler(this.DontSendButton_Click);
            // 
            // NeedsToCloseLable
            // 
            this.NeedsToCloseLable.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.NeedsToCloseLable.Dock = System.Windows.Forms.DockStyle.Top;
            this.NeedsToCloseLable.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NeedsToCloseLable.Location = new System.Drawing.Point(0, 0);
            this.NeedsToCloseLable.Name = "NeedsToCloseLable";
            this.NeedsToCloseLable.Size = new System.Drawing.Size(737, 56);
            this.NeedsToCloseLable.TabIndex = 2;
            this.NeedsToCloseLable.Text = ".Net Protocol Builder has encountered a problem and needs to close. We are sorry f" +
                "or the inconvenience.";
            this.NeedsToCloseLable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PleaseSendReportLable
            // 
            this.PleaseSendReportLable.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PleaseSendReportLable.Location = new System.Drawing.Point(12, 70);
            this.PleaseSendReportLable.Name = "PleaseSendReportLable";
            this.PleaseSendReportLable.Size = new System.Drawing.Size(698, 49);
            this.PleaseSendReportLable.TabIndex = 3;
            this.PleaseSendReportLable.Text = resources.GetString("PleaseSendReportLable.Text");
            this.PleaseSendReportLable.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ConfidentialLable
            // 
            this.ConfidentialLable.AutoSize = true;
            this.ConfidentialLable.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ConfidentialLable.Location = new System.Drawing.Point(12, 131);
            this.ConfidentialLable.Name = "ConfidentialLable";
            this.ConfidentialLable.Size = new System.Drawing.Size(347, 16);
            this.ConfidentialLable.TabIndex = 4;
            this.ConfidentialLable.Text = "We will treat this reppoort as confidential and anonymous.";
            // 
            // SendProgressBar
            // 
            this.SendProgressBar.Location = new System.Drawing.Point(85, 178);
            this.SendProgressBar.Maximum = 55;
            this.SendProgressBar.Name = "SendProgressBar";
            this.SendProgressBar.Size = new System.Drawing.Size(616, 23);
            this.SendProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.SendProgressBar.TabIndex = 5;
            this.SendProgressBar.Visible = false;
            // 
            // SendLabel
            // 
            this.SendLabel.AutoSize = true;
            this.SendLabel.Location = new System.Drawing.Point(12, 183);
            this.SendLabel.Name = "SendLabel";
            this.SendLabel.Size = new System.Drawing.Size(72, 13);
            this.SendLabel.TabIndex = 6;
            this.SendLabel.Text = "Sending error";
            this.SendLabel.Visible = false;
            // 
            // SendErrorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(737, 211);
            this.Controls.Add(this.SendLabel);
            this.Controls.Add(this.SendProgressBar);
            this.Controls.Add(this.ConfidentialLable);
            this.Controls.Add(this.PleaseSendReportLable);
            this.Controls.Add(this.NeedsToCloseLable);
            this.Controls.Add(this.DontSendButton);
            this.Controls.Add(this.SendErrorButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SendErrorForm";
            this.Text = "Serious error";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
