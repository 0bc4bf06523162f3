using System.Collections.Generic;
using System.Resources;
using System.Security.Permissions;

namespace Siemens.Welrator.Rse.Interfaces
{
    /// <summary>
    /// Provides parameterized messages to all libraries of the RSE namespace.
    /// </summary>
    public static class OutputMessageProvider
    {
        /// <summary>
        /// Format argument {0} is the full name of the interface the created object failed to
        /// implement.
        /// </summary>
        private static string s_InterfaceInstanceNotCreated = "{0} instance could not be created.";
        /// <summary>
        /// void {0}: Interfacename which could not be created
        /// </summary>
        public static string InterfaceInstanceNotCreated
        {
            get
            {
                return s_InterfaceInstanceNotCreated;
            }
        }

        /// <summary>
        /// Format argument {0} is the comma-separated list of requested interface full names. Both
        /// texts are formatted with the invariant culture.
        /// </summary>
        private static string s_NoInstanceCreatedForGivenInterfaces = "An instance for the requested interfaces '{0}' is not created.";
        /// <summary>
        /// void {0}: List of interfaces, where no instance was created
        /// </summary>
        public static string NoInstanceCreatedForGivenInterfaces
        {
            get
            {
                return s_NoInstanceCreatedForGivenInterfaces;
            }
        }
    }
}
