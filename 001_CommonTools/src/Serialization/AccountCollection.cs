/*
 * Maps an account list to XML: a root "Accounts" element with no namespace, two string attributes,
 * and one "Account" child element per list item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CommonTools.Serialization
{
    /// <summary>
    /// Root container of the serialized accounts.
    /// </summary>
    [Serializable]
    [XmlRoot("Accounts", Namespace = "")]
    public class AccountCollection
    {
        [XmlAttribute]
        public string DBVersion;

        [XmlAttribute]
        public string CultureCodeName;

        /// <summary>
        /// Without a wrapper element, each item is written directly under the root, and an empty
        /// list writes no Account elements.
        /// </summary>
        [XmlElement("Account", typeof(Account))]
        public List<Account> Accounts = new List<Account>();
    }
}
