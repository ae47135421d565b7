using System;
using System.Xml;

namespace CommonTools
{
    /// <summary>
    /// The XML container of a licence file, as LicenseHelper.FromStream reads it.
    /// </summary>
    [Serializable]
    public class EDSLicenseContainer
    {
        /// <summary>
        /// The licence's own element, kept as it is so that it serializes again to the bytes
        /// the hash was made from.
        /// </summary>
        public XmlElement License;

        /// <summary>
        /// Base64 SHA1 hash of the serialized License.
        /// </summary>
        public string Hash;

        /// <summary>
        /// The signing RSA public key as XML text.
        /// </summary>
        public string PublicKey;

        /// <summary>
        /// Base64 signature of the hash.
        /// </summary>
        public string Signature;
    }
}
