/*
 * Holds one process-wide modem name that any caller can read or replace. The object is created on
 * the first read of Instance, and the name starts as an empty string.
 */
using System;

namespace WelvoTix
{
    public sealed class SimonXTXModemType
    {
        // Singleton
        public string ModemName { get; set; }

        private static SimonXTXModemType _simonXTXModemTypeInstance = null;
        private static readonly object Padlock = new object();

        private SimonXTXModemType()
        {
            this.ModemName = String.Empty;
        }

        public static SimonXTXModemType Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so threads reading
                // Instance at the same time still get a single object.
                lock (Padlock)
                {
                    return _simonXTXModemTypeInstance ?? (_simonXTXModemTypeInstance = new SimonXTXModemType());
                }
            }
        }
    }
}
