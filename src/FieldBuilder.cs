/*
 * Models one field of a packet definition, edited through a property grid and a tree view, and
 * writes that field's share of a generated C# packet class. The FName, Type and Length setters set
 * the owning listener's ListenerChanged flag. The name setter also rederives the property name and
 * renames the tree node, and the type setter picks a default length. Each Write method emits one
 * piece of the generated class (member, property, serialize call, deserialize call, constructor
 * assignment, print line) into a StreamWriter supplied by the caller. Length feeds the string and
 * byte[] variants as a cap and as a buffer size.
 */
namespace Protocol_Builder
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The tree node is marked NonSerialized, so after deserialization FNode is null until it is
    /// reassigned; the FName setter checks for that null.
    /// </summary>
    [Serializable]
    internal class FieldBuilder
    {
        /// <summary>
        /// The FName, Type and Length setters dereference this without a null check, so it must be
        /// set before any of them runs.
        /// </summary>
        private ListenerBuilder m_Listener;
        private string m_Type;
        private string m_Name;
        private string m_PropertyName;
        private UInt32 m_Pos;
        private string m_Description;
        /// <summary>
        /// Byte size for fixed-width types; for string and byte[] it is the maximum length passed
        /// to the generated accessors and used for truncation.
        /// </summary>
        private int m_Length;

        [NonSerialized]
        private TreeNode m_FNode;

        /// <summary>
        /// Hidden from the property grid because the FName setter and the constructor derive it;
        /// assigning it directly does not set ListenerChanged.
        /// </summary>
        [Browsable(false)]
        public string PropertyName
        {
            get { return m_PropertyName; }
            set { m_PropertyName = value; }
        }
        [Browsable(false)]
        public UInt32 Pos
        {
            get { return m_Pos; }
            set { m_Pos = value; }
        }
        [Browsable(false)]
        public ListenerBuilder Listener
        {
            get { return m_Listener; }
            set { m_Listener = value; }
        }
        [Browsable(false)]
        public TreeNode FNode
        {
            get { return m_FNode; }
            set { m_FNode = value; }
        }
        [Browsable(false)]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        /// <summary>
        /// Shown in the grid as "Name"; the setter keeps the tree label and the derived property
        /// name in step with the member name.
        /// </summary>
        [DisplayName("Name"), Browsable(true)]
        public string FName
        {
            get { return m_Name; }
            set {
                m_Name = value;
                // Flags the listener first, so even an assignment that later throws (an empty
                // name) has already marked it changed.
                m_Listener.ListenerChanged = true;
                if (m_FNode != null)
                    m_FNode.Text = m_Name;

                //Name is Like "m_CharacterName", this the the member variable name.
                //we update Property name, in thsi example its "CharacterName"
                string prop = m_Name;
                // The name needs at least one character after the prefix, because prop[0] is read;
                // for example "m_characterName" gives "CharacterName" and "_level" gives "Level".
                if (m_Name.StartsWith("m_"))
                {
                    prop = m_Name.Substring(2, m_Name.Length - 2);
                    prop = prop[0].ToString().ToUpper() + prop.Substring(1, prop.Length - 1);
                }
                else if (m_Name.StartsWith("_"))
                {
                    prop = m_Name.Substring(1, m_Name.Length - 1);
                    prop = prop[0].ToString().ToUpper() + prop.Substring(1, prop.Length - 1);
                }
                else
                {
                    // A name without a prefix is only capitalized, so "level" becomes "Level"; a
                    // name that is already capitalized, or starts with a digit or symbol, would
                    // equal the member name, so "1" is appended ("Level" becomes "Level1") to keep
                    // the generated property and field distinct.
                    prop = m_Name[0].ToString().ToUpper() + m_Name.Substring(1, m_Name.Length - 1);
                    //if prop is same as our memeber variable name, we change it.
                    if (prop == m_Name)
                        prop = prop + "1";
                }
                m_PropertyName=prop;
            }
        }
        
        [Browsable(true)]
        public string Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                m_Listener.ListenerChanged = true;
                //if we select a type automatically set its length value
                switch (m_Type)
                {
                    case "byte":
                        Length = 1;
                        break;
                    case "Int64":
                        Length = 8;
                        break;
                    case "Int16":
                        Length = 2;
                        break;
                    case "Int32":
                        Length = 4;
                        break;
                    case "UInt64":
                        Length = 8;
                        break;
                    case "UInt16":
                        Length = 2;
                        break;
                    case "UInt32":
                        Length = 4;
                        break;
                    case "double":
                        Length = 8;
                        break;
                    case "DateTime":
                        Length = 8;
                        break;
                    // The variable-size types get a default cap of 30 that the user can override
                    // in the grid.
                    case "string":
                        Length = 30;
                        break;
                    case "byte[]":
                        Length = 30;
                        break;

                }

            }
        }
        [Browsable(true)]
        public int Length
        {
            get { return m_Length; }
            set { m_Length = value; m_Listener.ListenerChanged = true; }
        }

        //constructor
        public FieldBuilder(ListenerBuilder listner,string pType, string pName, int pLength, TreeNode pFNode)
        {
            // The fields are assigned directly and the setters are bypassed, so construction
            // neither flags the listener nor applies the default length for the type; pFNode may
            // be null.
            m_FNode = pFNode;
            m_Listener = listner;
            m_Type = pType;
            m_Name = pName;
            m_Length = pLength;
            //Name is Like "m_CharacterName", this the the member variable name.
            //we update Property name, in this example its "CharacterName"
            string prop = m_Name;
            // Same derivation as in the FName setter; the two copies must be changed together or
            // the names produced on load and on edit will differ.
            if (m_Name.StartsWith("m_"))
            {
                prop = m_Name.Substring(2, m_Name.Length - 2);
                prop = prop[0].ToString().ToUpper() + prop.Substring(1, prop.Length - 1);
            }
            else if (m_Name.StartsWith("_"))
            {
                prop = m_Name.Substring(1, m_Name.Length - 1);
                prop = prop[0].ToString().ToUpper() + prop.Substring(1, prop.Length - 1);
            }
            else
            {
                prop = m_Name[0].ToString().ToUpper() + m_Name.Substring(1, m_Name.Length - 1);
                //if prop is same as our memeber variable name, we change it.
                if (prop == m_Name)
                    prop = prop + "1";
            }
            m_PropertyName = prop;
        }

        /// <summary>
        /// For type "Int32" and name "m_Level" this writes "        private Int32 m_Level;".
        /// </summary>
        public void WriteMemberVariable(StreamWriter stream)
        {
            stream.WriteLine("        private " + m_Type + " " + m_Name + ";");
        }
        public void WriteProperty(StreamWriter stream)
        {
            // A null Description produces an empty doc line.
            stream.WriteLine("        /// <summary>");
            stream.WriteLine("        /// " + m_Description);
            stream.WriteLine("        /// </summary>");

            // The property exposes the member under the derived name, for example "public Int32
            // Level".
            stream.WriteLine("        public " + m_Type + " " + m_PropertyName);
            stream.WriteLine("        {");
            stream.WriteLine("            get { return " + m_Name + "; }");
            stream.WriteLine("            set { " + m_Name + " = value; }");
            stream.WriteLine("        }");
        }
        /// <summary>
        /// Capitalizes only the first character to form the accessor name: "string" gives
        /// "SetString", "byte" gives "SetByte", "UInt16" stays "SetUInt16"; the type must be
        /// non-empty or Substring throws. byte[] is handled separately because "Byte[]" is not a
        /// valid method name.
        /// </summary>
        public void WriteGetBytesDataLine(StreamWriter stream)
        {
            //this is case sensitive, "string"=>"String" , because in our Accessor class we use such string to call methodes
            string strType = m_Type.Substring(0, 1);
            strType = strType.ToUpper();
            strType = strType + m_Type.Substring(1, m_Type.Length - 1);
            //
            if (m_Type == "string")
                stream.WriteLine("            Pos = Set" + strType + "(Data," + m_Name + ", Pos, " + m_Length.ToString() + ");");
            else if (m_Type == "byte[]")
                stream.WriteLine("            Pos = SetByteArray(Data," + m_Name + ", Pos, " + m_Length.ToString() + ");");
            else
                stream.WriteLine("            Pos = Set" + strType + "(Data," + m_Name + ", Pos);");
        }

        /// <summary>
        /// Mirror of WriteGetBytesDataLine, producing Get calls that read from Buffer and fill the
        /// member by ref; string and byte[] again pass Length as the size.
        /// </summary>
        public void WriteSetFieldFromData(StreamWriter stream)
        {
            //this is case sensitive, "string"=>"String" , because in our Accessor class we use such string to call methodes
            string strType = m_Type.Substring(0, 1);
            strType = strType.ToUpper();
            strType = strType + m_Type.Substring(1, m_Type.Length - 1);
            //
            if (m_Type == "string")
                stream.WriteLine("                       Pos = Get" + strType + "(Buffer, ref " + m_Name + ", Pos, " + m_Length.ToString() + ");");
            else if (m_Type == "byte[]")
                stream.WriteLine("                       Pos = GetByteArray(Buffer, ref " + m_Name + ", Pos, " + m_Length.ToString() + ");");
            else
                stream.WriteLine("                       Pos = Get" + strType + "(Buffer, ref " + m_Name + ", Pos);");
        }

        /// <summary>
        /// used to fill Char def(byte m_Level,string str1) , its used inside paranthesis for each packet, its part of the constructor signiture.
        /// </summary>
        public string GetFieldParameterinConstructorSigniture()
        {
            // For "byte m_Level" this returns "byte pm_Level,"; because every piece ends with a
            // comma, joining several leaves a trailing comma after the last.
            return m_Type + " p" + m_Name + ",";
        }

        public void WriteinitializingLine(StreamWriter stream)
        {
            // In the generated code a string longer than Length is cut to its first Length
            // characters with Remove, for example 40 characters down to 30; null becomes "" so the
            // later ToString and Set calls get a value.
            if (m_Type == "string")
            {

                stream.WriteLine("                    if (p" + m_Name + " != null)");
                stream.WriteLine("                    {");
                stream.WriteLine("                      if (p" + m_Name + ".Length > " + Length + ")");
                stream.WriteLine("                          " + m_Name + " =  p" + m_Name + ".Remove(" + Length + ");");
                stream.WriteLine("                      else");
                stream.WriteLine("                          " + m_Name + " =  p" + m_Name + ";");
                stream.WriteLine("                    }");
                stream.WriteLine("                    else");
                stream.WriteLine("                    {");
                stream.WriteLine("                        " + m_Name + " = " + '"' + '"' + ";");
                stream.WriteLine("                    }");
            }
            else if (m_Type == "byte[]")
            {
                // A longer array is copied into a new array of exactly Length bytes; a shorter or
                // equal one is assigned as the same array object, and null becomes an empty array.
                stream.WriteLine("                    if (p" + m_Name + " != null)");
                stream.WriteLine("                    {");
                stream.WriteLine("                      if (p" + m_Name + ".Length > " + Length + ")");
                stream.WriteLine("                      {");
                stream.WriteLine("                          " + m_Name + " = new byte[" + Length + "];");
                stream.WriteLine("                          Array.Copy(p" + m_Name + ", 0, " + m_Name + ", 0, " + Length + ");");
                stream.WriteLine("                      }");
                stream.WriteLine("                      else");
                stream.WriteLine("                      {");
                stream.WriteLine("                            " + m_Name + " = p" + m_Name + ";");
                stream.WriteLine("                      }");
                stream.WriteLine("                    }");
                stream.WriteLine("                    else");
                stream.WriteLine("                    {");
                stream.WriteLine("                        " + m_Name + " = new byte[0];");
                stream.WriteLine("                    }");

            }
            else
                stream.WriteLine("                    " + m_Name + " =  p" + m_Name + ";");
        }
        /// <summary>
        /// when using the .PrintPacket() function we use this function to write a print line for each member variable, so
        /// something like strPck = strPck + "m_CharName ="+m_CharName.ToString()' is added.
        /// </summary>
        public void WritePrintLine(StreamWriter stream)
        {
            // The doubled backslashes make the generated source contain the \r\n escape, giving
            // for example strPck = strPck + "m_Level :" + m_Level.ToString() + "\r\n" ;
            if (m_Type != "byte[]")
                stream.WriteLine("            strPck = strPck + " + '"' + m_Name + " :" + '"' + " + " + m_Name + ".ToString() + " + '"' + "\\r\\n" + '"' + " ;");
            else
            {
                // Arrays are printed one element per line as "m_Data[0]=..."; an empty array gets
                // a single line saying so instead of the loop.
                stream.WriteLine("            if (" + m_Name + ".Length != 0)");
                stream.WriteLine("            {");
                stream.WriteLine("              strPck = strPck + " + '"' + m_Name + " is an array, its items are:\\r\\n" + '"' + ";");
                stream.WriteLine("              for (int i = 0; i < " + m_Name + ".Length; i++)");
                stream.WriteLine("              {");
                stream.WriteLine("                    strPck = strPck + " + '"' + m_Name + "[" + '"' + " + i.ToString() +" + '"' + "]=" + '"' + "+" + m_Name + "[i].ToString() + " + '"' + "\\r\\n" + '"' + ";");
                stream.WriteLine("              }");
                stream.WriteLine("            }");
                stream.WriteLine("            else");
                stream.WriteLine("            {");
                stream.WriteLine("              strPck = strPck + " + '"' + m_Name + " is an empty array.\\r\\n" + '"' + ";");
                stream.WriteLine("            }");
               
            }
        
        }
        

    }
}
