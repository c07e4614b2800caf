/*
 * Generates C# source files for one protocol from a designer-side packet definition. Each
 * PacketBuilder holds one packet's name, kind, description and ordered FieldBuilder list, and
 * GeneratePacketCode writes that packet as a class whose size constants and field offsets are
 * derived from the field lengths. The static GenerateCode writes the shared classes the packet
 * classes derive from: the abstract packet root, the Request, Response, Event and TwoWayPacket
 * bases, a data-length helper and an AnswerClass skeleton. Every generator builds its path from
 * the listener's FolderName and Name, deletes any old file, writes it line by line, and then
 * reports the bare file name through the callback.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace Protocol_Builder
{
    /// <summary>
    /// One packet definition as edited in the designer; it is marked Serializable so it can be
    /// persisted, and its TreeNode link is excluded from that.
    /// </summary>
    [Serializable]
    class PacketBuilder
    {
        #region Data Members

        /// <summary>
        /// Used in three places during generation: appended to the listener name for the generated
        /// class and file name, and uppercased as the prefix of the _MAX_LENGTH and _MIN_LENGTH
        /// constants.
        /// </summary>
        private string              m_Name;
        /// <summary>
        /// Chooses the generated base class, the output subfolder and whether the outgoing
        /// constructor chains to a base constructor that takes a session ID.
        /// </summary>
        private PacketTypeEnum      m_PaketType;
        /// <summary>
        /// Written verbatim into the summary comment of the generated class; null yields an empty
        /// summary line.
        /// </summary>
        private string              m_PacketDescription;
        /// <summary>
        /// Holds no meaningful value until GeneratePacketCode runs, because that method recomputes
        /// it from the current fields on every call.
        /// </summary>
        private int                 m_MaxPacketLength;
        /// <summary>
        /// Like the maximum, this is recomputed on every generation; before that it keeps the
        /// default 0, because the constructor does not set it.
        /// </summary>
        private int                 m_MinPacketLength;
        /// <summary>
        /// Field order matters: GeneratePacketCode uses it for the position constants, member
        /// order, property order and constructor parameter order.
        /// </summary>
        private List<FieldBuilder>  m_FieldCollection;
        /// <summary>
        /// Supplies the Name prefix used for namespaces, class names and folders, and the
        /// FolderName root under which all output is written.
        /// </summary>
        private ListenerBuilder     m_Listener;
        /// <summary>
        /// Formatter-based serialization skips this field, so a deserialized instance has a null
        /// node until PNode is set again.
        /// </summary>
        [NonSerialized]
        private TreeNode m_PNode;
        
        #endregion

        #region Properties

        /// <summary>
        /// Renaming changes the generated class and file name, so the setter also marks the owning
        /// listener as changed and keeps the tree label in sync.
        /// </summary>
        public string Name
        {
            get 
            { 
                return m_Name; 
            }
            set 
            { 
                m_Name = value; 
                // Reads Listener directly, so a PacketBuilder must have a listener assigned before
                // it can be renamed.
                Listener.ListenerChanged = true;
                // The node is null after deserialization or when the builder was created without
                // one; this check lets a rename still succeed then.
                if (m_PNode != null)
                {
                    m_PNode.Text = m_Name; 
                }
            }
        }

        /// <summary>
        /// Unlike Name, setting the description has no side effects on the listener or the tree.
        /// </summary>
        public string PacketDescription
        {
            get 
            { 
                return m_PacketDescription; 
            }
            set 
            { 
                m_PacketDescription = value;
                
            }
        }

        public ListenerBuilder Listener
        {
            get { return m_Listener; }
            set { m_Listener = value; }
        }

        /// <summary>
        /// Changing the type after generation does not move or delete the file already written; the
        /// next generation writes into the new type's folder.
        /// </summary>
        public PacketTypeEnum PaketType
        {
            get { return m_PaketType; }
            set { m_PaketType = value; }
        }

        /// <summary>
        /// Gives the display label for the type; "Two Way Packet" has spaces, unlike the
        /// "TwoWayPacket" token GeneratePacketCode uses for class and folder names.
        /// </summary>
        public string PaketTypeStr
        {
            get 
            {
                switch (m_PaketType)
                {
                    case PacketTypeEnum.REQUEST:
                        return "Request";

                    case PacketTypeEnum.RESPONSE:
                        return "Response";

                    case PacketTypeEnum.EVENT:
                        return "Event";

                    case PacketTypeEnum.TWO_WAY_PACKET:
                        return "Two Way Packet";
                }
                // Reached for any enum value not listed above, which gives an empty label.
                return "";
            }
        }

        /// <summary>
        /// The setter replaces the whole list, and generation reads whatever list is current at
        /// that moment, in its stored order.
        /// </summary>
        public List<FieldBuilder> FieldCollection
        {
            get { return m_FieldCollection; }
            set { m_FieldCollection = value; }
        }

        public TreeNode PNode
        {
            get { return m_PNode; }
            set { m_PNode = value; }
        }
        
        #endregion

        #region Constructors

        /// <summary>
        /// Starts with an empty field list (capacity 10 is only an initial allocation) and a zero
        /// maximum length; lengths become real only when GeneratePacketCode runs.
        /// </summary>
        public PacketBuilder(ListenerBuilder listner, String pName, PacketTypeEnum pType, TreeNode pPNode)
        {
            m_Listener = listner;
            m_Name = pName;
            m_FieldCollection = new List<FieldBuilder>(10);
            m_PaketType = pType;
            m_PNode = pPNode;
            m_MaxPacketLength = 0;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Generates a packet in a separate file from all others
        /// </summary>
        public void GeneratePacketCode()
        {
            // pType names the generated base class suffix and pPath the subfolder; for a type not
            // in the switch both stay empty, so the file goes straight into FolderName and the
            // class derives from a type named by the listener name alone.
            string pType = "";
            string pPath = "";

            // The pType tokens must match the base classes the static generators emit
            // ({Name}Request, {Name}Response, {Name}Event, {Name}TwoWayPacket), and the folders
            // match theirs, so each packet lands beside its base class.
            switch (m_PaketType)
            {
                case PacketTypeEnum.REQUEST:
                    pType = "Request";
                    pPath = m_Listener.Name + "Requests\\";
                    break;

                case PacketTypeEnum.RESPONSE:
                    pType = "Response";
                    pPath = m_Listener.Name + "Responses\\";
                    break;

                case PacketTypeEnum.EVENT:
                    pType = "Event";
                    pPath = m_Listener.Name + "Events\\";
                    break;

                case PacketTypeEnum.TWO_WAY_PACKET:
                    pType = "TwoWayPacket";
                    pPath = m_Listener.Name + "TwoWayPackets\\";
                    break;
            }

            // The fixed overhead is 9 bytes: header positions 0 to 7 in the generated base packet
            // plus a trailing end byte. Example: an int field of Length 4, a string of Length 20
            // and a byte of Length 1 give max 9+4+22+1 = 36 and min 9+4+2+1 = 16.
            m_MaxPacketLength = 9;// header
            m_MinPacketLength = 9;
            foreach (FieldBuilder fieldBuilder in m_FieldCollection)
            {
                // Strings and byte arrays are variable length with a 2-byte length prefix, so they
                // add Length+2 to the maximum but only the 2-byte prefix to the minimum; an empty
                // value still costs those 2 bytes.
                if (fieldBuilder.Type == "string" || fieldBuilder.Type == "byte[]")
                {
                    m_MaxPacketLength += fieldBuilder.Length + 2;
                    m_MinPacketLength += 2;
                }
                else
                {
                    m_MaxPacketLength += fieldBuilder.Length;
                    m_MinPacketLength += fieldBuilder.Length;
                }
            }


            // CreateDirectory also creates any missing parent folders and does nothing if the
            // folder exists, so the packet's subfolder is ready before the file is opened.
            Directory.CreateDirectory(m_Listener.FolderName + "\\" + pPath);
            // AppendText would add to an existing file, so the old file is deleted first, which
            // turns the append into a full rewrite.
            if (File.Exists(m_Listener.FolderName + "\\" + pPath + m_Listener.Name + m_Name + ".cs"))
            {
                File.Delete(m_Listener.FolderName + "\\" + pPath + m_Listener.Name + m_Name + ".cs");
            }

            // Example path: FolderName "Out", listener "Chat", packet "Login" of type REQUEST
            // gives Out\ChatRequests\ChatLogin.cs, next to ChatReqPacket.cs from
            // GenerateReqPaketCode.
            using (StreamWriter sw = File.AppendText(m_Listener.FolderName + "\\" + pPath + m_Listener.Name + m_Name + ".cs"))
            {
              

                // Decides whether the "consts not used" remark is written and whether a "no
                // fields" placeholder comment goes into the Data Members region.
                bool PaketHasNoFields = false;
                if (m_FieldCollection.Count == 0)
                {
                    PaketHasNoFields = true;
                }

                // Each generated file starts with a banner that stamps DateTime.Now in the current
                // culture's format, so regenerated files differ even when the definition has not
                // changed.
                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                // All generated files share the namespace {Name}Namespace, which lets the packet
                // class see its base classes without extra using lines.
                sw.WriteLine("namespace " + m_Listener.Name + "Namespace");
                sw.WriteLine("{");
                sw.WriteLine("    /// <summary>");
                sw.WriteLine("    /// " + m_PacketDescription);
                sw.WriteLine("    /// </summary>");
                // The class is named listener name + packet name and derives from listener name +
                // pType, e.g. ChatLogin : ChatRequest.
                sw.WriteLine("    public class " + m_Listener.Name + m_Name + " : " + m_Listener.Name + pType);
                sw.WriteLine("    {");
                // Both lengths are emitted as ushort literals, so a field set whose total exceeds
                // 65535 bytes produces a file that does not compile.
                sw.WriteLine("        public const ushort " + m_Name.ToUpper() + "_MAX_LENGTH = "+m_MaxPacketLength.ToString()+";");
                sw.WriteLine("        public const ushort " + m_Name.ToUpper() + "_MIN_LENGTH = "+m_MinPacketLength.ToString()+";");
                sw.WriteLine("");

                
                // consts and offsets 
                if (!PaketHasNoFields)
                {
                    sw.WriteLine("        // these consts are not used, but they could be useful for any ammendments you would like to put.");
                }
                // For each field, sums the sizes of all earlier fields to get its start position.
                // Strings and byte arrays before it count at full Length+2, so later positions
                // assume those fields are filled to their maximum.
                for (int fieldIndex = 0; fieldIndex < m_FieldCollection.Count; fieldIndex++)
                {
                    // User data starts at byte 8, right after the header ending with the 2-byte
                    // session ID at position 6. Example with int(4), string(20), byte(1): the
                    // positions are 8, 12 and 12+22 = 34.
                    int offSet = 8;
                    for (int j = 0; j < fieldIndex; j++)
                    {
                        if (m_FieldCollection[j].Type == "string" || m_FieldCollection[j].Type == "byte[]")
                        {
                            offSet += m_FieldCollection[j].Length + 2;
                        }
                        else
                        {
                            offSet += m_FieldCollection[j].Length;
                        }
                    }
                    // The generated constant for a variable-length field points at its 2-byte
                    // length prefix, not at the first data byte, and the appended comment says so.
                    if (m_FieldCollection[fieldIndex].Type == "string")
                    {
                        sw.WriteLine("        public const int " + m_FieldCollection[fieldIndex].FName.ToUpper() + "_POS = " + offSet.ToString() + ";// the first 2 bytes are the lenght of the string");
                    }
                    else if (m_FieldCollection[fieldIndex].Type == "byte[]")
                    {
                        sw.WriteLine("        public const int " + m_FieldCollection[fieldIndex].FName.ToUpper() + "_POS = " + offSet.ToString() + ";// the first 2 bytes are the lenght of the byte array.");
                    }
                    else
                    {
                        sw.WriteLine("        public const int " + m_FieldCollection[fieldIndex].FName.ToUpper() + "_POS = " + offSet.ToString() + ";");
                    }
                }

                sw.WriteLine("");
                // fields:
                sw.WriteLine("        #region Data Members");
                sw.WriteLine("");
                sw.WriteLine("");
                // A field-less packet gets a comment instead of members, so the region is not left
                // empty.
                if (PaketHasNoFields)
                {
                    sw.WriteLine("         //This packet has no fields.");
                }
                // Each FieldBuilder writes its own member declaration, in list order, so the
                // member order matches the position constants above.
                foreach (FieldBuilder fieldBuilder in m_FieldCollection)
                {
                    fieldBuilder.WriteMemberVariable(sw);
                }
                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                
                sw.WriteLine("        #region Properties");
                sw.WriteLine("");
                
                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Packet Length in bytes.");
                sw.WriteLine("        /// </summary>");
                // Overrides the virtual Length of the generated root packet class; its body here
                // only throws NotImplementedException.
                sw.WriteLine("        public override ushort Length");
                sw.WriteLine("        {");
                sw.WriteLine("            get");
                sw.WriteLine("            {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("            }");
                sw.WriteLine("        }");

                // Property bodies come from each FieldBuilder, in the same order as the members.
                foreach (FieldBuilder fieldBuilder in m_FieldCollection)
                {
                    fieldBuilder.WriteProperty(sw);
                }

                sw.WriteLine("");
                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                // Constructors
                sw.WriteLine("        #region Constructors");

                // Joins each field's constructor-parameter text in field order to build the
                // outgoing constructor's parameter list.
                String szParms = "";
                foreach (FieldBuilder fb in m_FieldCollection)
                {
                    szParms += fb.GetFieldParameterinConstructorSigniture();
                }
                // The comma between pSessionID and the field parameters, dropped when there are
                // none.
                String szListComma = ",";
                if (szParms != "")
                {
                    // Removes the last character of the joined text so the parameter list closes
                    // cleanly before the closing parenthesis.
                    szParms = szParms.Substring(0, szParms.Length - 1);
                }
                else
                {
                    // With no fields the signature becomes (UInt16 pSessionID) with no trailing
                    // comma.
                    szListComma = "";
                }

                #region Outgoing packet constructor 

                sw.WriteLine("                /// <summary>");
                sw.WriteLine("                /// Initialize the " + m_Name + " and its properties");
                sw.WriteLine("                /// </summary>");
                sw.WriteLine("                /// <param name=" + '"' + "pSessionID" + '"' + "> Session ID can be used to match Requests/Responses in the client side, but this is optional.</param>");
                // Each parameter is documented as "p" + field name; variable-length fields also
                // state their maximum size, which is the Length also used in the size constants.
                foreach (FieldBuilder fb in m_FieldCollection)
                {
                    if (fb.Type == "string" || fb.Type == "byte[]")
                    {
                        sw.WriteLine("                /// <param name=" + '"' + "p" + fb.FName + '"' + ">" + fb.Description + ", Max size: " + fb.Length.ToString() + "</param>");
                    }
                    else
                    {
                        sw.WriteLine("                /// <param name=" + '"' + "p" + fb.FName + '"' + ">" + fb.Description + "</param>");
                    }
                }
                // Outgoing constructor: session ID first, then one parameter per field.
                sw.WriteLine("                public " + m_Listener.Name + m_Name + "(UInt16 pSessionID" + szListComma + szParms + ")");
                // Only the Response and TwoWayPacket base generators declare a UInt16 constructor,
                // so only those types chain to it; Request and Event bases are reached through
                // their parameterless constructors.
                if (m_PaketType == PacketTypeEnum.RESPONSE || m_PaketType == PacketTypeEnum.TWO_WAY_PACKET)
                {
                    sw.WriteLine("                :base(pSessionID)");
                }
                sw.WriteLine("                {");
                sw.WriteLine("");
                sw.WriteLine("                    throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                    ");
                sw.WriteLine("");
                sw.WriteLine("                }");

                #endregion

                #region Incoming packet constructor

                sw.WriteLine("");
                sw.WriteLine("                /// <summary>");
                sw.WriteLine("                /// Initialize the " + m_Name + " and its properties from the provided buffer.");
                sw.WriteLine("                /// </summary>");
                // Incoming constructor: every generated intermediate base declares a (byte[]
                // Buffer) constructor, so this chaining works for all four packet types.
                sw.WriteLine("                public " + m_Listener.Name + m_Name + "(byte[] Buffer)");// incoming packet constructor
                sw.WriteLine("                 : base(Buffer)");
                sw.WriteLine("                {");
                sw.WriteLine("            ");
                sw.WriteLine("                    throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                    ");
                sw.WriteLine("                }");

                #endregion

                sw.WriteLine("");
                sw.WriteLine("        #endregion");
                sw.WriteLine("");


                // methods
                sw.WriteLine("        #region Methods");
                sw.WriteLine("");

                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Returns the raw data of the packet in an array of bytes");
                sw.WriteLine("        /// </summary>");
                // Required because the root packet class declares GetDataBytes abstract; omitting
                // it would leave the generated class uncompilable.
                sw.WriteLine("        public override byte[] GetDataBytes()");
                sw.WriteLine("        {");
                sw.WriteLine("              throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("              ");
                sw.WriteLine("\t     }");
                sw.WriteLine("");


                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Returns a string of the packet's properties and their values");
                sw.WriteLine("        /// </summary>");
                // Overrides the PrintPacket that each intermediate base already overrides from the
                // root.
                sw.WriteLine("        public override string PrintPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("              throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("              ");
                sw.WriteLine("        }");
                sw.WriteLine("");
                
                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                sw.WriteLine("    }");
                sw.WriteLine("}");

                sw.Flush();
                sw.Close();

            }// using sw
        }

        /// <summary>
        /// Writes all shared support files for one listener. These files do not depend on any
        /// PacketBuilder instance and can be written before or after the per-packet files. The
        /// callback receives each file name once, in the order of the calls below.
        /// </summary>
        public static void GenerateCode(ListenerBuilder listner, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            // The root class must exist, because every other generated class derives from
            // {Name}Packet directly or indirectly.
            GenerateBasePaketCode(listner, PacketCodeGenerated);
            GenerateReqPaketCode(listner, PacketCodeGenerated);
            GenerateResPaketCode(listner, PacketCodeGenerated);
            GenerateAnswerClassCode(listner, PacketCodeGenerated);
            GenerateEventPaketCode(listner, PacketCodeGenerated);
            GenerateTwoWayPacketCode(listner, PacketCodeGenerated);
            // Written last; its class derives from the TwoWayPacket base written just before and
            // shares its folder.
            GenerateDataLengthInitializerCode(listner, PacketCodeGenerated);
        }

        /// <summary>
        /// Generates the base Packet code
        /// </summary>
        public static void GenerateBasePaketCode(ListenerBuilder listener, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            // Only the root folder is needed here, because BasePacket.cs is written directly into
            // FolderName rather than into a type subfolder.
            if (!Directory.Exists(listener.FolderName))
            {
                Directory.CreateDirectory(listener.FolderName);
            }

            // Same delete-then-append pattern as the per-packet files, so each run rewrites
            // BasePacket.cs completely.
            if (File.Exists(listener.FolderName + "\\" + listener.Name + "BasePacket.cs"))
            {
                File.Delete(listener.FolderName + "\\" + listener.Name + "BasePacket.cs");
            }

            using (StreamWriter sw = File.AppendText(listener.FolderName + "\\" + listener.Name + "BasePacket.cs"))
            {

                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");

                // The layout comment lists the wire order; the position constants written below
                // give the matching byte offsets.
                sw.WriteLine("//==========================");
                sw.WriteLine("// Packet Structure ......");
                sw.WriteLine("//==========================");
                sw.WriteLine("// Start Byte");
                sw.WriteLine("// Packet Type");
                sw.WriteLine("// Packet ID");
                sw.WriteLine("// Status Flag");
                sw.WriteLine("// User Data Length ");
                sw.WriteLine("// Session ID ");
                sw.WriteLine("// .......................");
                sw.WriteLine("// User Data (as required)");
                sw.WriteLine("// .......................");
                sw.WriteLine("// End Byte");
                sw.WriteLine("//==========================");

                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                sw.WriteLine("namespace " + listener.Name + "Namespace");
                sw.WriteLine("{");
                sw.WriteLine("    /// <summary>");
                sw.WriteLine("    /// abstract class, Represents the base class for all " + listener.Name + " Packets, don't create an instance of this class directly");
                sw.WriteLine("    /// </summary>");
                sw.WriteLine("    public abstract class " + listener.Name + "Packet");
                sw.WriteLine("    {");
                sw.WriteLine("        #region Data Members");
                sw.WriteLine("");
                // Header values kept as protected fields so derived packets can set them, as the
                // generated error packet does with m_PacketType.
                sw.WriteLine("        protected byte m_PacketType;");
                sw.WriteLine("        protected byte m_PacketID;");
                sw.WriteLine("        protected byte m_StatusFlags;");
                sw.WriteLine("        protected UInt16 m_UserDataLength;");
                sw.WriteLine("        protected UInt16 m_SessionID;");
                sw.WriteLine("");

                // Offsets: start 0, type 1, ID 2, status 3, user data length 4 and 5, session ID 6
                // and 7. User data therefore begins at 8, which is the starting offset
                // GeneratePacketCode uses for its _POS constants.
                sw.WriteLine("        public const byte START_POS          = 0;");
                sw.WriteLine("        public const byte PACKET_TYPE_POS    = 1;");
                sw.WriteLine("        public const byte PACKET_ID_POS      = 2;");
                sw.WriteLine("        public const byte STATUS_FLAG_POS    = 3;");
                sw.WriteLine("        public const byte USERDATALENGTH_POS = 4;");
                sw.WriteLine("        public const byte SESSION_ID_POS     = 6;");
                sw.WriteLine("");

                sw.WriteLine("");
                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                // Properties
                sw.WriteLine("        #region Properties");
                sw.WriteLine("");
                sw.WriteLine("           /// <summary>");
                sw.WriteLine("           /// Length of the Packet in bytes.");
                sw.WriteLine("           /// </summary>");
                // Declared virtual so each concrete packet and the data-length helper can override
                // it with its own size.
                sw.WriteLine("           public virtual ushort Length");
                sw.WriteLine("           {");
                sw.WriteLine("               get");
                sw.WriteLine("               {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("               }");
                sw.WriteLine("           }");
                sw.WriteLine("");

                sw.WriteLine("           /// <summary>");
                // The numbering 0 to 3 follows the four PacketTypeEnum cases handled in
                // GeneratePacketCode.
                sw.WriteLine("           /// Packet type, 0 request, 1 response, 2 event, 3 two-way packet.");
                sw.WriteLine("           /// </summary>");
                sw.WriteLine("           public byte PacketType");
                sw.WriteLine("           {");
                sw.WriteLine("               get");
                sw.WriteLine("               {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("               }");
                sw.WriteLine("           }");
                sw.WriteLine("");


                sw.WriteLine("           /// <summary>");
                // The comment names a companion enums file built from the listener name.
                sw.WriteLine("           /// Packet ID, each packet has a unique ID provided in the file: " + listener.Name + "Enums.cs");
                sw.WriteLine("           /// </summary>");
                sw.WriteLine("           public byte PacketID");
                sw.WriteLine("           {");
                sw.WriteLine("               get");
                sw.WriteLine("               {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("               }");
                sw.WriteLine("           }");
                sw.WriteLine("");


                sw.WriteLine("           /// <summary>");
                // The doc text gives the flag meanings: 1 closes the connection, 2 ends sending
                // but keeps the connection, 0 otherwise.
                sw.WriteLine("           /// Status Flag of the Packet, 1 if its the last packet to be sent close connection, 2 last packet to be sent now, but keep connection alive, 0 otherwise");
                sw.WriteLine("           /// </summary>");
                sw.WriteLine("           public byte StatusFlags");
                sw.WriteLine("           {");
                sw.WriteLine("               get");
                sw.WriteLine("               {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("               }");
                sw.WriteLine("               set");
                sw.WriteLine("               {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("               }");
                sw.WriteLine("           }");
                sw.WriteLine("");

                sw.WriteLine("           /// <summary>");
                sw.WriteLine("           /// The Length of the data in the packet.");
                sw.WriteLine("           /// </summary>");
                sw.WriteLine("           public UInt16 UserDataLength");
                sw.WriteLine("           {");
                sw.WriteLine("               get");
                sw.WriteLine("               {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("               }");
                sw.WriteLine("           }");
                sw.WriteLine("");

                sw.WriteLine("           /// <summary>");
                sw.WriteLine("           /// Used to match request/response ");
                sw.WriteLine("           /// </summary>");
                sw.WriteLine("           public UInt16 SessionID");
                sw.WriteLine("           {");
                sw.WriteLine("               get");
                sw.WriteLine("               {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("               }");
                sw.WriteLine("               set");
                sw.WriteLine("               {");
                sw.WriteLine("                 throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                 ");
                sw.WriteLine("               }");
                sw.WriteLine("           }");

                sw.WriteLine("");
                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                sw.WriteLine("        #region Constructors");
                sw.WriteLine("");
                sw.WriteLine("                /// <summary>");
                sw.WriteLine("                /// Initialize the packet");
                sw.WriteLine("                /// </summary>");
                // Parameterless constructor reached by the Request and Event bases and by the
                // base() calls in the Response and TwoWayPacket bases.
                sw.WriteLine("                public " + listener.Name + "Packet()");
                sw.WriteLine("                {");
                sw.WriteLine("                     throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                     ");
                sw.WriteLine("                }");
                sw.WriteLine("                /// <summary>");
                sw.WriteLine("                /// Initialize the packet from the buffer, it sets the essential properties of the packet like Packet ID, type ... ");
                sw.WriteLine("                /// </summary>");
                // Buffer constructor at the end of the chain started by every generated (byte[]
                // Buffer) constructor.
                sw.WriteLine("                public " + listener.Name + "Packet(byte[] Buffer)");// incoming packet constructor
                sw.WriteLine("                {");
                sw.WriteLine("                     throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                     ");
                sw.WriteLine("                }");
                sw.WriteLine("");

                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                // methods
                sw.WriteLine("        #region Methods");
                sw.WriteLine("");
                sw.WriteLine("");

                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Returns the raw data of the packet in an array of bytes");
                sw.WriteLine("        /// </summary>");
                // Abstract, so every concrete class derived from the root, including the
                // data-length helper, must override it.
                sw.WriteLine("        public abstract byte[] GetDataBytes();");
                sw.WriteLine("");

                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Initialize the packet's header in the raw data.");
                sw.WriteLine("        /// </summary>");
                // The method name embeds the listener name, e.g. WriteChatHeader, so it can be
                // told apart from other listeners' helpers.
                sw.WriteLine("        protected int Write" + listener.Name + "Header(byte[] Data)");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("        ");

                sw.WriteLine("");
                sw.WriteLine("        // More Methods will be added here, this is a trail version ....");
                sw.WriteLine("        // visit www.codegen-vendor.example/buy to get full C# implementation for your protocol.");
                sw.WriteLine("");

                sw.WriteLine("");

                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Returns a string of the packet's properties and their values");
                sw.WriteLine("        /// </summary>");
                // Virtual here; each intermediate base overrides it, and the error packet calls
                // down to its Response base.
                sw.WriteLine("        public virtual string PrintPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("        ");

                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Flips the array to send it using the big endian convention");
                sw.WriteLine("        /// </summary>");
                // Declared static and protected, so derived packets can call it without an
                // instance while encoding.
                sw.WriteLine("        protected static byte[] FlipArray(byte[] Data)");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");


                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Analyze the provided buffer and returns suitable packet instance");
                sw.WriteLine("        /// </summary>");
                // Static factory that returns the root type, so callers can receive any concrete
                // packet from a buffer.
                sw.WriteLine("        public static " + listener.Name + "Packet GetPacket(byte[] Buffer)");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Analyze the provided buffer and returns a collection of packets represented by the buffer");
                sw.WriteLine("        /// </summary>");
                // Returns a {Name}PacketCollection, the same type AnswerClass takes and returns.
                sw.WriteLine("        public static " + listener.Name + "PacketCollection GetPackets(byte[] Buffer)");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("        #endregion");
                sw.WriteLine("            ");
                sw.WriteLine("    }");
                sw.WriteLine("}");
                sw.WriteLine("");

                sw.Flush();
                sw.Close();

            }// using sw


            // The callback receives only the file name, not the full path, and runs after the
            // using block has closed the file.
            PacketCodeGenerated(listener.Name + "BasePacket.cs");
        }

        /// <summary>
        /// Generates the Req Paket Type code
        /// </summary>
        public static void GenerateReqPaketCode(ListenerBuilder listener, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            // Creates {Name}Requests, the folder GeneratePacketCode also uses for REQUEST packets.
            Directory.CreateDirectory(listener.FolderName + "\\" + listener.Name + "Requests");
            if (File.Exists(listener.FolderName + "\\" + listener.Name + "Requests\\" + listener.Name + "ReqPacket.cs"))
            {
                File.Delete(listener.FolderName + "\\" + listener.Name + "Requests\\" + listener.Name + "ReqPacket.cs");
            }

            using (StreamWriter sw = File.AppendText(listener.FolderName + "\\" + listener.Name + "Requests\\" + listener.Name + "ReqPacket.cs"))
            {


                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                sw.WriteLine("namespace " + listener.Name + "Namespace");
                sw.WriteLine("{");

                sw.WriteLine("    /// <summary>");
                sw.WriteLine("    /// This is the base class for all requests, don't create an instance of this class directly");
                sw.WriteLine("    /// </summary>");
                // Abstract, so only concrete request packets derived from it are instantiated.
                sw.WriteLine("    public abstract class " + listener.Name + "Request : " + listener.Name + "Packet");
                sw.WriteLine("    {");
                // Target of the incoming constructors of request packets.
                sw.WriteLine("        public " + listener.Name + "Request(byte[] Buffer)");
                sw.WriteLine("            : base(Buffer)");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");
                // Reached implicitly by the outgoing constructors of request packets, because for
                // REQUEST GeneratePacketCode writes no base call.
                sw.WriteLine("        public " + listener.Name + "Request()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");
                sw.WriteLine("        public override string PrintPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("    }");
                sw.WriteLine("}");
            }// using sw

            // Reports the file name only, as every generator here does.
            PacketCodeGenerated(listener.Name + "ReqPacket.cs");
        }

        /// <summary>
        /// Writes the abstract Event base into {Name}Events, following the same delete, write and
        /// callback steps as the Request base.
        /// </summary>
        public static void GenerateEventPaketCode(ListenerBuilder listener, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            Directory.CreateDirectory(listener.FolderName + "\\" + listener.Name + "Events");

            if (File.Exists(listener.FolderName + "\\" + listener.Name + "Events\\" + listener.Name + "EventPacket.cs"))
            {
                File.Delete(listener.FolderName + "\\" + listener.Name + "Events\\" + listener.Name + "EventPacket.cs");
            }

            using (StreamWriter sw = File.AppendText(listener.FolderName + "\\" + listener.Name + "Events\\" + listener.Name + "EventPacket.cs"))
            {


                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                sw.WriteLine("namespace " + listener.Name + "Namespace");
                sw.WriteLine("{");

                sw.WriteLine("    /// <summary>");
                sw.WriteLine("    /// This is the base class for all Events, don't create an instance of this class directly");
                sw.WriteLine("    /// </summary>");
                sw.WriteLine("    public abstract class " + listener.Name + "Event : " + listener.Name + "Packet");
                sw.WriteLine("    {");
                sw.WriteLine("        public " + listener.Name + "Event(byte[] Buffer)");
                sw.WriteLine("            : base(Buffer)");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                // Event packets also chain implicitly to this parameterless constructor from their
                // outgoing constructors.
                sw.WriteLine("        public " + listener.Name + "Event()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");
                sw.WriteLine("        public override string PrintPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("    }");
                sw.WriteLine("}");
            }// using sw

            PacketCodeGenerated(listener.Name + "EventPacket.cs");
        }

        /// <summary>
        /// Writes the abstract TwoWayPacket base into {Name}TwoWayPackets with three constructors:
        /// buffer, parameterless and session ID.
        /// </summary>
        public static void GenerateTwoWayPacketCode(ListenerBuilder listener, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            Directory.CreateDirectory(listener.FolderName + "\\" + listener.Name + "TwoWayPackets");

            if (File.Exists(listener.FolderName + "\\" + listener.Name + "TwoWayPackets\\" + listener.Name + "TwoWayPacket.cs"))
            {
                File.Delete(listener.FolderName + "\\" + listener.Name + "TwoWayPackets\\" + listener.Name + "TwoWayPacket.cs");
            }

            using (StreamWriter sw = File.AppendText(listener.FolderName + "\\" + listener.Name + "TwoWayPackets\\" + listener.Name + "TwoWayPacket.cs"))
            {


                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                sw.WriteLine("namespace " + listener.Name + "Namespace");
                sw.WriteLine("{");

                sw.WriteLine("    /// <summary>");
                sw.WriteLine("    /// This is the base class for all TwoWayPackets, don't create an instance of this class directly");
                sw.WriteLine("    /// </summary>");
                sw.WriteLine("    public abstract class " + listener.Name + "TwoWayPacket : " + listener.Name + "Packet");
                sw.WriteLine("    {");
                sw.WriteLine("        public " + listener.Name + "TwoWayPacket(byte[] Buffer)");
                sw.WriteLine("            : base(Buffer)");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("        public " + listener.Name + "TwoWayPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");
                // This UInt16 overload is what two-way packets and the data-length helper reach
                // with :base(pSessionID); it chains to the root's parameterless constructor.
                sw.WriteLine("        public " + listener.Name + "TwoWayPacket(UInt16 a_SessionID)");
                sw.WriteLine("            : base()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");

                sw.WriteLine("        public override string PrintPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("    }");
                sw.WriteLine("}");
            }// using sw

            PacketCodeGenerated(listener.Name + "TwoWayPacket.cs");
        }

        /// <summary>
        /// Writes the abstract Response base into {Name}Responses; it alone holds a link to a
        /// request.
        /// </summary>
        public static void GenerateResPaketCode(ListenerBuilder listener, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            Directory.CreateDirectory(listener.FolderName + "\\" + listener.Name + "Responses");
            if (File.Exists(listener.FolderName + "\\" + listener.Name + "Responses\\" + listener.Name + "ResPacket.cs"))
            {
                File.Delete(listener.FolderName + "\\" + listener.Name + "Responses\\" + listener.Name + "ResPacket.cs");
            }

            using (StreamWriter sw = File.AppendText(listener.FolderName + "\\" + listener.Name + "Responses\\" + listener.Name + "ResPacket.cs"))
            {
                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                sw.WriteLine("namespace " + listener.Name + "Namespace");
                sw.WriteLine("{");

                sw.WriteLine("    /// <summary>");
                sw.WriteLine("    /// This is the base class for all Responses, don't create an instance of this class directly");
                sw.WriteLine("    /// </summary>");
                sw.WriteLine("    public abstract class " + listener.Name + "Response : " + listener.Name + "Packet");
                sw.WriteLine("    {");
                // Public field typed as the generated Request base, so the Request file must be
                // compiled alongside this one.
                sw.WriteLine("        public " + listener.Name + "Request m_Req;");
                sw.WriteLine("");
                sw.WriteLine("        public " + listener.Name + "Response(byte[] Buffer)");
                sw.WriteLine("            : base(Buffer)");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                // Lets a response be built from the request it answers.
                sw.WriteLine("        public " + listener.Name + "Response(" + listener.Name + "Request Req)");
                sw.WriteLine("            :base()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                // The session-ID overload that response packets reach through :base(pSessionID),
                // as GeneratePacketCode writes for RESPONSE.
                sw.WriteLine("        public " + listener.Name + "Response( UInt16 a_SessionID)");
                sw.WriteLine("            : base()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");
                sw.WriteLine("");

                sw.WriteLine("        public override string PrintPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");
               
                sw.WriteLine("        ");
                sw.WriteLine("");
                sw.WriteLine("");

                sw.WriteLine("    }");
                sw.WriteLine("}");
                sw.WriteLine("");

            }// using sw
            PacketCodeGenerated(listener.Name + "ResPacket.cs");
        }

        /// <summary>
        /// Writes an abstract error packet into the Responses folder; unlike the other bases, its
        /// constructor and PrintPacket have real bodies instead of throwing.
        /// </summary>
        public static void GenerateErrorPaketCode(ListenerBuilder listener, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            // Creates the Responses folder when needed, so this method does not depend on
            // GenerateResPaketCode having run first.
            if (!Directory.Exists(listener.FolderName + "\\" + listener.Name + "Responses"))
            {
                Directory.CreateDirectory(listener.FolderName + "\\" + listener.Name + "Responses");
            }
            if (File.Exists(listener.FolderName + "\\" + listener.Name + "Responses\\" + listener.Name + "ErrorPacket.cs"))
            {
                File.Delete(listener.FolderName + "\\" + listener.Name + "Responses\\" + listener.Name + "ErrorPacket.cs");
            }

            using (StreamWriter sw = File.AppendText(listener.FolderName + "\\" + listener.Name + "Responses\\" + listener.Name + "ErrorPacket.cs"))
            {
                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                sw.WriteLine("namespace " + listener.Name + "Namespace");
                sw.WriteLine("{");
                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Error Packet ...");
                sw.WriteLine("        /// </summary>");
                // Derives from the Response base, not from the root, so it inherits the response
                // constructors' chaining.
                sw.WriteLine("    public abstract class " + listener.Name + "ErrorPacket : " + listener.Name + "Response");
                sw.WriteLine("    {");
                sw.WriteLine("        public " + listener.Name + "ErrorPacket(byte[] Buffer)");
                sw.WriteLine("            : base(Buffer)");
                sw.WriteLine("        {");
                sw.WriteLine("");
                // Sets the type byte to a value of {Name}PacketType whose member name is the
                // uppercased listener name + "_RESPONSE", so that enum must exist where the file
                // is compiled.
                sw.WriteLine("            m_PacketType = " + listener.Name + "PacketType." + listener.Name.ToUpper() + "_RESPONSE;");
                sw.WriteLine("        }");
                sw.WriteLine("");
                
                
                sw.WriteLine("");

                sw.WriteLine("        public override string PrintPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("            string strPck;");
                // Delegates to the Response base's PrintPacket and returns its result unchanged.
                sw.WriteLine("            strPck = base.PrintPacket();");
                sw.WriteLine("            return strPck;");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("    }");
                sw.WriteLine("}");


            }// using sw
            PacketCodeGenerated(listener.Name + "ErrorPacket.cs");
        }

        /// <summary>
        /// Writes a fixed two-way packet with one UInt32 field into the TwoWayPackets folder; its
        /// contents do not depend on any user-defined fields.
        /// </summary>
        public static void GenerateDataLengthInitializerCode(ListenerBuilder listener, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            // Creates the folder itself, so this method can run without GenerateTwoWayPacketCode
            // having run, though the output still needs that base class to compile.
            Directory.CreateDirectory(listener.FolderName + "\\" + listener.Name + "TwoWayPackets");
            if (File.Exists(listener.FolderName + "\\" + listener.Name + "TwoWayPackets\\" + listener.Name + "DataLengthInitializer.cs"))
            {
                File.Delete(listener.FolderName + "\\" + listener.Name + "TwoWayPackets\\" + listener.Name + "DataLengthInitializer.cs");
            }

            using (StreamWriter sw = File.AppendText(listener.FolderName + "\\" + listener.Name + "TwoWayPackets\\" + listener.Name + "DataLengthInitializer.cs"))
            {
                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                sw.WriteLine("namespace " + listener.Name + "Namespace");
                sw.WriteLine("{");
                sw.WriteLine("    /// <summary>");
                sw.WriteLine("    /// Used to initialize Client/Server buffers, don't use it for any purpose");
                sw.WriteLine("    /// </summary>");
                // Declared without public, so the class is internal to the generated assembly.
                sw.WriteLine("    class " + listener.Name + "DataLengthInitializer : " + listener.Name + "TwoWayPacket");
                sw.WriteLine("    {");
                // Same rule as GeneratePacketCode: 9 bytes of fixed overhead plus a 4-byte UInt32
                // gives 13.
                sw.WriteLine("        public const int DATALENGTHINITIALIZER_LENGTH = 13;");
                sw.WriteLine("");
                sw.WriteLine("        // these consts are not used, but they could be useful for any ammendments you would like to put.");
                // Position 8 is the first user-data byte, matching the starting offset
                // GeneratePacketCode uses for its first field.
                sw.WriteLine("        public const int M_DATALENGTH_POS = 8;");
                sw.WriteLine("");

                sw.WriteLine("        #region Data Members");
                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("        private UInt32 m_DataLength;");
                sw.WriteLine("");
                sw.WriteLine("");
                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                sw.WriteLine("        #region Properties");
                sw.WriteLine("");

                sw.WriteLine("        public override ushort Length");
                sw.WriteLine("        {");
                sw.WriteLine("           get");
                sw.WriteLine("              {");
                sw.WriteLine("                   throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                   ");
                sw.WriteLine("              }");
                sw.WriteLine("        }");
                sw.WriteLine("");
                
                // Unlike the other generated members, this property has a working getter and
                // setter around m_DataLength.
                sw.WriteLine("        public UInt32 DataLength");
                sw.WriteLine("        {");
                sw.WriteLine("            get { return m_DataLength; }");
                sw.WriteLine("            set { m_DataLength = value; }");
                sw.WriteLine("        }");
                sw.WriteLine("");
                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                sw.WriteLine("        #region Constructors");
                sw.WriteLine("");
                
                sw.WriteLine("                public " + listener.Name + "DataLengthInitializer(byte[] Buffer)");
                sw.WriteLine("                 : base(Buffer)");
                sw.WriteLine("                {");
                sw.WriteLine("                       throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                       ");
                sw.WriteLine("                }");
                sw.WriteLine("");

                // Its parameters follow GeneratePacketCode's "p" + field-name pattern, and it
                // chains to the TwoWayPacket base's UInt16 constructor just as generated two-way
                // packets do.
                sw.WriteLine("                public " + listener.Name + "DataLengthInitializer(UInt16 pSessionID,UInt32 pm_DataLength)");
                sw.WriteLine("                :base(pSessionID)");
                sw.WriteLine("                {");
                sw.WriteLine("");
                sw.WriteLine("                       throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("                       ");
                sw.WriteLine("");
                sw.WriteLine("                }");
                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                sw.WriteLine("        #region Methods");
                sw.WriteLine("");

                sw.WriteLine("        public override byte[] GetDataBytes()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("\t     }");
                sw.WriteLine("");

                sw.WriteLine("        public override string PrintPacket()");
                sw.WriteLine("        {");
                sw.WriteLine("               throw  new NotImplementedException(" + '"' + "This is a Trail version, buy .Net Protocol Builder now to get full C# implementation for your protocol, visit www.codegen-vendor.example/buy now!" + '"' + ");");
                sw.WriteLine("               ");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("        #endregion");
                sw.WriteLine("");

                sw.WriteLine("    }");
                sw.WriteLine("}");
                sw.WriteLine("");

            }// using sw

            PacketCodeGenerated(listener.Name + "DataLengthInitializer.cs");
        }

        /// <summary>
        /// Writes AnswerClass.cs at the FolderName root without the listener prefix, so listeners
        /// sharing one folder replace each other's copy.
        /// </summary>
        public static void GenerateAnswerClassCode(ListenerBuilder listener, PacketCodeGeneratedCallBack PacketCodeGenerated)
        {
            if (!Directory.Exists(listener.FolderName))
            {
                Directory.CreateDirectory(listener.FolderName);
            }

            if (File.Exists(listener.FolderName + "\\AnswerClass.cs"))
            {
                File.Delete(listener.FolderName + "\\AnswerClass.cs");
            }

            using (StreamWriter sw = File.AppendText(listener.FolderName + "\\AnswerClass.cs"))
            {
                sw.WriteLine("//Generated by .Net Protocol Builder Trail Version v1.4.22262 www.codegen-vendor.example");
                sw.WriteLine("//Date: " + DateTime.Now.ToString());
                sw.WriteLine("");
                sw.WriteLine("using System;");
                sw.WriteLine("using System.Collections.Generic;");
                sw.WriteLine("using System.Text;");
                sw.WriteLine("");
                sw.WriteLine("namespace " + listener.Name + "Namespace");
                sw.WriteLine("{");

                sw.WriteLine("    /// <summary>");
                sw.WriteLine("    /// Use this class to build responses in the server for the requests received from the client, the Protocol behavior has to be described here");
                sw.WriteLine("    /// </summary>");

                sw.WriteLine("    public class AnswerClass");
                sw.WriteLine("    {");
                // The collection handed in by the constructor; Answer is meant to read requests
                // from it.
                sw.WriteLine("        " + listener.Name + "PacketCollection Reqs;");
                sw.WriteLine("");

                sw.WriteLine("        /// <summary>");
                sw.WriteLine("        /// Initialize the Answer Class and sets the requests received from client to be answered.");
                sw.WriteLine("        /// </summary>");
                sw.WriteLine("        public AnswerClass(" + listener.Name + "PacketCollection pReqs)");
                sw.WriteLine("        {");
                // Stores the caller's collection reference as given, without copying it.
                sw.WriteLine("            Reqs = pReqs;");
                sw.WriteLine("        }");
                sw.WriteLine("");

                sw.WriteLine("        public " + listener.Name + "PacketCollection Answer()");
                sw.WriteLine("        {");
                sw.WriteLine("            // Here you can iterate through Reqs (the requests and Two-way packets) received from the Client, ");
                sw.WriteLine("            // and return a new Packet collection as a response for them.");
                sw.WriteLine("            // if you have got an Event, then update the server state as appropriate, and return null.");
                sw.WriteLine("");
                // Throws until the user fills in the server behaviour; the message spans two
                // generated lines joined by +.
                sw.WriteLine("            throw new NotImplementedException(" + '"' + "You have to Impelent the Answer Class, which describes how the server will answer the client" + '"' + "+");
                sw.WriteLine("                                              " + '"' + ", iterate through Reqs and build collection of Responses which has to be returned by this method." + '"' + ");");
                sw.WriteLine("        }");
                sw.WriteLine("    }");

                sw.WriteLine("}");
                sw.WriteLine("");

            }
            // Reports the fixed name AnswerClass.cs, the only generated file whose name has no
            // listener prefix.
            PacketCodeGenerated("AnswerClass.cs");
        }

        #endregion

    }
}
