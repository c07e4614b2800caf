/*
 * Exercises the code generators without the window. Each test builds a ListenerBuilder named Chat
 * that writes into a fresh temporary folder, adds packets and fields in code, generates, and then
 * checks the written source text or compiles it. Field names come from their types, so a packet
 * with string, Int32 and byte[] fields gets m_stringField, m_Int32Field and m_byteArrayField, and
 * the expected constants and constructor signatures below depend on those names.
 */
namespace Protocol_Builder.Tests
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.CSharp;
    using NUnit.Framework;

    [TestFixture]
    public class GenerationTests
    {
        /// <summary>
        /// Made fresh for every test in SetUp, then deleted with everything under it in TearDown.
        /// </summary>
        private string m_Folder;

        [SetUp]
        public void SetUp()
        {
            m_Folder = TestHelpers.NewFolder();
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(m_Folder, true);
        }

        private ListenerBuilder NewListener()
        {
            ListenerBuilder listener = new ListenerBuilder();
            listener.Name = "Chat";
            listener.FolderName = m_Folder;
            return listener;
        }

        /// <summary>
        /// Each field starts as byte with length 1 and then gets its type, so its length is the one
        /// that type sets.
        /// </summary>
        private static PacketBuilder AddPacket(ListenerBuilder listener, string name, PacketTypeEnum type, params string[] fieldTypes)
        {
            PacketBuilder packet = new PacketBuilder(listener, name, type, new TreeNode(name));
            foreach (string fieldType in fieldTypes)
            {
                // The field name is built from the type, with [] written as Array: byte[] gives
                // m_byteArrayField.
                FieldBuilder field = new FieldBuilder(listener, "byte", "m_" + fieldType.Replace("[]", "Array") + "Field", 1, null);
                field.Type = fieldType;
                packet.FieldCollection.Add(field);
            }
            listener.PacketCollection.Add(packet);
            return packet;
        }

        private string PacketFile(PacketBuilder packet)
        {
            // Generates only this packet. Its file sits in a subfolder for its kind, so the whole
            // tree is searched for Chat plus the packet name.
            packet.GeneratePacketCode();
            return File.ReadAllText(Directory.GetFiles(m_Folder, "Chat" + packet.Name + ".cs", SearchOption.AllDirectories)[0]);
        }

        [Test]
        public void GeneratedProtocolIsWrittenAsReportedAndCompiles()
        {
            ListenerBuilder listener = NewListener();
            // One packet of each of the four kinds with the same three field types, plus a request
            // with no fields.
            AddPacket(listener, "Login", PacketTypeEnum.REQUEST, "string", "Int32", "byte[]");
            AddPacket(listener, "LoginResult", PacketTypeEnum.RESPONSE, "string", "Int32", "byte[]");
            AddPacket(listener, "Message", PacketTypeEnum.EVENT, "string", "Int32", "byte[]");
            AddPacket(listener, "Ping", PacketTypeEnum.TWO_WAY_PACKET, "string", "Int32", "byte[]");
            AddPacket(listener, "Logout", PacketTypeEnum.REQUEST);
            List<string> reported = new List<string>();
            listener.PacketCodeGenerated += delegate(string name) { reported.Add(name); };

            Assert.IsTrue(listener.GenerateCode());

            string[] written = Directory.GetFiles(m_Folder, "*.cs", SearchOption.AllDirectories);
            List<string> writtenNames = new List<string>();
            foreach (string path in written)
            {
                writtenNames.Add(Path.GetFileName(path));
            }
            // Order is ignored, but each written file must be reported once and nothing may be
            // reported that was not written.
            CollectionAssert.AreEquivalent(writtenNames, reported);
            foreach (string kind in new string[] { "Requests", "Responses", "Events", "TwoWayPackets" })
            {
                Assert.IsTrue(Directory.Exists(Path.Combine(m_Folder, "Chat" + kind)), kind);
            }

            // Compiles every written file together against System and System.Windows.Forms only;
            // warnings are allowed, but any error fails the test.
            CompilerParameters parameters = new CompilerParameters(new string[] { "System.dll", "System.Windows.Forms.dll" });
            parameters.OutputAssembly = Path.Combine(m_Folder, "Chat.dll");
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(parameters, written);
            List<string> errors = new List<string>();
            foreach (CompilerError error in results.Errors)
            {
                if (!error.IsWarning)
                {
                    errors.Add(error.ToString());
                }
            }
            CollectionAssert.IsEmpty(errors);
        }

        [Test]
        public void FieldPropertyNameComesFromTheMemberName()
        {
            ListenerBuilder listener = NewListener();
            // A leading m_ or _ is dropped and the first letter is raised. A name that already
            // starts in upper case gets 1 appended, as Level to Level1 shows.
            string[,] cases = { { "m_characterName", "CharacterName" }, { "_level", "Level" }, { "level", "Level" }, { "Level", "Level1" } };
            for (int i = 0; i < cases.GetLength(0); i++)
            {
                FieldBuilder built = new FieldBuilder(listener, "Int32", cases[i, 0], 4, null);
                Assert.AreEqual(cases[i, 1], built.PropertyName, "constructor: " + cases[i, 0]);

                TreeNode node = new TreeNode("old");
                // A second builder with a node checks that setting FName recomputes the property
                // name and renames the node as well.
                FieldBuilder renamed = new FieldBuilder(listener, "Int32", "m_old", 4, node);
                renamed.FName = cases[i, 0];
                Assert.AreEqual(cases[i, 1], renamed.PropertyName, "FName: " + cases[i, 0]);
                Assert.AreEqual(cases[i, 0], node.Text);
            }
        }

        [Test]
        public void FieldTypeSetsItsLength()
        {
            ListenerBuilder listener = NewListener();
            FieldBuilder field = new FieldBuilder(listener, "Int32", "m_Value", 4, null);
            string[] types = { "byte", "Int16", "UInt16", "Int32", "UInt32", "Int64", "UInt64", "double", "DateTime", "string", "byte[]" };
            // string and byte[] both take 30.
            int[] lengths = { 1, 2, 2, 4, 4, 8, 8, 8, 8, 30, 30 };
            for (int i = 0; i < types.Length; i++)
            {
                field.Type = types[i];
                Assert.AreEqual(lengths[i], field.Length, types[i]);
            }
            // char is not one of the listed types, so the 30 left over from byte[] stays.
            field.Type = "char";
            Assert.AreEqual(30, field.Length, "an unknown type keeps the length");
        }

        [Test]
        public void PacketLengthsAndOffsetsCountTheHeaderAndLengthPrefixes()
        {
            ListenerBuilder listener = NewListener();
            PacketBuilder packet = AddPacket(listener, "Say", PacketTypeEnum.REQUEST, "string", "Int32", "byte[]");
            // The string field is shortened from its 30 to 20.
            packet.FieldCollection[0].Length = 20;
            string code = PacketFile(packet);

            // The expected figures add up as follows. The minimum with no fields is 9, as Bye
            // asserts below; the string takes 20 + 2, Int32 takes 4, and byte[] takes 30 + 2, so 9
            // + 22 + 4 + 32 = 67. The minimum 17 = 9 + 2 + 4 + 2 keeps only the two-byte parts of
            // the variable fields. Positions start at 8: 8 + 20 + 2 = 30, then 30 + 4 = 34.
            StringAssert.Contains("SAY_MAX_LENGTH = 67;", code);
            StringAssert.Contains("SAY_MIN_LENGTH = 17;", code);
            StringAssert.Contains("M_STRINGFIELD_POS = 8;", code);
            StringAssert.Contains("M_INT32FIELD_POS = 30;", code);
            StringAssert.Contains("M_BYTEARRAYFIELD_POS = 34;", code);
        }

        [Test]
        public void PacketConstructorTakesTheFieldsAndPassesTheSessionOnlyForResponsesAndTwoWayPackets()
        {
            ListenerBuilder listener = NewListener();
            string empty = PacketFile(AddPacket(listener, "Bye", PacketTypeEnum.REQUEST));
            // Even with no fields, the constructor takes the session id.
            StringAssert.Contains("public ChatBye(UInt16 pSessionID)", empty);
            StringAssert.Contains("BYE_MIN_LENGTH = 9;", empty);

            string withFields = PacketFile(AddPacket(listener, "Say", PacketTypeEnum.EVENT, "string", "Int32"));
            // Each field becomes a parameter named p plus the member name, in field order after
            // pSessionID.
            StringAssert.Contains("public ChatSay(UInt16 pSessionID,string pm_stringField,Int32 pm_Int32Field)", withFields);

            PacketTypeEnum[] types = { PacketTypeEnum.REQUEST, PacketTypeEnum.RESPONSE, PacketTypeEnum.EVENT, PacketTypeEnum.TWO_WAY_PACKET };
            bool[] passesSession = { false, true, false, true };
            for (int i = 0; i < types.Length; i++)
            {
                string code = PacketFile(AddPacket(listener, "Kind" + i, types[i], "Int32"));
                // Only responses and two-way packets pass pSessionID on to the base constructor.
                Assert.AreEqual(passesSession[i], code.Contains(":base(pSessionID)"), types[i].ToString());
            }
        }

        [Test]
        public void ConstantsNumberPacketsAcrossTheWholeCollectionAndTurnSecondsIntoMilliseconds()
        {
            ListenerBuilder listener = NewListener();
            AddPacket(listener, "Login", PacketTypeEnum.REQUEST);
            AddPacket(listener, "Result", PacketTypeEnum.RESPONSE);
            AddPacket(listener, "Message", PacketTypeEnum.EVENT);
            AddPacket(listener, "Ping", PacketTypeEnum.TWO_WAY_PACKET);
            AddPacket(listener, "Logout", PacketTypeEnum.REQUEST);
            listener.TimeOutForListener = 10;
            listener.ClientRecieveTimeOut = 11;
            listener.ClientSendTimeOut = 12;
            listener.ServerRecieveTimeOut = 13;
            listener.ServerSendTimeOut = 14;
            listener.ServerKeepAliveTimeOut = 15;

            ConstsBuilder.GenerateCode(listener);
            string code = File.ReadAllText(Path.Combine(m_Folder, "ChatEnums.cs"));

            // IDs count from 0 over the whole collection in insertion order, whatever each
            // packet's kind; the next number, 5 here, goes to DATALENGTHINITIALIZER_ID.
            StringAssert.Contains("LOGIN_ID = 0;", code);
            StringAssert.Contains("RESULT_ID = 1;", code);
            StringAssert.Contains("MESSAGE_ID = 2;", code);
            StringAssert.Contains("PING_ID = 3;", code);
            StringAssert.Contains("LOGOUT_ID = 4;", code);
            StringAssert.Contains("DATALENGTHINITIALIZER_ID = 5;", code);
            // Timeouts are set in seconds and written in milliseconds, so 10 becomes 10000.
            StringAssert.Contains("CHAT_LISTENER_MAX_IDLE_TIME = 10000;", code);
            StringAssert.Contains("CHAT_CLIENT_RECIEVE_TIMEOUT = 11000;", code);
            StringAssert.Contains("CHAT_CLIENT_SEND_TIMEOUT = 12000;", code);
            StringAssert.Contains("CHAT_SERVER_RECIEVE_TIMEOUT = 13000;", code);
            StringAssert.Contains("CHAT_SERVER_SEND_TIMEOUT = 14000;", code);
            StringAssert.Contains("CHAT_SERVER_KEEP_ALIVE_TIMEOUT = 15000;", code);
        }

        [Test]
        public void StopTimerIsGeneratedOnlyForAListenerThatStops()
        {
            string[] stopTimerMembers = { "System.Timers.Timer m_StopTimer;", "System.Timers.Timer StopTimer", "void StopTimerEvent(" };
            foreach (bool forEver in new bool[] { false, true })
            {
                ListenerBuilder listener = NewListener();
                listener.IsListenerForEver = forEver;
                // A handler that does nothing, so PacketCodeGenerated has a subscriber while
                // GenerateCode runs.
                listener.PacketCodeGenerated += delegate { };
                listener.GenerateCode();
                // Both runs write into the same folder, so this reads the file the current run has
                // just written.
                string code = File.ReadAllText(Path.Combine(m_Folder, "ChatListener.cs"));
                foreach (string member in stopTimerMembers)
                {
                    // The stop timer members must appear exactly when IsListenerForEver is false.
                    Assert.AreEqual(!forEver, code.Contains(member), member + " with IsListenerForEver " + forEver);
                }
            }
        }
    }
}
