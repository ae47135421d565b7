/*
 * Keeps one shared presence flag, false until some caller sets it. Every read of Instance returns
 * the same object, built on first use.
 */
namespace WelvoTix
{
    public sealed class SimonXTXPresence
    {
        // Singleton
        public bool Presence { get; set; }

        private static SimonXTXPresence _simonXTXPresenceInstance = null;
        private static readonly object Padlock = new object();

        private SimonXTXPresence()
        {
            this.Presence = false;
        }

        public static SimonXTXPresence Instance
        {
            get
            {
                // Every read takes the lock, not only the first, so the instance is created
                // exactly once even under concurrent access.
                lock (Padlock)
                {
                    return _simonXTXPresenceInstance ?? (_simonXTXPresenceInstance = new SimonXTXPresence());
                }
            }
        }
    }
}
