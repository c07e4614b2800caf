/*
 * Writes the C# source for a TCP listener class into FolderName, then calls the other builders in
 * a fixed order to produce the rest of the protocol's files. The listener's settings are held
 * here, and those other builders receive this object. After each file is written,
 * PacketCodeGenerated is raised with that file's name, followed by a 100 ms pause. Most property
 * setters also raise ListenerChanged, which lets callers detect unsaved edits. IsListenerForEver
 * decides whether the generated listener has a stop-timer field, property and handler.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Protocol_Builder
{
    /// <summary>
    /// Holds one listener's configuration and generates its code. Every field is a plain
    /// serializable value or a list of PacketBuilder, so the whole object can be serialized
    /// together with its packets.
    /// </summary>
    [Serializable]
    internal class ListenerBuilder
    {
        /// <summary>
        /// Used as a prefix for the generated namespace, delegates, class and file names. It must
        /// therefore form valid C# identifiers once joined, for example "Chat" gives ChatNamespace
        /// and ChatListener.
        /// </summary>
        private string m_Name;
        /// <summary>
        /// The directory that GenerateCode writes into. WorkingPath is not read by GenerateCode.
        /// </summary>
        private string m_FolderName;
        private string m_WorkingPath;
        private string m_APBFileName;
        private string m_LogFileName;
        /// <summary>
        /// Default text is "succeeded". Its failure counterpart defaults to "Failed". Neither is
        /// written into the listener file generated here.
        /// </summary>
        private string m_SuccessfulStringResult;
        private string m_FailedStrinResult;
        private int m_NumberOfConcurrentConnections;
        private int m_ListenerPort;
        /// <summary>
        /// Stored as a character code. The constructor sets it from 't', which is 116, and the end
        /// marker from 'n', which is 110.
        /// </summary>
        private int m_PacketStart;
        private int m_PacketEnd;
        private int m_PacketMaxLength;
        private int m_PacketMinLength;
        private int m_TimeOutForListener;
        private int m_ServerSendTimeOut;
        private int m_ServerRecieveTimeOut;
        private int m_ServerKeepAliveTimeOut;
        /// <summary>
        /// When false, the generated listener gets m_StopTimer, a StopTimer property and a
        /// StopTimerEvent handler. When true, all three are left out.
        /// </summary>
        private bool m_IsListenerForEver;
        private int m_ClientSendTimeOut;
        private int m_ClientRecieveTimeOut;
        /// <summary>
        /// Each entry's GeneratePacketCode runs at the end of GenerateCode, in list order.
        /// </summary>
        private List<PacketBuilder> m_PacketCollection;
        /// <summary>
        /// Dirty flag. Most setters set it to true, and nothing in this class clears it, so
        /// resetting it is the caller's job.
        /// </summary>
        private bool m_ListenerChanged;

        /// <summary>
        /// Unlike most setters, this one and IsListenerForEver do not set ListenerChanged. Editing
        /// them leaves the dirty flag as it was.
        /// </summary>
        public int ServerKeepAliveTimeOut
        {
            get
            {
                return m_ServerKeepAliveTimeOut;
            }
            set
            {
                m_ServerKeepAliveTimeOut = value;
            }
        }

        public bool IsListenerForEver
        {
            get
            {
                return m_IsListenerForEver;
            }
            set
            {
                m_IsListenerForEver = value;
            }
        }

        public int ClientSendTimeOut
        {
            get
            {
                return m_ClientSendTimeOut;
            }
            set
            {
                m_ClientSendTimeOut = value;
                ListenerChanged = true;
            }
        }

        public int ClientRecieveTimeOut
        {
            get
            {
                return m_ClientRecieveTimeOut;
            }
            set
            {
                m_ClientRecieveTimeOut = value;
                ListenerChanged = true;
            }
        }

        public string APBFileName
        {
            get
            {
                return m_APBFileName;
            }
            set
            {
                m_APBFileName = value;
                ListenerChanged = true;
            }
        }

        public string WorkingPath
        {
            get
            {
                return m_WorkingPath;
            }
            set
            {
                m_WorkingPath = value;
                ListenerChanged = true;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
                ListenerChanged = true;
            }
        }

       

        /// <summary>
        /// Setting this to true by hand is the same thing the other setters do internally.
        /// </summary>
        public bool ListenerChanged
        {
            get
            {
                return m_ListenerChanged;
            }
            set
            {
                m_ListenerChanged = value;
            }
        }

        /// <summary>
        /// This setter does not mark the listener as changed, even though it picks the output
        /// directory.
        /// </summary>
        public string FolderName
        {
            get
            {
                return m_FolderName;
            }
            set
            {
                m_FolderName = value;
            }
        }

        public string LogFileName
        {
            get
            {
                return m_LogFileName;
            }
            set
            {
                m_LogFileName = value;
                ListenerChanged = true;
            }
        }

        public string SuccessfulStringResult
        {
            get
            {
                return m_SuccessfulStringResult;
            }
            set
            {
                m_SuccessfulStringResult = value;
                ListenerChanged = true;
            }
        }

        public string FailedStrinResult
        {
            get
            {
                return m_FailedStrinResult;
            }
            set
            {
                m_FailedStrinResult = value;
                ListenerChanged = true;
            }
        }

        public int TimeOutForListener
        {
            get
            {
                return m_TimeOutForListener;
            }
            set
            {
                m_TimeOutForListener = value;
                ListenerChanged = true;
            }
        }

        public int ServerSendTimeOut
        {
            get
            {
                return m_ServerSendTimeOut;
            }
            set
            {
                m_ServerSendTimeOut = value;
                ListenerChanged = true;
            }
        }

        public int ServerRecieveTimeOut
        {
            get
            {
                return m_ServerRecieveTimeOut;
            }
            set
            {
                m_ServerRecieveTimeOut = value;
                ListenerChanged = true;
            }
        }

        public int NumberOfConcurrentConnections
        {
            get
            {
                return m_NumberOfConcurrentConnections;
            }
            set
            {
                m_NumberOfConcurrentConnections = value;
                ListenerChanged = true;
            }
        }

        public int ListenerPort
        {
            get
            {
                return m_ListenerPort;
            }
            set
            {
                m_ListenerPort = value;
                ListenerChanged = true;
            }
        }

        public int PacketStart
        {
            get
            {
                return m_PacketStart;
            }
            set
            {
                m_PacketStart = value;
                ListenerChanged = true;
            }
        }

        public int PacketEnd
        {
            get
            {
                return m_PacketEnd;
            }
            set
            {
                m_PacketEnd = value;
                ListenerChanged = true;
            }
        }

        public int PacketMaxLength
        {
            get
            {
                return m_PacketMaxLength;
            }
            set
            {
                m_PacketMaxLength = value;
                ListenerChanged = true;
            }
        }

        public int PacketMinLength
        {
            get
            {
                return m_PacketMinLength;
            }
            set
            {
                m_PacketMinLength = value;
                ListenerChanged = true;
            }
        }

        /// <summary>
        /// Replacing the list does not set ListenerChanged. Adding to or removing from the returned
        /// list changes this object's packets directly.
        /// </summary>
        public List<PacketBuilder> PacketCollection
        {
            get
            {
                return m_PacketCollection;
            }
            set
            {
                m_PacketCollection = value;
            }
        }



        /// <summary>
        /// Raised with a bare file name such as "ChatListener.cs", never a full path. GenerateCode
        /// invokes it with no null check, so a handler must be attached before generation starts.
        /// </summary>
        public event PacketCodeGeneratedCallBack PacketCodeGenerated;

        /// <summary>
        /// String fields start empty except the log file name and the two result texts. The numeric
        /// defaults follow, and the packet list starts empty with room for 40 entries before it
        /// grows.
        /// </summary>
        public ListenerBuilder()
        {
            m_Name = "";
            m_APBFileName = "";
            m_LogFileName = "Log.txt";
            m_SuccessfulStringResult = "succeeded";
            m_FailedStrinResult = "Failed";
            m_WorkingPath = "";
            m_FolderName = "";
            m_IsListenerForEver = false;
            
            
            // set default values
            m_NumberOfConcurrentConnections = 300;
            m_ListenerPort=581;
            m_PacketStart=(int)'t';
            m_PacketEnd=(int)'n';
            // The length limits default to 65500 maximum and 9 minimum. Nothing here checks that
            // the minimum stays at or below the maximum.
            m_PacketMaxLength=65500;
            m_PacketMinLength=9;
            m_ClientSendTimeOut=30;
            m_ClientRecieveTimeOut=30;
            m_ServerRecieveTimeOut = 30;
            m_ServerKeepAliveTimeOut = 60;
            m_ServerSendTimeOut = 30;
            // 3600 is an hour if the value is read as seconds, the same unit the other timeouts
            // use.
            m_TimeOutForListener = 3600;
            m_PacketCollection = new List<PacketBuilder>(40);

        
        }

        /// <summary>
        /// Returns false only when an UnauthorizedAccessException occurs while preparing or writing
        /// the listener file, after a message box has been shown. Other exceptions propagate to the
        /// caller. Once the listener file is written, the remaining builders run in sequence and
        /// true is returned.
        /// </summary>
        public bool GenerateCode()
        {
            try
            {
                // CreateDirectory also creates any missing parent directories, so a nested
                // FolderName works on first use.
                if (!Directory.Exists( m_FolderName))
                {
                    Directory.CreateDirectory(m_FolderName);
                }

                // The old file must be deleted because the writer below appends. Without this, a
                // second run would stack a new class after the old one and produce duplicate
                // declarations.
                if (File.Exists(m_FolderName + "\\" + m_Name + "Listener.cs"))
                {
                    File.Delete(m_FolderName + "\\" + m_Name + "Listener.cs");
                }
            }
            catch (UnauthorizedAccessException)
            {
                 // Permission failures here, whether creating the folder or deleting the old file,
                 // stop generation before anything is written.
                 System.Windows.Forms.MessageBox.Show(".Net Protocol Builder has no permission to generate the protocol in the specified working folder, please change the working folder where you have the right to read and write normally like your documents, desktop .. etc", "Protocol Generator", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                 return false;
            }
            try
            {
                
                // The path is joined with a backslash, so the result is a Windows-style path, for
                // example FolderName "C:\\Out" and Name "Chat" give C:\\Out\\ChatListener.cs.
                using (StreamWriter s = File.AppendText(m_FolderName + "\\" + m_Name + "Listener.cs"))
                {
                
                //Headers
                s.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                // The timestamp uses the current culture's default format, so it changes on every
                // run and differs between machines.
                s.WriteLine("//Date: " + DateTime.Now.ToString());
                s.WriteLine("");

                //Using
                s.WriteLine("using System;");
                s.WriteLine("using System.Collections.Generic;");
                s.WriteLine("using System.Text;");
                s.WriteLine("using System.IO;");
                s.WriteLine("using System.Net;");
                s.WriteLine("using System.Net.Sockets;");
                s.WriteLine("using System.Threading;");
                s.WriteLine("");
                
                //Namespace
                s.WriteLine("namespace " + m_Name + "Namespace");
                // Everything after this brace is nested inside the generated namespace. The brace
                // is closed only by the final "}" line near the end of the writer block.
                s.WriteLine("{");

                // Delegates
                s.WriteLine("   public delegate void " + m_Name + "ListenerReturnCallback();");
                // The three delegate names embed Name, so files generated from different listener
                // names can share a project without name clashes.
                s.WriteLine("   public delegate void " + m_Name + "ConnectionReturnCallback(string Result);");
                s.WriteLine("   public delegate void NumberOf" + m_Name + "ConnectionsChangeCallback(int CurrentConnectionsNo);");
                s.WriteLine("");

                //Summary
                s.WriteLine("    /// <summary>");
                s.WriteLine("    /// " + m_Name + "Listener implements the functionally in the server to accept clients connections");
                s.WriteLine("    /// </summary>");

                // Class Name
                s.WriteLine("   public class " + m_Name + "Listener");
                s.WriteLine("   {");
                s.WriteLine("");
                
                //Data Members
                s.WriteLine("   #region Data members");
                s.WriteLine("");
                // The generated class keeps these fields even though every generated method body
                // only throws, so files generated alongside it can still refer to the declared
                // members.
                s.WriteLine("       internal TcpListener m_TcpInternalListener;");
                s.WriteLine("       private List<" + m_Name + "ServerConnection> m_ConnectionsList;");
                // This condition must match the ones guarding the StopTimer property and the
                // StopTimerEvent handler. Otherwise the property would refer to a field that was
                // never emitted.
                if(!IsListenerForEver)
                    s.WriteLine("       private System.Timers.Timer m_StopTimer;");
                s.WriteLine("       private " + m_Name + "Logger m_" + m_Name + "Logger;");
                s.WriteLine("");
                s.WriteLine("       // Syncronizers");
                // The semaphore is declared static but never initialized in the generated text.
                // The mutex is static and created when declared.
                s.WriteLine("       internal static Semaphore m_ListenerSemaphore;");
                s.WriteLine("       private static Mutex m_ListenerMutex = new Mutex();");
                s.WriteLine("       private volatile bool m_NotListening;");
                s.WriteLine("");
                s.WriteLine("");
                
                // Delegates and EVents
                s.WriteLine("       // Events");
                s.WriteLine("       /// <summary>");
                s.WriteLine("       /// Will be invoked when the Listener returns");
                s.WriteLine("       /// </summary>");
                // Each event type here names one of the delegates emitted above, so the delegate
                // lines must stay in the same namespace block.
                s.WriteLine("       public event " + m_Name + "ListenerReturnCallback " + m_Name + "ListenerStoped;");
                s.WriteLine("       /// <summary>");
                s.WriteLine("       /// Will be invoked when server connection returns");
                s.WriteLine("       /// </summary>");
                s.WriteLine("       public event " + m_Name + "ConnectionReturnCallback " + m_Name + "ConnectionStoped;");
                s.WriteLine("       /// <summary>");
                s.WriteLine("       /// Will be invoked when the number of clients connected to the server changes");
                s.WriteLine("       /// </summary>");
                s.WriteLine("       public event NumberOf"+ m_Name+ "ConnectionsChangeCallback NumberOf" + m_Name + "ConnectionsChanged;");
                s.WriteLine("");
                s.WriteLine("   #endregion");
                s.WriteLine("");

                //Properties
                s.WriteLine("   #region Properties");
                s.WriteLine("");
                s.WriteLine("       /// <summary>");
                s.WriteLine("       /// Get a value indicating the listner status, ture: listner stopped, false: listner running");
                s.WriteLine("       /// </summary>");
                s.WriteLine("       public bool IsListenerStopped");
                s.WriteLine("       {");
                s.WriteLine("           get { return m_NotListening; }");
                s.WriteLine("       }");
                s.WriteLine("");

                // Emits the stop-timer accessor only when the field at the earlier guard was
                // emitted, keeping the two in step.
                if(!IsListenerForEver)
                {
                    s.WriteLine("       /// <summary>");
                    s.WriteLine("       /// Get the Stop Timer of the listner, the timer will stop the listner when it elapse");
                    s.WriteLine("       /// </summary>");
                    s.WriteLine("       private System.Timers.Timer StopTimer");
                    s.WriteLine("       {");
                    s.WriteLine("           get { return m_StopTimer; }");
                    s.WriteLine("       }");
                    s.WriteLine("");
                }
               
                s.WriteLine("   #endregion");
                s.WriteLine("");

                // Constructor
                s.WriteLine("   #region Constructor");
                s.WriteLine("");
                s.WriteLine("       /// <summary>");
                // The referenced Enums file is produced later in this method by ConstsBuilder, so
                // the documented port exists only after generation completes.
                s.WriteLine("       /// Construct the "+m_Name+" Listener and start listning to the provided port in the file: " + m_Name + "Enums.cs  using any available network interface");
                s.WriteLine("       /// </summary>");
                s.WriteLine("       public " + m_Name + "Listener()");
                s.WriteLine("       {");
                // The quote characters are added as char literals around the text, so the emitted
                // line is a valid throw statement with a string argument.
                s.WriteLine("               throw  new NotImplementedException(" + '\"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '\"' + ");");
                s.WriteLine("               ");
                s.WriteLine("       }");
                s.WriteLine("   #endregion");
                s.WriteLine("");

                s.WriteLine("   #region Methods");
                s.WriteLine("");
                s.WriteLine("        /// <summary>");
                s.WriteLine("        /// Start the "+m_Name+" Listener");
                s.WriteLine("        /// </summary>");
                s.WriteLine("        public void Start()");
                s.WriteLine("        {            ");
                s.WriteLine("               throw  new NotImplementedException(" + '\"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '\"' + ");");
                s.WriteLine("               ");
                s.WriteLine("        }");
                s.WriteLine("");
                s.WriteLine("        /// <summary>");
                s.WriteLine("        /// Stop the " + m_Name + " Listener");
                s.WriteLine("        /// </summary>");
                s.WriteLine("        public void Stop()");
                s.WriteLine("        {");
                s.WriteLine("               throw  new NotImplementedException(" + '\"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '\"' + ");");
                s.WriteLine("               ");
                s.WriteLine("        }");
                s.WriteLine("");

                // Adds the timer's elapsed handler only for listeners that can stop on a timer,
                // matching the field and property guards.
                if (!IsListenerForEver)
                {
                    s.WriteLine("        /// <summary>");
                    s.WriteLine("        /// The Handler of the elapse event of the Stop Timer.");
                    s.WriteLine("        /// </summary>");
                    s.WriteLine("        private void StopTimerEvent(object source, System.Timers.ElapsedEventArgs e)");
                    s.WriteLine("        {");
                    s.WriteLine("               throw  new NotImplementedException(" + '\"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '\"' + ");");
                    s.WriteLine("               ");
                    s.WriteLine("        }");
                    s.WriteLine("");
                }
              

                s.WriteLine("        /// <summary>");
                s.WriteLine("        /// The main method for listning, this will be executed in different thread from the main program.");
                s.WriteLine("        /// </summary>");
                s.WriteLine("        private void StartListening(object state)");
                s.WriteLine("        {");
                s.WriteLine("               throw  new NotImplementedException(" + '\"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '\"' + ");");
                s.WriteLine("               ");
                s.WriteLine("        }");
                s.WriteLine("");
                s.WriteLine("        /// <summary>");
                s.WriteLine("        /// Handler for the Connection event: Number of connections changed.");
                s.WriteLine("        /// </summary>");
                s.WriteLine("        private void NumberOfConnectionsIsChanged(int CurrentConnectionsNo)");
                s.WriteLine("        {");
                s.WriteLine("               throw  new NotImplementedException(" + '\"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '\"' + ");");
                s.WriteLine("               ");
                s.WriteLine("        }");
                s.WriteLine("");
                s.WriteLine("        /// <summary>");
                s.WriteLine("        /// Handler for the Connection event: Connection Returned.");
                s.WriteLine("        /// </summary>");
                s.WriteLine("        private void GetConnectionStringResult(string Result)");
                s.WriteLine("        {");
                s.WriteLine("               throw  new NotImplementedException(" + '\"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '\"' + ");");
                s.WriteLine("               ");
                s.WriteLine("        }");
                s.WriteLine("   #endregion");
                s.WriteLine("");
                s.WriteLine("   }");
                s.WriteLine("}");
                s.WriteLine("");
                // Flush and Close run inside the using block, so disposing the writer afterwards
                // has nothing left to write. The file is complete before the event below is
                // raised.
                s.Flush();
                s.Close();
                // Raised inside the try block, so an UnauthorizedAccessException thrown by a
                // handler would also be reported as a permission failure.
                PacketCodeGenerated(m_Name + "Listener.cs");
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Same message as the first guard. Here the exception came from opening or writing
                // the listener file itself.
                System.Windows.Forms.MessageBox.Show(".Net Protocol Builder has no permission to generate the protocol in the specified working folder, please change the working folder where you have the right to read and write normally like your documents, desktop .. etc", "Protocol Generator", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return false;
            }
      
            // make a little delay between every different type of files. to every"Generate File " message box be show
            System.Threading.Thread.Sleep(100);

            // Each builder receives this object and reads its settings from it. The file name
            // announced after each call is built here, not returned by the builder.
            ConnectionBuilder.GenerateCode(this);

            // This call and the next name the files that ConnectionBuilder and
            // ClientConnectionBuilder write. The names must stay in line with what those builders
            // produce.
            PacketCodeGenerated(m_Name + "ServerConnection.cs");

            System.Threading.Thread.Sleep(100);

            ClientConnectionBuilder.GenerateCode(this);

            PacketCodeGenerated(m_Name + "ClientConnection.cs");
            
            System.Threading.Thread.Sleep(100);
           
            // The event delegate itself is passed in, so PacketBuilder raises its own
            // notifications and no separate announcement follows it here.
            PacketBuilder.GenerateCode(this, PacketCodeGenerated);

            System.Threading.Thread.Sleep(100);

            LoggerBuilder.GenerateCode(this);

            System.Threading.Thread.Sleep(100);

            // Unlike the connection files, the pause here comes before the notification.
            PacketCodeGenerated(m_Name + "Logger.cs");

            // Announced as the Enums file. This is the file the generated listener constructor's
            // summary points to for the port.
            ConstsBuilder.GenerateCode(this);

            System.Threading.Thread.Sleep(100);

            PacketCodeGenerated(m_Name + "Enums.cs");

            CollectionsBuilder.GenerateCode(this);

            System.Threading.Thread.Sleep(100);

            PacketCodeGenerated(m_Name + "PacketCollection.cs");

            // Runs after every shared file has been written. Each packet's file name is Name
            // followed by the packet's Name, for example "Chat" and "Login" give ChatLogin.cs.
            foreach (PacketBuilder pbTemp in m_PacketCollection)
            {
                // The call takes no arguments, so each PacketBuilder must already know its output
                // location and naming before this loop runs.
                pbTemp.GeneratePacketCode();
                PacketCodeGenerated(m_Name + pbTemp.Name + ".cs");
                System.Threading.Thread.Sleep(100);
            }
            
            // Reached only after every file has been generated without an exception escaping.
            return true;
        }
    }
}
