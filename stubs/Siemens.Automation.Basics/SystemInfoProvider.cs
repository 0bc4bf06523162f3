// Stands in for the host framework's Siemens.Automation.Basics provider of facts about the system the program runs on.
using System;

namespace Siemens.Automation.Basics
{
    public static class SystemInfoProvider
    {
        /// <summary>The name of the user the program runs for.</summary>
        public static string GetUserName()
        {
            return Environment.UserName;
        }
    }
}
