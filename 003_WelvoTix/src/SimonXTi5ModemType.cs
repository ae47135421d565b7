/*
 * Stores a single shared, settable modem name, empty until assigned. It follows the same lazy,
 * lock-guarded singleton pattern as the other modem-type holder but keeps separate state.
 */
using System;

namespace WelvoTix
{
    public sealed class SimonXTi5ModemType
    {
        // Singleton
        public string ModemName { get; set; }

        private static SimonXTi5ModemType _simonXTi5ModemTypeInstance = null;
        private static readonly object Padlock = new object();

        private SimonXTi5ModemType()
        {
            this.ModemName = String.Empty;
        }

        public static SimonXTi5ModemType Instance
        {
            get
            {
                // The coalescing assignment creates the instance only while the field is still
                // null, inside the lock.
                lock (Padlock)
                {
                    return _simonXTi5ModemTypeInstance ?? (_simonXTi5ModemTypeInstance = new SimonXTi5ModemType());
                }
            }
        }
    }
}
