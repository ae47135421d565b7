/*
 * Shows two things. A dictionary keyed by byte arrays finds entries by content when it is given a
 * ByteArrayComparer. Settings stored on the shared Instance objects of one model can then be read
 * back, while the other model's Instance objects keep their defaults.
 */
using System;
using System.Collections.Generic;
using WelvoTix;

namespace WelvoTixExample
{
    class Program
    {
        static void Main(string[] args)
        {
            Dictionary<byte[], string> modems = new Dictionary<byte[], string>(new ByteArrayComparer());
            modems[new byte[] { 0x53, 0x01 }] = "GSM";
            modems[new byte[] { 0x53, 0x02 }] = "PSTN";
            // A new array with the same bytes finds the entry only because of the comparer. With
            // default reference equality, this lookup would throw KeyNotFoundException.
            Console.WriteLine("Modem for a new copy of key 53-01: {0}", modems[new byte[] { 0x53, 0x01 }]);

            SimonXTXModemType.Instance.ModemName = modems[new byte[] { 0x53, 0x02 }];
            SimonXTXPresence.Instance.Presence = true;
            Console.WriteLine("SimonXTX modem: {0}, present: {1}", SimonXTXModemType.Instance.ModemName, SimonXTXPresence.Instance.Presence);
            Console.WriteLine("SimonXTi5 modem: '{0}', present: {1}", SimonXTi5ModemType.Instance.ModemName, SimonXTi5Presence.Instance.Presence);
        }
    }
}
