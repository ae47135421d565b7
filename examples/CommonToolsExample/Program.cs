/*
 * A console demo that calls one or two CommonTools helpers per area and prints what each returns:
 * password strength, IP address checks, module property names, version ranges, compression round
 * trip, stream search and a timeout. The calls are independent of each other, and the tests in
 * CommonToolsTests fix the expected results for inputs of the same shape.
 */
using System;
using System.IO;
using System.Text;
using CommonTools;

namespace CommonToolsExample
{
    class Program
    {
        static void Main(string[] args)
        {
            // The first command-line argument, when given, replaces the sample password.
            string password = args.Length > 0 ? args[0] : "Summer2026!";
            Console.WriteLine("Password strength of '{0}': {1}", password, PasswordPolicy.CheckStrength(password));

            // Matching the test cases, a port of 0 is refused, and so is an octet above 255, so
            // only the first address is expected to pass.
            foreach (string address in new[] { "127.0.0.1:8080", "127.0.0.1:0", "127.0.300.4" })
                Console.WriteLine("Is '{0}' an IP address: {1}", address, NumeralHelper.IsIPAddress(address));

            // Inputs of this shape give type id 7 and suffix "7.V" in the tests, so this prints
            // type id 7 and suffix '7.Zone'.
            string property = "Panel.5480(2)_7.Zone";
            Console.WriteLine("Module index of '{0}': {1}, type id {2}, suffix '{3}'", property,
                StringHelper.GetModuleIndex(property), StringHelper.ReturnModuleTypeID(property), StringHelper.ReturnModPropertySuffix(property));

            // The tests accept "2.9.5" against a maximum of "2.9", so "1.4.2" is expected to pass
            // a maximum of "1.4".
            Console.WriteLine("Is 1.4.2 within 1.3 to 1.4: {0}", VersionHelper.IsCompatibleVersion("1.4.2", null, "1.3", "1.4"));

            string text = "<config><name>alarm panel</name>" + string.Concat(System.Linq.Enumerable.Repeat("<zone>entry</zone>", 20)) + "</config>";
            MemoryStream compressed = ZipHelper.Compress(text, Encoding.UTF8);
            Console.WriteLine("Compressed {0} bytes of text into {1} bytes", text.Length, compressed.Length);
            Console.WriteLine("Name in the decompressed text: {0}",
                ZipHelper.ConvertMemoryStreamToString(ZipHelper.Decompress(compressed), Encoding.UTF8).Substring("<name>", "</name>"));
            // The text is plain ASCII, so the byte offset found in the stream equals the character
            // offset.
            Console.WriteLine("Offset of </name> in the text: {0}",
                new MemoryStream(Encoding.UTF8.GetBytes(text)).IndexOf(Encoding.UTF8.GetBytes("</name>")));

            CTimeout timeout = new CTimeout();
            // In the tests, Set(0) makes the timeout expire at once, so this prints True.
            timeout.Set(0);
            Console.WriteLine("A timeout of 0 seconds has expired: {0}", timeout.IsExpired());
        }
    }
}
