/*
 * Writes formatted messages to System.Diagnostics.Trace under a named log and drops messages whose
 * level is less severe than the log's SeverityLevel. Each line is prefixed with a time from
 * TimeSystem. When the static ShowElapsedTime is set, that time is the seconds since TimeSystem's
 * reference start; otherwise it is the current local time. The Exception overloads combine the
 * exception text and an extra formatted message into one entry, at Critical unless a level is
 * given.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace SelbeVan.Common
{
    public class Log
    {
        /// <summary>
        /// Lower numbers are more severe. WriteMessage compares these values, so new levels must
        /// keep this ordering.
        /// </summary>
        public enum Severity
        {
            Critical = 0,
            Error = 1,
            Warning = 2,
            Info = 3,
            Verbose = 4
        }

        public string Name { get; private set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// Neither constructor sets this, so it starts at Critical (0) and only Critical messages
        /// are written until it is raised.
        /// </summary>
        public Severity SeverityLevel { get; set; }

        public static bool ShowElapsedTime { get; set; }
        public string CurrentTimeString
        {
            get
            {
                if (Log.ShowElapsedTime)
                {
                    // The int cast truncates to whole milliseconds before dividing; for example,
                    // 1234.7 ms becomes 1234 and prints as "1.23".
                    float seconds = (int)TimeSystem.ElapsedTime.TotalMilliseconds / 1000f;

                    return string.Format(CultureInfo.InvariantCulture, "{0:0.00}", seconds);
                }
                else
                    return TimeSystem.Now.ToString(CultureInfo.InvariantCulture);
            }
        }

        public Log(string name)
            : this(name, name)
        { }

        public Log(string name, string displayName)
        {
            this.Name = name;
            this.DisplayName = displayName;
        }

        public void Exception(Exception ex)
        {
            this.Exception(ex, string.Empty);
        }

        public void Exception(Exception ex, string format, params object[] args)
        {
            this.Exception(ex, Severity.Critical, format, args);
        }

        public void Exception(Exception ex, Severity level, string format, params object[] args)
        {
            // Passing the combined text as the argument to "{0}" keeps braces inside the exception
            // text from being read as format items.
            this.WriteMessage(
                level,
                "{0}",
                string.Format("Exception: {0}\n{1}", ex.ToString(), string.Format(format, args))
            );
        }

        public void Critical(string format, params object[] args)
        {
            this.WriteMessage(Severity.Critical, format, args);
        }

        public void Error(string format, params object[] args)
        {
            this.WriteMessage(Severity.Error, format, args);
        }

        public void Warning(string format, params object[] args)
        {
            this.WriteMessage(Severity.Warning, format, args);
        }

        public void Info(string format, params object[] args)
        {
            this.WriteMessage(Severity.Info, format, args);
        }

        public void Verbose(string format, params object[] args)
        {
            this.WriteMessage(Severity.Verbose, format, args);
        }

        public void WriteMessage(Severity level, string format, params object[] args)
        {
            // Example: with SeverityLevel Warning (2), an Error (1) message is written and an Info
            // (3) message is dropped.
            if (level <= this.SeverityLevel)
            {
                Trace.WriteLine(
                    string.Format(
                        "{0} [{1}:{2}] - {3}",
                        this.CurrentTimeString,
                        this.DisplayName,
                        level,
                        string.Format(CultureInfo.InvariantCulture, format, args)
                        )
                    );
            }
        }
    }
}
