using System;

namespace Intuit.Jalrato.Foundations.Primary.Logging
{
    /// <summary>
    /// Hands out loggers.
    /// </summary>
    public static class SpcfLogManager
    {
        /// <summary>
        /// The logger named after the given type.
        /// </summary>
        public static SpcfLogger GetLogger(Type type)
        {
            return new SpcfLogger(type.FullName);
        }
    }

    /// <summary>
    /// Writes lines "LEVEL LoggerName - message" to standard error. Debug lines are written only while the
    /// environment variable SPCF_LOG_LEVEL is DEBUG.
    /// </summary>
    public sealed class SpcfLogger
    {
        private readonly string mName;

        internal SpcfLogger(string name)
        {
            mName = name;
        }

        /// <summary>
        /// True while SPCF_LOG_LEVEL is DEBUG.
        /// </summary>
        public bool IsDebugEnabled()
        {
            return "DEBUG".Equals(Environment.GetEnvironmentVariable("SPCF_LOG_LEVEL"));
        }

        /// <summary>
        /// Writes a debug line when debug is enabled.
        /// </summary>
        public void Debug(string message)
        {
            if (IsDebugEnabled())
            {
                Write("DEBUG", message);
            }
        }

        /// <summary>
        /// Writes an information line.
        /// </summary>
        public void Info(string message)
        {
            Write("INFO", message);
        }

        /// <summary>
        /// Writes an error line.
        /// </summary>
        public void Error(string message)
        {
            Write("ERROR", message);
        }

        private void Write(string level, string message)
        {
            Console.Error.WriteLine(level + " " + mName + " - " + message);
        }
    }
}
