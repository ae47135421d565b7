/*
 * Holds one shared presence flag, separate from the other presence holder and starting false.
 * Callers reach it only through Instance, which creates it on first use.
 */
namespace WelvoTix
{
    public sealed class SimonXTi5Presence
    {
        // Singleton
        public bool Presence { get; set; }

        private static SimonXTi5Presence _simonXTi5PresenceInstance = null;
        private static readonly object Padlock = new object();

        private SimonXTi5Presence()
        {
            this.Presence = false;
        }

        public static SimonXTi5Presence Instance
        {
            get
            {
                // Holding the lock around the check and creation stops two threads from each
                // building an instance.
                lock (Padlock)
                {
                    return _simonXTi5PresenceInstance ?? (_simonXTi5PresenceInstance = new SimonXTi5Presence());
                }
            }
        }
    }
}
