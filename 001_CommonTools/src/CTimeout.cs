using System;


namespace CommonTools
{
    public class CTimeout
    {
        /// <summary>
        /// DateTime.MinValue marks the unset state, and IsSet relies on it.
        /// </summary>
        private DateTime m_Timeout;

        /// <summary>
        /// Constructor
        /// </summary>
        public CTimeout()
        {
            // Clear out timeout so that this instance starts out with an unset timeout
            Clear();
        }

        /// <summary>
        /// Checks whether the timeout has been reached
        /// </summary>
        /// <returns>Boolean indicating if timeout has been reached. If not set, then
        /// false will be returned.</returns>
        public bool IsExpired()
        {
            bool bExpired = false;

            // An unset timeout never reports expired.
            if (IsSet() == true)
            {
                // Compared against local wall-clock time, so a change to the system clock moves
                // the expiry point. With Set(0), the deadline counts as passed on the next check
                // because equality counts as expired.
                if (DateTime.Now >= m_Timeout)
                    bExpired = true;
            }

            return bExpired;
        }


        /// <summary>
        /// Checks to see if this instance has had its timeout set
        /// </summary>
        /// <returns>Boolean indicating if timeout is set</returns>
        public bool IsSet()
        {
            return (m_Timeout > DateTime.MinValue);
        }


        /// <summary>
        /// Sets the timeout to X seconds from current time
        /// </summary>
        /// <param name="nSeconds">An integer representing the number of seconds to wait
        /// until timeout is known to have expired.</param>
        /// <returns>Boolean indicating if set was successful</returns>
        public bool Set (int nSeconds)
        {
            // Check timeout for validity. Must be >= 0
            if (nSeconds >= 0)
            {
                m_Timeout = DateTime.Now.AddSeconds(nSeconds);

                // Make sure our timeout has actually been set
                if (IsSet() == false)
                {
                    Clear();

                    // Failure
                    return false;
                }
            }
            else
            {
                // A rejected negative value also discards any earlier deadline, leaving the
                // instance unset.
                Clear();

                // Failure
                return false;
            }

            // Success
            return true;
        }


        /// <summary>
        /// Clears out this instance's timeout setting
        /// </summary>
        public void Clear()
        {
            m_Timeout = DateTime.MinValue;
        }
    }
}
