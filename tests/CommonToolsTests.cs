/*
 * xUnit tests of the CommonTools helpers: timeout, licence reading, event logging, numeric and IP
 * checks, password scoring, XML serialization of accounts, stream and string extensions, version
 * comparison, XML tracing and compression. Most tests stand alone. The event log test and the XML
 * tracing test change process-wide state (an environment variable, Trace.Listeners,
 * Debug.IndentLevel) and restore it in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using CommonTools;
using CommonTools.Serialization;
using CommonTools.Xml;
using Xunit;

namespace Tests
{
    public class CommonToolsTests
    {
        [Fact]
        public void TimeoutExpiresAndClears()
        {
            CTimeout timeout = new CTimeout();
            // A new timeout is neither set nor expired.
            Assert.False(timeout.IsExpired());
            Assert.True(timeout.Set(0));
            Assert.True(timeout.IsExpired());
            // Setting the timeout again replaces the deadline, so a timeout that had expired
            // becomes live again.
            Assert.True(timeout.Set(3600));
            Assert.False(timeout.IsExpired());
            timeout.Clear();
            Assert.False(timeout.IsSet());
            timeout.Set(3600);
            // A negative duration is refused, and it also leaves the timeout unset, even though a
            // one-hour timeout was set just before.
            Assert.False(timeout.Set(-1));
            Assert.False(timeout.IsSet());
        }

        /// <summary>
        /// The password from which MakeLicense derives the AES key and IV.
        /// </summary>
        private const string LicensePassword = "LICENSE_PASSWORD_PLACEHOLDER";

        // A licence made the way FromStream reads it: hashed, signed with its own key, encrypted.
        private static byte[] MakeLicense()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Product Name=\"Test\" Seats=\"3\" />");
            // An empty prefix mapped to an empty namespace keeps XmlSerializer from adding its
            // xsi/xsd declarations, so the hashed bytes are exactly the element's own XML.
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            xsn.Add("", "");
            MemoryStream element = new MemoryStream();
            new XmlSerializer(typeof(XmlElement)).Serialize(element, doc.DocumentElement, xsn);
            byte[] hash = SHA1.Create().ComputeHash(element.ToArray());
            // Each call creates a new 1024-bit key. The licence carries only its public half, so
            // the signature can be checked without any shared key.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
            EDSLicenseContainer container = new EDSLicenseContainer
            {
                License = doc.DocumentElement,
                Hash = Convert.ToBase64String(hash),
                PublicKey = rsa.ToXmlString(false),
                Signature = Convert.ToBase64String(rsa.SignHash(hash, CryptoConfig.MapNameToOID("SHA1")))
            };
            MemoryStream plain = new MemoryStream();
            new XmlSerializer(typeof(EDSLicenseContainer)).Serialize(plain, container);

            byte[] salt = new byte[16];
            // The fixed seed 7 gives the same salt on every run.
            new Random(7).NextBytes(salt);
            using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(LicensePassword, salt, 1000))
            using (Aes aes = Aes.Create())
            {
                // The key must be read before the IV. Both come from the same derived byte stream,
                // so the first 32 bytes are the key and the next 16 are the IV.
                aes.Key = keyBytes.GetBytes(32);
                aes.IV = keyBytes.GetBytes(16);
                byte[] data = plain.ToArray();
                // The file layout is the 16-byte salt followed by the ciphertext, so a reader must
                // split off the salt before it derives the key.
                return salt.Concat(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length)).ToArray();
            }
        }

        [Fact]
        public void LicenseIsReadButRefusedWithoutStrongNameKey()
        {
            byte[] license = MakeLicense();
            byte[] base64 = Encoding.ASCII.GetBytes(Convert.ToBase64String(license));

            // Both the Base64 text and the raw bytes are read. In each case the expected result is
            // null rather than an exception, unlike the damaged inputs in DamagedLicenseThrows.
            Assert.Null(LicenseHelper.FromStream(new MemoryStream(base64)));
            Assert.Null(LicenseHelper.FromStream(new MemoryStream(license)));
        }

        [Fact]
        public void DamagedLicenseThrows()
        {
            byte[] license = MakeLicense();
            // Flipping every bit of the last byte corrupts the final cipher block, so decryption
            // or the XML reading after it fails.
            license[license.Length - 1] ^= 0xFF;
            Assert.ThrowsAny<Exception>(() => LicenseHelper.FromStream(new MemoryStream(license)));
            // Three bytes are shorter than the 16-byte salt alone.
            Assert.ThrowsAny<Exception>(() => LicenseHelper.FromStream(new MemoryStream(new byte[] { 1, 2, 3 })));
        }

        [Fact]
        public void LogWritesEntriesToTheApplicationEventLog()
        {
            string folder = Path.Combine(Path.GetTempPath(), "eventlog-" + Guid.NewGuid());
            // With Mono's local event log type, entries are stored as files under this folder. The
            // unique folder keeps runs from seeing each other's entries.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            try
            {
                Log log = Log.GetLogger();
                log.Error(Log.EntryPlace.DBConnectionError, "database down", new Exception("outer", new Exception("inner")));
                log.Warning(Log.EntryPlace.AuthorizationError, "login refused");
                log.Information(Log.EntryPlace.CommunicationError, "connected");

                EventLog eventLog = new EventLog("Application");
                // The entries are written on the thread pool; the log folder appears with the first.
                for (int i = 0; i < 100 && !(Directory.Exists(folder) && eventLog.Entries.Count >= 3); i++)
                    Thread.Sleep(100);
                // The entries are written asynchronously, so they are sorted by InstanceId instead
                // of relying on arrival order.
                EventLogEntry[] entries = eventLog.Entries.Cast<EventLogEntry>().OrderBy(e => e.InstanceId).ToArray();

                Assert.Equal(new[] { EventLogEntryType.Warning, EventLogEntryType.Error, EventLogEntryType.Information }, entries.Select(e => e.EntryType).ToArray());
                // After sorting, the IDs run warning 40001, error 41001, information 42001. The ID
                // therefore follows the entry's kind, not the order of the calls.
                Assert.Equal(new long[] { 40001, 41001, 42001 }, entries.Select(e => e.InstanceId).ToArray());
                Assert.All(entries, e => Assert.Equal("Enterprise Application", e.Source));
                // The error entry includes the inner exception's message, tagged as level 2.
                Assert.Contains("ExeptionLev-2: inner", entries[1].Message);

                // A log that cannot be written to makes the write return false rather than throw.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + typeof(Log).Assembly.Location);
                Assert.False(log.WriteToEventLog("lost", "", EventLogEntryType.Error, "", 1));
            }
            finally
            {
                // The environment variable is cleared so that later tests use the default event
                // log.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NumeralChecks()
        {
            // Thousands separators and a decimal part are accepted. A null input gives false
            // rather than throwing.
            Assert.True(NumeralHelper.IsNumeric("1,000.5"));
            Assert.False(NumeralHelper.IsNumeric(null));
            Assert.True(NumeralHelper.IsInteger("-12"));
            // "1.0" is numeric but not an integer, so any decimal point fails IsInteger.
            Assert.False(NumeralHelper.IsInteger("1.0"));

            Assert.True(NumeralHelper.IsIPAddress("127.0.0.1"));
            // A port is optional. When present, it must be a number that is neither 0 nor out of
            // range, so "80808080808" fails. Exactly four octets, each at most 255, are required.
            Assert.True(NumeralHelper.IsIPAddress("127.0.0.1:8080"));
            Assert.False(NumeralHelper.IsIPAddress("127.0.0.1:0"));
            Assert.False(NumeralHelper.IsIPAddress("127.0.0.1:port"));
            Assert.False(NumeralHelper.IsIPAddress("127.0.0.1:80808080808"));
            Assert.False(NumeralHelper.IsIPAddress("127.0.1"));
            Assert.False(NumeralHelper.IsIPAddress("300.0.0.1"));
        }

        [Fact]
        public void PasswordStrengthScores()
        {
            Assert.Equal(PasswordPolicy.PasswordScore.Blank, PasswordPolicy.CheckStrength(""));
            // All four character kinds still score VeryWeak at four characters, so length limits
            // the score.
            Assert.Equal(PasswordPolicy.PasswordScore.VeryWeak, PasswordPolicy.CheckStrength("aB1!"));
            Assert.Equal(PasswordPolicy.PasswordScore.VeryWeak, PasswordPolicy.CheckStrength("abcdef"));
            Assert.Equal(PasswordPolicy.PasswordScore.VeryWeak, PasswordPolicy.CheckStrength("abcDef"));
            // From "abcdef" onward, each added character kind raises the score: a capital letter
            // alone does not, a digit at seven characters gives Weak, and a symbol at eight gives
            // Strong.
            Assert.Equal(PasswordPolicy.PasswordScore.Weak, PasswordPolicy.CheckStrength("abcDef1"));
            Assert.Equal(PasswordPolicy.PasswordScore.Strong, PasswordPolicy.CheckStrength("abcDef1!"));
            Assert.Equal(PasswordPolicy.PasswordScore.VeryStrong, PasswordPolicy.CheckStrength("Correct1Horse!Battery"));
        }

        [Fact]
        public void AccountsRoundTripThroughXml()
        {
            // The tests check the serialized root name, the DBVersion attribute and one Account
            // element per entry, then read the XML back.
            AccountCollection accounts = new AccountCollection { DBVersion = "2.1", CultureCodeName = "en-GB" };
            accounts.Accounts.Add(new Account());
            accounts.Accounts.Add(new Account());
            XmlSerializer serializer = new XmlSerializer(typeof(AccountCollection));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, accounts);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(writer.ToString());
            // The root element is written as Accounts, not under the class name AccountCollection.
            Assert.Equal("Accounts", doc.DocumentElement.Name);
            Assert.Equal("2.1", doc.DocumentElement.GetAttribute("DBVersion"));
            Assert.Equal(2, doc.DocumentElement.SelectNodes("Account").Count);

            AccountCollection read = (AccountCollection)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal("en-GB", read.CultureCodeName);
            Assert.Equal(2, read.Accounts.Count);
        }

        [Fact]
        public void StreamWritesAndFindsBytes()
        {
            MemoryStream stream = new MemoryStream();
            // Both Write overloads append at the current position, so the bytes end up as 1, 2,
            // then "ab" in ASCII.
            stream.Write(new byte[] { 1, 2 });
            stream.Write("ab", Encoding.ASCII);
            Assert.Equal(new byte[] { 1, 2, 97, 98 }, stream.ToArray());
            // IndexOf gives the offset of the first full match, and -1 when there is none.
            Assert.Equal(1, stream.IndexOf(new byte[] { 2, 97 }));
            Assert.Equal(2, stream.IndexOf(new byte[] { 97, 98 }));
            Assert.Equal(-1, stream.IndexOf(new byte[] { 3 }));
        }

        [Fact]
        public void StreamIndexOfDoesNotMatchPastTheEnd()
        {
            MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes("aab"));
            // "abb" matches "ab" at offset 1 but would need a third byte past the end. "aabb" is
            // longer than the stream, so both searches give -1.
            Assert.Equal(-1, stream.IndexOf(Encoding.ASCII.GetBytes("abb")));
            Assert.Equal(-1, stream.IndexOf(Encoding.ASCII.GetBytes("aabb")));
        }

        [Fact]
        public void StringExtensionsTakeTextBetweenMarkers()
        {
            // The result is the text between the first start marker and the next end marker. It is
            // empty when the start marker is missing or when the end comes before the start.
            Assert.Equal("b", "a[b]c".Substring("[", "]"));
            Assert.Equal("", "a[]c".Substring("[", "]"));
            Assert.Equal("", "ab]c".Substring("[", "]"));
            // A third argument of true includes both markers in the result. false behaves like the
            // two-argument call.
            Assert.Equal("[b]", "a[b]c".Substring("[", "]", true));
            Assert.Equal("b", "a[b]c".Substring("[", "]", false));
            Assert.Equal("", "a]b[c".Substring("[", "]", true));
            Assert.Equal("", "a[]c".Substring("[", "]", false));

            Assert.True(" x ".NullSafeTrimEquals("x"));
            // Null counts as empty after trimming, so null equals whitespace, but "x" does not
            // equal null.
            Assert.True(((string)null).NullSafeTrimEquals("  "));
            Assert.False("x".NullSafeTrimEquals(null));
        }

        [Fact]
        public void StringHelperReadsModulePropertyNames()
        {
            // The index is the number in the parentheses after 5480 or C_Modules. Empty
            // parentheses, or an empty first segment as in ".5480(3).Y", give -1.
            Assert.Equal(3, StringHelper.GetModuleIndex("X.5480(3).Y"));
            Assert.Equal(4, StringHelper.GetModuleIndex("X.C_Modules(4).Y"));
            Assert.Equal(-1, StringHelper.GetModuleIndex("X.5480().Y"));
            Assert.Equal(-1, StringHelper.GetModuleIndex(".5480(3).Y"));

            // When no module index is found, the input is returned unchanged. This includes
            // "Zone(12).Name", whose parentheses do not follow a module marker.
            Assert.Equal("2", StringHelper.ReturnModPropertyIndex("A.5480(2)_7.V"));
            Assert.Equal("A.5480()_7.V", StringHelper.ReturnModPropertyIndex("A.5480()_7.V"));
            Assert.Equal("Zone(12).Name", StringHelper.ReturnModPropertyIndex("Zone(12).Name"));
            Assert.Equal("A.V", StringHelper.ReturnModPropertyIndex("A.V"));
            // The suffix is whatever follows the underscore after the module index. It is empty
            // when nothing follows, and it is the whole input when there is no module part.
            Assert.Equal("", StringHelper.ReturnModPropertySuffix("A.5480(2)"));
            Assert.Equal("7.V", StringHelper.ReturnModPropertySuffix("A.5480(2)_7.V"));
            Assert.Equal("A.V", StringHelper.ReturnModPropertySuffix("A.V"));
            Assert.Equal("bc", StringHelper.ReturnFirstIndexID("a(bc)"));
            // A parenthesis that is never closed gives an empty ID.
            Assert.Equal("", StringHelper.ReturnFirstIndexID("a(bc"));
            // The type ID is the number after the underscore, ending at the next dot or the end of
            // the string. A part that is not a number gives 0.
            Assert.Equal(7, StringHelper.ReturnModuleTypeID("A.5480(2)_7.V"));
            Assert.Equal(7, StringHelper.ReturnModuleTypeID("A.5480(2)_7"));
            Assert.Equal(0, StringHelper.ReturnModuleTypeID("A.5480(2)_x.V"));

            Assert.True(StringHelper.NullSafeTrimEquals(null, " "));
            Assert.False(StringHelper.NullSafeTrimEquals("a", "b"));
        }

        [Fact]
        public void VersionCompatibilityAndComparison()
        {
            // The second argument must match on the parts it gives: "1.2.3" matches "1.2", but
            // "1.3" does not.
            Assert.True(VersionHelper.IsCompatibleVersion("1.2.3", "1.2", null, null));
            Assert.False(VersionHelper.IsCompatibleVersion("1.3", "1.2", null, null));
            Assert.True(VersionHelper.IsCompatibleVersion("1.5", null, "1.4", "2"));
            Assert.False(VersionHelper.IsCompatibleVersion("1.3.9", null, "1.4", null));
            // The maximum is also compared only on its own parts, so "2.9.5" is within "2.9" but
            // "3.0" is not.
            Assert.False(VersionHelper.IsCompatibleVersion("3.0", null, null, "2.9"));
            Assert.True(VersionHelper.IsCompatibleVersion("2.9.5", null, null, "2.9"));

            // The last argument is the number of parts compared: with 2, "1.2.3" and "1.2.4" are
            // equal.
            Assert.Equal(0, VersionHelper.VersionCompare("1.2.3", "1.2.4", 2));
            Assert.True(VersionHelper.VersionCompare("1.2.3", "1.2.4", 3) < 0);
            Assert.True(VersionHelper.VersionCompare("5", "4.9", 1) > 0);
            // Non-numeric parts sort below numbers. An empty version throws ArgumentNullException.
            Assert.True(VersionHelper.VersionCompare("x.y", "0.1", 2) < 0);
            Assert.Throws<ArgumentNullException>(() => VersionHelper.VersionCompare("", "1.0", 2));
        }

        [Fact]
        public void XmlDebuggerDescribesAndTracesNodes()
        {
            XmlTextReader reader = new XmlTextReader(new StringReader("<root>\n <item id=\"5\" kind=\"a\">text</item><!-- note --></root>"));
            reader.Read();
            reader.Read();
            reader.Read();
            StringBuilder info = new StringBuilder();
            CXmlDebugger.AppendNodeInfo(reader, info);
            Assert.Contains("Type:Element Name:item line:2 position:3)", info.ToString());

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<root/>");
            info.Clear();
            CXmlDebugger.AppendNodeInfo(doc.DocumentElement, info);
            // With no BaseURI, the field is printed empty.
            Assert.Equal("XmlNode(BaseURI:\n Type:Element Name:root)", info.ToString());

            StringWriter traced = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(traced);
            // The listener is added to the global Trace.Listeners, so it must be removed in
            // finally or later tests would keep writing into this StringWriter.
            Trace.Listeners.Add(listener);
            try
            {
                CXmlDebugger debugger = new CXmlDebugger();
                debugger.TraceNode(reader);
                // TraceNode walks the attributes but leaves the reader back on the element.
                Assert.Equal(XmlNodeType.Element, reader.NodeType);
                while (reader.Read())
                    debugger.TraceNode(reader);
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                // TraceNode changes the indent level, which Debug and Trace share, so the level is
                // reset for later tests.
                Debug.IndentLevel = 0;
            }
            string[] lines = traced.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
            // Lines are trimmed to remove indentation. The comment and the end tags add no
            // non-empty lines.
            Assert.Equal(new[] { "Element : item", "Attribute : id : 5", "Attribute : kind : a", "Text : text" }, lines);
        }

        [Fact]
        public void ZipCompressesAndDecompresses()
        {
            string text = string.Concat(Enumerable.Repeat("compress me ", 50));
            MemoryStream compressed = ZipHelper.Compress(text, Encoding.UTF8);
            Assert.True(compressed.Length < text.Length);
            // Compress rewinds its result, so the stream can be read at once.
            Assert.Equal(0, compressed.Position);

            MemoryStream decompressed = ZipHelper.Decompress(compressed.ToArray(), 0, (int)compressed.Length);
            Assert.Equal(text, ZipHelper.ConvertMemoryStreamToString(decompressed, Encoding.UTF8));

            byte[] padded = new byte[] { 9, 9 }.Concat(Encoding.UTF8.GetBytes("range")).ToArray();
            // Only the five bytes from offset 2 are compressed, so the two leading 9s are left
            // out.
            MemoryStream range = ZipHelper.Decompress(ZipHelper.Compress(padded, 2, 5));
            string file = Path.GetTempFileName();
            ZipHelper.WriteToFile(range, file);
            Assert.Equal("range", File.ReadAllText(file));
            // WriteToFile leaves the stream rewound to 0 after writing.
            Assert.Equal(0, range.Position);
            File.Delete(file);
        }
    }
}
