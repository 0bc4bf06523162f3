/*
 * Classifies a working context by comparing its Scope string with fixed scope names; each public
 * check passes one name to IsScope.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Online
{
    internal static class WorkingContextScope
    {
        const string Project = "Project";
        const string OnlineProject = "OnlineProject";
        const string CardReader = "CardReader";
        const string LifeList = "LifeList";


        /// <summary>
        /// Reads context.Scope without a null check, so callers must pass a non-null context.
        /// </summary>
        private static bool IsScope(IWorkingContext context, string scope)
        {
            // The comparison is case-sensitive, so a Scope of "onlineproject" does not match
            // OnlineProject.
            return String.Equals(context.Scope, scope, StringComparison.InvariantCulture);
        }
        public static bool IsOnlineProject(IWorkingContext context)
        {
            return IsScope(context, WorkingContextScope.OnlineProject);
        }
        public static bool IsCardReader(IWorkingContext context)
        {
            return IsScope(context, CardReader);
        }
        public static bool IsLifeList(IWorkingContext context)
        {
            return IsScope(context, LifeList);
        }
    }
}
