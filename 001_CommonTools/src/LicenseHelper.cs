using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace CommonTools
{
    /// <summary>
    /// This class used to generated Encrypted license files.
    /// It has the generator of the license plus the parser for the license
    /// </summary>
    class LicenseHelper
    {

        /// <summary>
        /// Deserializes the license file and checks it's validity
        /// </summary>
        /// <param name="fileStream"></param>
        /// <returns></returns>
        public static EDSLicenseContainer FromStream(Stream fileStream)
        {
            // temp stream holding the actual deserialized container.
            MemoryStream ms = new MemoryStream();

            string fromBase64String;

            // Decrypt the data
            fromBase64String = "";
            using (StreamReader myFileStream = new StreamReader(fileStream))
            {
                fromBase64String = myFileStream.ReadToEnd();

                {
                    try
                    {
                        // The file is first read as Base64 text of the encrypted container. If
                        // decoding or decryption of that text throws, the raw bytes are decrypted
                        // instead, so both file forms are accepted.
                        EncryptFile.Decrypt(new MemoryStream(Convert.FromBase64String(fromBase64String)), ms, "LICENSE_PASSWORD_PLACEHOLDER");
                    }
                    catch (Exception)
                    {
                        // ReadToEnd has left the underlying stream at its end, so it is rewound
                        // before the raw bytes are decrypted. This needs a seekable input stream.
                        myFileStream.BaseStream.Seek(0, SeekOrigin.Begin);
                        EncryptFile.Decrypt(myFileStream.BaseStream, ms, "LICENSE_PASSWORD_PLACEHOLDER");
                    }

                }
                myFileStream.Close();
            }

            // Decrypt leaves ms positioned at its end. Without this rewind the deserializer would
            // read nothing.
            ms.Seek(0, SeekOrigin.Begin);

            EDSLicenseContainer licContainer = Deserialize<EDSLicenseContainer>(ms, null);

            // The executing assembly's own strong-name public key is the reference that the
            // licence's signing key must match.
            byte[] strongName = Assembly.GetExecutingAssembly().GetName().GetPublicKey();

            #region header

            //this actual gets the public key in the following format [off 0 size 12][off 12 size (n-12)]
            //see http://msdn.microsoft.com/en-us/library/aa387285(v=vs.71).aspx

            if (strongName != null &&
                strongName.Length > 12)
            {
                // Drops the 12-byte header in front of the key blob so that the rest can be
                // imported as a CSP blob. For example, a 160-byte key becomes a 148-byte blob.
                strongName = new byte[strongName.Length - 12];
                Buffer.BlockCopy(Assembly.GetExecutingAssembly().GetName().GetPublicKey(),
                    12,
                    strongName,
                    0,
                    strongName.Length);
            }

            #endregion

            try
            {
                // An assembly with no public key yields null or an empty array. No licence can be
                // checked then, so null is returned.
                if (strongName == null ||
                    strongName.Length == 0)
                {
                    return null;
                }

                // get compute hash for comparison
                ms = new MemoryStream();
                // The hash is recomputed over the License object serialized again with empty
                // namespaces. The bytes produced here must equal the bytes the stored Hash was
                // made from, or every licence fails.
                Serialize(ms, licContainer.License, null);



                SHA1 shaAlgorithm = SHA1.Create();
                string hashString;
                hashString = Convert.ToBase64String(shaAlgorithm.ComputeHash(ms.ToArray()));

                // first check that the both the hashs are the same
                if (hashString == licContainer.Hash)
                {
                    // now verify the hash is actually signed by the a sign
                    // we can do this as follows:
                    RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                    // Loads the key carried inside the licence only to read its modulus for the
                    // comparison below.
                    RSA.FromXmlString(licContainer.PublicKey.ToString());
                    RSA.ExportCspBlob(false);

                    byte[] byteArray = RSA.ExportParameters(false).Modulus;

                    // Replaces the licence key with the assembly's own key. The signature is
                    // therefore checked with that key, and only when the licence key has the same
                    // modulus.
                    RSA.ImportCspBlob(strongName);
                    RSAParameters rsaParams = RSA.ExportParameters(false);
                    bool foundSignature = CompareByteArray(rsaParams.Modulus, byteArray);
                    if (foundSignature)
                    {
                        // second we have to use the client public key to verify the signed hash
                        RSAPKCS1SignatureDeformatter RSADeformatter = new RSAPKCS1SignatureDeformatter(RSA);
                        // Must name the same algorithm that computed the hash above.
                        RSADeformatter.SetHashAlgorithm("SHA1");
                        if (RSADeformatter.VerifySignature(
                            Convert.FromBase64String(licContainer.Hash),
                            Convert.FromBase64String(licContainer.Signature)))
                        {
                            return licContainer;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while parsing keys, XML or Base64 is reported as an invalid licence,
                // the same as a mismatch.
                return null;
            }
            return null;
        }

        /// <summary>
        /// Deserializer helper method for the license file.
        /// </summary>
        private static T Deserialize<T>(Stream stream, string rootAttribute)
        {
            XmlSerializer xs = null;

            // A null or empty root name uses the root that the type's own attributes define.
            if (String.IsNullOrEmpty(rootAttribute))
            {
                xs = new XmlSerializer(typeof(T));
            }
            else
            {
                xs = new XmlSerializer(typeof(T), new XmlRootAttribute(rootAttribute));
            }

            T result = (T)xs.Deserialize(stream);
            return result;
        }

        /// <summary>
        /// Serializer helper method for the license file.
        /// </summary>
        private static void Serialize(Stream stream, object o, string rootAttribute)
        {
            XmlSerializer xs = null;

            if (String.IsNullOrEmpty(rootAttribute))
            {
                xs = new XmlSerializer(o.GetType());
            }
            else
            {
                xs = new XmlSerializer(o.GetType(), new XmlRootAttribute(rootAttribute));
            }

            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            // Mapping the empty prefix leaves out the default xsi and xsd namespace declarations,
            // which keeps the serialized bytes stable for hashing.
            xsn.Add("", "");

            xs.Serialize(stream, o, xsn);
        }

        /// <summary>
        /// Compare two byte arrays and returns true if they are identical.
        /// </summary>
        private static bool CompareByteArray(byte[] buffer1, byte[] buffer2)
        {
            // A null array never compares equal, even to another null.
            if (buffer1 == null || buffer2 == null)
                return false;
            if (buffer1.Length != buffer2.Length)
                return false;
            for (int Index = 0; Index < buffer1.Length && Index < buffer2.Length; Index++)
                if (buffer1[Index] != buffer2[Index]) return false;
            return true;
        }
    }


}
