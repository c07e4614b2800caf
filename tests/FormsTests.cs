/*
 * Drives the forms as a user would, calling their private handlers and reading their private
 * fields through TestHelpers' reflection, and answers modal dialogs with timers that poll the open
 * forms. The tests cover designing and generating a protocol in MainForm and the About box's
 * hidden label. They also follow an exception during generation through Program.Main's
 * ThreadException handler into SendErrorForm, and check what that crash report's two buttons leave
 * in the working folder and the stub mail folder.
 */
namespace Protocol_Builder.Tests
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using NUnit.Framework;

    [TestFixture]
    public class FormsTests
    {
        /// <summary>
        /// Sets the property through its type descriptor on the grid's selected object, so the name
        /// is the one the grid shows, such as PaketType, and the builder's own setter runs as it
        /// would for a grid edit.
        /// </summary>
        private static void SetInGrid(PropertyGrid grid, string property, object value)
        {
            TypeDescriptor.GetProperties(grid.SelectedObject)[property].SetValue(grid.SelectedObject, value);
        }

        [Test]
        public void DesignedProtocolIsGeneratedAndListed()
        {
            string folder = TestHelpers.NewFolder();
            using (MainForm form = new MainForm())
            {
                // Showing the form creates the controls' windows, so setting SelectedNode raises
                // AfterSelect and the grid follows the selection.
                form.Show();
                TreeView tree = TestHelpers.Get<TreeView>(form, "ProtocolTreeView");
                PropertyGrid grid = TestHelpers.Get<PropertyGrid>(form, "ItemPropertyGrid");
                TreeNode root = tree.Nodes[0];

                // The listener node is selected at start, so the handler refuses the field and the
                // root keeps no children.
                TestHelpers.Call(form, "AddFieldButton_Click", form, EventArgs.Empty);
                Assert.AreEqual(0, root.Nodes.Count, "no packet selected, no field");

                TestHelpers.Call(form, "AddPacketButton_Click", form, EventArgs.Empty);
                TestHelpers.Call(form, "AddPacketButton_Click", form, EventArgs.Empty);
                // The second packet is still selected after being added, so this renames Packet2,
                // not Packet1.
                SetInGrid(grid, "Name", "Login");
                SetInGrid(grid, "PaketType", PacketTypeEnum.RESPONSE);
                TestHelpers.Call(form, "AddFieldButton_Click", form, EventArgs.Empty);
                // The new field is now selected, so the grid edits it.
                SetInGrid(grid, "FName", "m_UserName");
                SetInGrid(grid, "Type", "string");
                // With a field selected, the handler climbs to its packet, which gives Login two
                // fields.
                TestHelpers.Call(form, "AddFieldButton_Click", form, EventArgs.Empty);
                Assert.AreEqual("Login", root.Nodes[1].Text);
                Assert.AreEqual("m_UserName", root.Nodes[1].Nodes[0].Text);
                Assert.AreEqual(2, root.Nodes[1].Nodes.Count, "a field selected, the field goes to its packet");

                // Selecting the root puts the listener back in the grid for its name and output
                // folder.
                tree.SelectedNode = root;
                SetInGrid(grid, "Name", "Chat");
                SetInGrid(grid, "FolderName", folder);
                TestHelpers.Call(form, "GenerateButton_Click", form, EventArgs.Empty);

                ListBox list = TestHelpers.Get<ListBox>(form, "GeneratedFilesListBox");
                CollectionAssert.Contains(list.Items, "ChatPacket1.cs");
                CollectionAssert.Contains(list.Items, "ChatLogin.cs");
                foreach (string name in list.Items)
                {
                    // Each listed name must exist exactly once anywhere under the folder, so the
                    // list matches what was written.
                    Assert.AreEqual(1, Directory.GetFiles(folder, name, SearchOption.AllDirectories).Length, name);
                }
                // Login became a response, so its file lands in the ChatResponses subfolder.
                StringAssert.Contains("private string m_UserName;", File.ReadAllText(Path.Combine(folder, "ChatResponses/ChatLogin.cs")));
            }
            Directory.Delete(folder, true);
        }

        [Test]
        public void AboutBoxShowsTheHiddenLabelOnlyWhileAllThreeRegionsAreSet()
        {
            // Each flag starts at the opposite of the value asserted, so the test fails if the
            // dialog handler never runs.
            bool shownAfterTwo = true, shownAfterThree = false, shownAfterFourth = true, keyBoxEnabled = true, registerEnabled = true;
            // The About box is modal, so this timer clicks from inside its message loop and then
            // closes it with OK.
            Timer answer = TestHelpers.WhenShown("AboutForm", delegate(Form about)
            {
                Label hidden = TestHelpers.Get<Label>(about, "DravilixLabel");
                // The label stays hidden after two of these clicks, shows after the third, and is
                // hidden again when the second point is clicked once more.
                TestHelpers.Call(about, "pictureBox1_MouseClick", about, new MouseEventArgs(MouseButtons.Left, 1, 129, 97, 0));
                TestHelpers.Call(about, "pictureBox1_MouseClick", about, new MouseEventArgs(MouseButtons.Left, 1, 350, 64, 0));
                shownAfterTwo = hidden.Visible;
                TestHelpers.Call(about, "pictureBox1_MouseClick", about, new MouseEventArgs(MouseButtons.Left, 1, 58, 4, 0));
                shownAfterThree = hidden.Visible;
                TestHelpers.Call(about, "pictureBox1_MouseClick", about, new MouseEventArgs(MouseButtons.Left, 1, 350, 64, 0));
                shownAfterFourth = hidden.Visible;
                keyBoxEnabled = TestHelpers.Get<TextBox>(about, "KeyCdoeTextBox").Enabled;
                registerEnabled = TestHelpers.Get<Button>(about, "RegisterButton").Enabled;
                TestHelpers.Call(about, "OKButton_Click", about, EventArgs.Empty);
            });
            using (MainForm form = new MainForm())
            {
                form.Show();
                TestHelpers.Call(form, "AboutButton_Click", form, EventArgs.Empty);
            }
            // Disposed once the dialog has closed, so it stops polling during later tests.
            answer.Dispose();

            Assert.IsFalse(shownAfterTwo);
            Assert.IsTrue(shownAfterThree);
            Assert.IsFalse(shownAfterFourth);
            Assert.IsFalse(keyBoxEnabled);
            Assert.IsFalse(registerEnabled);
        }

        /// <summary>
        /// Clicks a button through the window system's own message path (mouse down and up sent
        /// to its window), the path on which Windows Forms hands a handler's exception to
        /// Application.ThreadException.
        /// </summary>
        private static void ClickThroughMessages(Control button)
        {
            // XplatUI and its Msg enum are internal to the Windows Forms assembly, so both are
            // looked up and invoked through reflection.
            Type xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            MethodInfo send = xplatUI.GetMethod("SendMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public,
                null, new Type[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            // Packs x = 5 into the low word and y = 5 into the high word, a point inside the
            // button.
            IntPtr inside = new IntPtr(5 | (5 << 16));
            // 0x0201 and 0x0202 are the Win32 left button down and up messages; the wParam of 1
            // marks the left button as held during the press.
            send.Invoke(null, new object[] { button.Handle, Enum.ToObject(msg, 0x0201), new IntPtr(1), inside });
            send.Invoke(null, new object[] { button.Handle, Enum.ToObject(msg, 0x0202), IntPtr.Zero, inside });
        }

        [Test]
        public void GenerationErrorEndsInTheCrashReportWithItsText()
        {
            // A temporary file, not a folder, so generating into it fails with an IOException
            // whose text includes this path.
            string notAFolder = Path.GetTempFileName();
            string reported = null;
            // Declared before it is assigned, so the delegate can stop its own timer.
            Timer generate = null;
            generate = TestHelpers.WhenShown("MainForm", delegate(Form form)
            {
                // Stopped first so the click happens only once; the crash dialog's message loop
                // would otherwise let this timer fire again.
                generate.Stop();
                PropertyGrid grid = TestHelpers.Get<PropertyGrid>(form, "ItemPropertyGrid");
                SetInGrid(grid, "Name", "Chat");
                SetInGrid(grid, "FolderName", notAFolder);
                // Sent as window messages, not through TestHelpers.Call, because a reflection call
                // would wrap the exception in a TargetInvocationException for this test instead of
                // passing it to Application.ThreadException.
                ClickThroughMessages(TestHelpers.Get<Button>(form, "GenerateButton"));
            });
            Timer answer = TestHelpers.WhenShown("SendErrorForm", delegate(Form report)
            {
                reported = TestHelpers.Get<string>(report, "m_ExceptionErrorRaised");
                TestHelpers.Call(report, "DontSendButton_Click", report, EventArgs.Empty);
            });
            // Main is private in an internal class, so reflection finds it. Application.Run
            // returns once the crash handler calls Application.Exit, after Don't Send has closed
            // the report.
            MethodInfo main = typeof(MainForm).Assembly.GetType("Protocol_Builder.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            main.Invoke(null, null);
            answer.Dispose();
            generate.Dispose();
            File.Delete(notAFolder);

            StringAssert.Contains("System.IO.IOException", reported);
            StringAssert.Contains(notAFolder, reported);
        }

        private static string[] SavedMails()
        {
            // The stub mail folder sits three levels above the test binaries; new .eml files in it
            // are what these tests count as sent mail.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/mail");
            return Directory.GetFiles(folder, "*.eml");
        }

        /// <summary>
        /// Presses one of SendErrorForm's buttons with the working folder set to a new folder,
        /// answering the message box it shows; returns that folder.
        /// </summary>
        private static string PressInCrashReport(string button, string error)
        {
            string folder = TestHelpers.NewFolder();
            string workingFolder = Environment.CurrentDirectory;
            Timer answer = TestHelpers.WhenShown("MessageBoxForm", delegate(Form box) { box.Close(); });
            // The tests look for ABPLog.txt in the new folder, so the working folder points there
            // during the press; finally restores it even when an assert fails.
            Environment.CurrentDirectory = folder;
            try
            {
                SendErrorForm report = new SendErrorForm(error);
                report.Show();
                TestHelpers.Call(report, button, report, EventArgs.Empty);
                // A shown, non-modal form is disposed when it closes, so IsDisposed shows that the
                // button closed the dialog.
                Assert.IsTrue(report.IsDisposed, "the dialog closes");
            }
            finally
            {
                Environment.CurrentDirectory = workingFolder;
                answer.Dispose();
            }
            return folder;
        }

        [Test]
        public void SendErrorMailsTheLogWithTheError()
        {
            // Files already there are noted so that only the mail added by this press is counted.
            List<string> mailsBefore = new List<string>(SavedMails());
            string folder = PressInCrashReport("SendErrorButton_Click", "crash report probe 4711");

            string log = File.ReadAllText(Path.Combine(folder, "ABPLog.txt"));
            StringAssert.Contains("Exception Error Raised: crash report probe 4711", log);
            List<string> mails = new List<string>(SavedMails());
            mails.RemoveAll(mailsBefore.Contains);
            Assert.AreEqual(1, mails.Count, "one message reaches the mail server");
            string mail = File.ReadAllText(mails[0]);
            // The body carries the error text directly after the words The exception is.
            StringAssert.Contains("The exception iscrash report probe 4711", mail);
            int attachment = mail.IndexOf("attachment; filename=ABPLog.txt", StringComparison.OrdinalIgnoreCase);
            Assert.GreaterOrEqual(attachment, 0, "ABPLog.txt is attached");
            // The encoded attachment runs from the blank line after its headers up to the next
            // MIME boundary marker.
            int start = mail.IndexOf("\r\n\r\n", attachment);
            string encoded = mail.Substring(start, mail.IndexOf("--", start) - start);
            // Decoding it as ASCII must give back the log file's exact text.
            Assert.AreEqual(log, Encoding.ASCII.GetString(Convert.FromBase64String(encoded.Trim())));
            Directory.Delete(folder, true);
        }

        [Test]
        public void DontSendClosesTheDialogWithNothingSent()
        {
            int mailsBefore = SavedMails().Length;
            string folder = PressInCrashReport("DontSendButton_Click", "crash report probe");

            // Don't Send adds no mail and writes no log file.
            Assert.AreEqual(mailsBefore, SavedMails().Length);
            Assert.IsFalse(File.Exists(Path.Combine(folder, "ABPLog.txt")));
            Directory.Delete(folder, true);
        }
    }
}
