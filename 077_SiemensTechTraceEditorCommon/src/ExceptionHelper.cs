using System;
using System.Configuration;
using Siemens.Automation.Diagnostics.Client;

namespace Siemens.TechTrace.Editor.Common
{
    /// <summary>
    /// Collection of helper methods for exception handling.
    /// </summary>
    internal static class ExceptionHelper
    {
        /// <summary>
        /// These flags start unset and are filled from the app settings by Init on first access.
        /// </summary>
        private static bool s_RethrowExceptions;
        private static bool s_ExitOnFatalError;
        private static bool s_IsAppSettingRead;

        /// <summary>
        /// If true, exceptions passed to <see cref="DefaultErrorHandling"/> are rethrown
        /// as <see cref="TechTraceException"/>. 
        /// If false, a crash report is generated for them.
        /// The value can also be enabled with the value "enabled" in the application settings.
        /// </summary>
        public static bool RethrowExceptions
        {
            get
            {
                Init();

                return s_RethrowExceptions;
            }
            set
            {
                // Init runs before the assignment so that a later first read cannot overwrite a
                // value set in code with the configured one.
                Init();

                s_RethrowExceptions = value;
            }
        }

        /// <summary>
        /// If true the exit call after exceptions is on.
        /// </summary>
        private static bool DoExitOnException
        {
            get
            {
                Init();

                return s_ExitOnFatalError;
            }
        }

        /// <summary>
        /// Called when an not expected exceptions is catched. 
        /// <see cref="RethrowExceptions"/>
        /// </summary>
        /// <param name="ex">The catched exception.</param>
        public static void DefaultErrorHandling(Exception ex)
        {
            // With RethrowExceptions set, this method never returns normally; otherwise it writes
            // a crash report and the process keeps running.
            ThrowIfNull(ex, "ex");

            if (RethrowExceptions)
            {
                Rethrow(ex);
            }
            else
            {
                DiagnosticServices.GenerateCrashReport(ex);
            }
        }

        /// <summary>
        /// Rethrows given execption in new exception
        /// </summary>
        /// <param name="ex">The exception to rethrow.</param>
        public static void Rethrow(Exception ex)
        {
            ThrowIfNull(ex, "ex");
            // The message gets a "[Rethrow] " prefix, and the original exception becomes the inner
            // exception so its stack trace is kept.
            Rethrow("[Rethrow] " + ex.Message, ex);
        }

        /// <summary>
        /// Rethrows given execption in new exception
        /// </summary>
        /// <param name="message">The message of the rethrow exception.</param>
        /// <param name="ex">The exception to rethrow.</param>
        public static void Rethrow(string message, Exception ex)
        {
            throw new TechTraceException(message, ex);
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> if <paramref name="arg"/> is null.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="argName"></param>
        public static void ThrowIfNull(object arg, string argName)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(argName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentException"/>, if <paramref name="arg1"/> and <paramref name="arg2"/> are equal.
        /// Also throws, if both arguments are null.
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="argName"></param>
        public static void ThrowIfEqual(object arg1, object arg2, string argName)
        {
            // Null-safe equality: Equals is called only when both arguments are non-null, and two
            // nulls count as equal, so they throw here.
            if ((arg1 != null) && (arg2 != null))
            {
                if (arg1.Equals(arg2))
                {
                    throw new ArgumentException(argName);
                }
            }
            else if (arg1 == arg2) // both null
            {
                throw new ArgumentException(argName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentException"/>, if <paramref name="arg1"/> and <paramref name="arg2"/> are not equal.
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="argName"></param>
        public static void ThrowIfNotEqual(object arg1, object arg2, string argName)
        {
            // Exactly one null argument counts as not equal and throws, while two nulls pass.
            if ((arg1 != null) && (arg2 != null))
            {
                if (!arg1.Equals(arg2))
                {
                    throw new ArgumentException(argName);
                }
            }
            else if (arg1 != arg2) // not both null
            {
                throw new ArgumentException(argName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentException"/>, if the argument is an empty string ("").
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="argName"></param>
        public static void ThrowIfEmpty(string arg, string argName)
        {
            // Null is rejected with ArgumentNullException before the length check; whitespace-only
            // strings pass.
            ThrowIfNull(arg, argName);

            if (arg.Length == 0)
            {
                throw new ArgumentException("Argument must not be empty", argName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentException"/>, if the argument Guid.Empty.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="argName"></param>
        public static void ThrowIfEmpty(Guid arg, string argName)
        {
            if (arg == Guid.Empty)
            {
                throw new ArgumentException("Argument must not be empty", argName);
            }
        }

        /// <summary>
        /// Generates a crash report and exits the program with code 255 if
        /// the DoExitOnException option is set to true (default).
        /// </summary>
        /// <param name="ex">The exception for which the crash report is generated.</param>
        public static void ExitOnFatalError(Exception ex)
        {
            // The crash report is always written. The exit code 255 follows only if exiting has
            // not been disabled in the configuration.
            DiagnosticServices.GenerateCrashReport(ex);
            if (DoExitOnException)
            {
                System.Environment.Exit(255);
            }
        }

        /// <summary>
        /// Reads the configuration app settings.
        /// </summary>
        private static void Init()
        {
            // read settings only once
            if (s_IsAppSettingRead)
            {
                return;
            }
            // The flag is set before the settings are read, so even if reading throws, the
            // settings are not read again and the defaults stay.
            s_IsAppSettingRead = true;

            // Exiting on fatal error is on by default and is turned off only by an explicit
            // "disabled" setting, while rethrowing is off by default and needs "enabled". Both
            // comparisons ignore case.
            s_ExitOnFatalError = true;

            string val = ConfigurationManager.AppSettings.Get(AppSettings.RethrowExceptions);

            if ((val != null) && (0 == string.Compare("enabled", val, StringComparison.OrdinalIgnoreCase)))
            {
                s_RethrowExceptions = true;
            }

            val = ConfigurationManager.AppSettings.Get(AppSettings.DoExit);
            if ((val != null) && (0 == string.Compare("disabled", val, StringComparison.OrdinalIgnoreCase)))
            {
                s_ExitOnFatalError = false;
            }
        }
    }
}
