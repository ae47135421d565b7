/*
 * Tests that byte-array dictionary keys compare by content, and that modem name and presence
 * values set through the Instance properties read back unchanged, with XTX and Ti5 values kept
 * apart.
 */
using System.Collections.Generic;
using WelvoTix;
using Xunit;

namespace Tests
{
    public class WelvoTixTests
    {
        [Fact]
        public void ByteArraysAreKeyedByContent()
        {
            Dictionary<byte[], string> modems = new Dictionary<byte[], string>(new ByteArrayComparer());
            modems[new byte[] { 1, 2 }] = "first";
            // Same contents as the previous key, so this overwrites "first"; the reversed array is
            // a distinct key, leaving two entries.
            modems[new byte[] { 1, 2 }] = "again";
            modems[new byte[] { 2, 1 }] = "reversed";

            Assert.Equal(2, modems.Count);
            Assert.Equal("again", modems[new byte[] { 1, 2 }]);
            // Two nulls compare equal, while an empty array and null do not.
            Assert.True(new ByteArrayComparer().Equals(null, null));
            Assert.False(new ByteArrayComparer().Equals(new byte[0], null));
        }

        [Fact]
        public void ModemTypeAndPresenceAreSharedPerProcess()
        {
            SimonXTXModemType.Instance.ModemName = "GSM";
            SimonXTXPresence.Instance.Presence = true;
            SimonXTi5ModemType.Instance.ModemName = "PSTN";

            Assert.Equal("GSM", SimonXTXModemType.Instance.ModemName);
            Assert.Equal("PSTN", SimonXTi5ModemType.Instance.ModemName);
            Assert.True(SimonXTXPresence.Instance.Presence);
            // Only XTX presence was set here, so Ti5 presence is expected to stay false.
            Assert.False(SimonXTi5Presence.Instance.Presence);
        }
    }
}
