using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;

namespace CommonTools
{
    /// <summary>
    /// Class for logging Application Events to the Event Log.
    /// It's for use by CurrenX only. 
    /// Currently Application Event are only log to the event Viwer.
    /// </summary>
    /// <remarks>
    /// Use of this class should be restricted to Exceptions that cause program terminations.
    /// </remarks>
    public class Log
    {
        /// <summary>
        /// One shared instance, created on first use under _lockInstance.
        /// </summary>
        private static Log LoggerInstance;
        public static Log GetLogger()
        {
            lock (_lockInstance)
            {
                if (LoggerInstance == null)
                {
                    LoggerInstance = new Log();
                }
                return LoggerInstance;
            }
        }

        /// <summary>
        /// A static field initializer, so the lock exists before GetLogger can first run.
        /// </summary>
        private static object _lockInstance = new object();

        /// <summary>
        /// This enumeration defines where this entry occurs
        /// </summary>
        public enum EntryPlace
        {
            /// <summary>
            /// These numbers are passed as the event ID. Changing a value changes the ID shown in
            /// the event log.
            /// </summary>
            AuthorizationError = 40001,
            AuthorizationChangePasswordPolicy = 40002,
            AuthorizationChangePassword = 40003,
            RolesChangeGroups = 40004,
            RolesChangeRights = 40005,
            DBConnectionError = 41001,
            DBExecutionError = 41002,
            CommunicationError = 42001
        }

        private enum TypeOfEntry
        {
            Error = 0,
            Warning = 1,
            Information = 2
        }

        #region Public
        /// <summary>
        /// Log Application System Error
        /// </summary>
        /// <param name="entryPlace">The place where this entry occurs</param>
        /// <param name="message">Error message for the Application Event</param>
        /// <param name="ex">Description of the exception that cause the application error.</param>
        public void Error(EntryPlace entryPlace, string message, Exception ex)
        {
            Entry(TypeOfEntry.Error, entryPlace, message, ex);
        }
        /// <summary>
        /// Log Application System Warning.
        /// </summary>
        /// <param name="entryPlace">The place where this entry occurs</param>
        /// <param name="message">Warning message for the Application Event</param>
        /// <param name="ex">Description of the exception that cause the application warning.</param>
        public void Warning(EntryPlace entryPlace, string message, Exception ex)
        {
            Entry(TypeOfEntry.Warning, entryPlace, message, ex);
        }
        /// <summary>
        /// Log Application Informational message.
        /// </summary>
        /// <param name="entryPlace">The place where this entry occurs</param>
        /// <param name="message">Informational message for the Application Event</param>
        /// <param name="ex">Description of the exception that cause the application informational message.</param>

        public void Information(EntryPlace entryPlace, string message, Exception ex)
        {
            Entry(TypeOfEntry.Information, entryPlace, message, ex);
        }

        /// <summary>
        /// Log Application System Error
        /// </summary>
        /// <param name="entryPlace">The place where this entry occurs</param>
        /// <param name="message">Error message for the Application Event</param>
        public void Error(EntryPlace entryPlace, string message)
        {
            Error(entryPlace, message, null);
        }
        /// <summary>
        /// Log Application System Warning.
        /// </summary>
        /// <param name="entryPlace">The place where this entry occurs</param>
        /// <param name="message">Warning message for the Application Event</param>
        public void Warning(EntryPlace entryPlace, string message)
        {
            Warning(entryPlace, message, null);
        }
        /// <summary>
        /// Log Application Informational message.
        /// </summary>
        /// <param name="entryPlace">The place where this entry occurs</param>
        /// <param name="message">Informational message for the Application Event</param>

        public void Information(EntryPlace entryPlace, string message)
        {
            Information(entryPlace, message, null);
        }
        #endregion

        #region Private

        private static object _lockWrite = new object();
        /// <summary>
        /// Never throws to the caller. Formatting failures go to Trace only.
        /// </summary>
        private void Entry(TypeOfEntry typeOfEntry, EntryPlace entryPlace, string message, Exception exception)
        {
            //Insert an entry in the Event Viewer  
            try
            {
                //Format the entry with the exception up to 20 levels down.
                StringBuilder sbMessage = new StringBuilder();
                sbMessage.Append(message);
                sbMessage.Append(Environment.NewLine);
                sbMessage.Append(string.Format("Type({0})", entryPlace.ToString()));
                sbMessage.Append(Environment.NewLine);
                if (exception != null)
                {
                    sbMessage.Append(Environment.NewLine);
                    sbMessage.Append("Exception:");
                    // Adds inner exception messages up to 20 levels, then the outer exception's
                    // stack trace.
                    sbMessage.Append(GetInformationFromEx(exception));
                }
                PublishEntry(typeOfEntry, entryPlace, sbMessage.ToString());
            }
            catch (Exception E)
            {
                Trace.WriteLine("Error in Log.Entry: " + E.ToString());
            }
        }
        private void PublishEntry(TypeOfEntry typeOfEntry, EntryPlace entryPlace, string message)
        {
            // The write runs on a thread pool task, so the caller does not wait and the entry may
            // appear after this returns. The lock keeps writes from overlapping but does not fix
            // their order.
            Task.Run(() =>
            {
                lock (_lockWrite)
                {
                    switch (typeOfEntry)
                    {
                        case TypeOfEntry.Information:
                            WriteToEventLog(message, string.Empty, EventLogEntryType.Information, string.Empty, (int)entryPlace);
                            break;

                        case TypeOfEntry.Warning:
                            WriteToEventLog(message, string.Empty, EventLogEntryType.Warning, string.Empty, (int)entryPlace);
                            break;

                        case TypeOfEntry.Error:
                            WriteToEventLog(message, string.Empty, EventLogEntryType.Error, string.Empty, (int)entryPlace);
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Insert an Application Event in the Application Event Log
        /// </summary>
        /// <param name="Entry">The message for the event. </param>
        /// <param name="AppName">The messages from the event issuing application</param>
        /// <param name="EventType">
        /// Log Entry Type = Error, Warning or Information.  
        /// Value with the EventLogEntryType structure. (similar to log level)  
        /// </param>
        /// <param name="LogName">Name of the specific Event log in computer (if it is exist in the computer the entry will be insert this log)</param>
        /// <param name="eventId">The Event Id This is specific to application</param>
        public bool WriteToEventLog(string Entry, string AppName, EventLogEntryType EventType, string LogName, int eventId)
        {


            // AppName is the event source name, so a blank name falls back to a fixed default.
            if (string.IsNullOrEmpty(AppName))
                AppName = "Enterprise Application";
            if (string.IsNullOrEmpty(LogName))
                LogName = "Application";

            try
            {
                // Writes under the source name. A source that cannot be written or registered, for
                // example without admin rights, makes this return false instead of throwing.
                if (!CheckOrCreateEventSource(AppName, LogName))
                    return false;
                EventLog.WriteEntry(AppName, Entry,EventType, eventId);
                return true;
            }
            catch (Exception Ex)
            {
                Trace.WriteLine("Error in CError.WriteToEventLog: " + Ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true if the source already exists or was created. Every exception is traced and
        /// counted as not existing.
        /// </summary>
        private bool CheckOrCreateEventSource(string appName, string logName)
        {
            bool bExists = false;
            try
            {
                if (EventLog.SourceExists(appName))
                {
                    bExists = true;
                }
            }
            catch (Exception Ex)
            {
                Trace.WriteLine("Error in CError.WriteToEventLog: " + Ex.ToString());
            }
            if (!bExists)
            {
                try
                {
                    EventLog.CreateEventSource(appName, logName);
                    bExists = true;
                }
                catch (Exception Ex)
                {
                    Trace.WriteLine("Error in CError.WriteToEventLog: " + Ex.ToString());
                }
            }
            return bExists;
        }

        private string GetInformationFromEx(Exception ex)
        {
            if (ex != null)
            {
                StringBuilder sbMessage = new StringBuilder();
                Exception currException = ex;
                int level = 1;
                while (currException != null)
                {
                    if (!string.IsNullOrEmpty(currException.Message))
                    {
                        sbMessage.Append(string.Format("ExeptionLev-{0}: ", level));
                        sbMessage.Append(currException.Message);
                        sbMessage.Append(Environment.NewLine);
                    }
                    level = level + 1;
                    currException = currException.InnerException;
                    // level starts at 1 and rises after each exception, so at most 20 exceptions
                    // in the chain are examined.
                    if (level > 20) break;
                }

                // Only the outermost exception's stack trace is written.
                if (!string.IsNullOrEmpty(ex.StackTrace))
                {
                    sbMessage.Append(Environment.NewLine);
                    sbMessage.Append(Environment.NewLine);
                    sbMessage.Append("Stack trace:");
                    sbMessage.Append(ex.StackTrace);
                }

                return sbMessage.ToString();
            }
            return string.Empty;
        }
        #endregion
    }
}
