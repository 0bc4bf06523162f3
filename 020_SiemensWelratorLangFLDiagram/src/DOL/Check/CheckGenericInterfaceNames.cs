namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check {
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Class which finds parameter names that occur more than once in a parameter list.
    /// </summary>
    internal class CheckGenericInterfaceNames {
        /// <summary>
        /// Create a new CheckGenericInterfaceNames instance
        /// </summary>
        public CheckGenericInterfaceNames() {
        }

        /// <summary>
        /// Checks array of Parameter. Builds a list of Strings of names which exist multiple times as a parameter
        /// </summary>
        /// <param name="parameterListToCheck">the parameters to check</param>
        /// <returns>lower case names of the parameters which exist multiple times</returns>
        /// <remarks>
        /// HINT: If the same parameter exists multiple times and one parameter is a bool, a "(TIC)33" error will occur.
        /// </remarks>
        public IList<string> Check(ILibraryParameterInfo[] parameterListToCheck) {
            IList<string> paramMultipleExisting = new List<string>();

            // Lists with fewer than two entries cannot hold duplicates, so they return an empty
            // list. A null list also returns an empty list.
            if(parameterListToCheck != null && parameterListToCheck.Length > 1) {
                var seenParameterNames = new HashSet<string>();

                foreach(ILibraryParameterInfo libParam in parameterListToCheck) {
                    string name = libParam.Name;

                    // Names are compared without case. Null or empty names are kept as they are,
                    // so two empty names are reported as a duplicate with an empty name.
                    if(!string.IsNullOrEmpty(name)) {
                        name = name.ToLowerInvariant();
                    }

                    if(seenParameterNames.Contains(name)) {
                        // Each duplicated name is reported once, however often it occurs.
                        if(!paramMultipleExisting.Contains(name)) {
                            paramMultipleExisting.Add(name);
                        }
                    }
                    else {
                        seenParameterNames.Add(name);
                    }
                }
            }

            return paramMultipleExisting;
        }
    }
}
