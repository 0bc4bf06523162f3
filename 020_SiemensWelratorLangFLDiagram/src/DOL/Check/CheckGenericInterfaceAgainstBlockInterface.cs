namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using IdentManager.DOLExternal.Ident;
    using NetElement;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Class which checks whether an internal interface of a block matches the "outside" calling interface.
    /// Used to check whether pou passed as an (moveable) argument matches the expected interface.
    /// </summary>
    /// <remarks>Necessary because singlePartCheck/parameterCheck doesn't treat numbered parameters against non-numbered parameters correctly.</remarks>
    internal class CheckGenericInterfaceAgainstBlockInterface {
        /// <summary>
        /// Create a new CheckGenericInterfaceAgainstBlockInterface instance
        /// </summary>
        public CheckGenericInterfaceAgainstBlockInterface() {
        }

        /// <summary>
        /// Get the interface parameters of a block.
        /// </summary>
        /// <param name="blockInterfaceInfo">the interface of the called blocks</param>
        /// <returns>list of parameter names</returns>
        private static IList<string> GetBlockInterfaceParameterNames(IBlockInterfaceInfo blockInterfaceInfo) {
            // The GenericName of each block parameter is used when set, otherwise its Name. All
            // names are lower-cased so that matching ignores case.
            var parameterNames = new List<string>();
            foreach(IBlockParameterInfo param in blockInterfaceInfo.BlockParameterInfos) {
                string name = param.GenericName;
                if(string.IsNullOrEmpty(name)) {
                    name = param.Name;
                }

                parameterNames.Add(name.ToLowerInvariant());
            }

            return parameterNames;
        }

        /// <summary>
        /// Get the inferface parameters of an FC/SFC lib element.
        /// </summary>
        /// <param name="genericInterface">the ILibElement</param>
        /// <param name="callInfo">optional ICallInfo, only for CachedLibElement to resolver TemplateReferenceCardinality</param>
        /// <returns>list of parameter</returns>
        private static IList<string> GetGenericINterfaceParameterNames(IInstruction genericInterface, ICallInfo callInfo) {
            var parameterNames = new List<string>();

            foreach(ILibraryParameterInfo param in genericInterface.LibraryParameterInfo) {
                // A parameter without a cardinality reference adds exactly one name. A parameter
                // with one adds the names name1 to nameN. For example, "IN" with a cardinality of
                // 3 gives in1, in2 and in3.
                if(string.IsNullOrEmpty(param.TemplateReferenceCardinality)) {
                    // this is a single un-numbered parameter
                    parameterNames.Add(param.Name.ToLowerInvariant());
                }
                else {
                    int maxCount;

                    // resolve the template reference cardinality
                    if(callInfo != null && callInfo.TemplateCardinality != null) {
                        callInfo.TemplateCardinality.TryGetValue(param.TemplateReferenceCardinality, out maxCount);
                    }
                    else {
                        maxCount = genericInterface.LibraryElementServices.GetTemplateCardinality(param.TemplateReferenceCardinality, "Siemens.Welrator.IECPL");
                    }

                    // assume varargs count starts at 1
                    var minCount = 1;

                    // if we got a wildcard which tells us the var parameters min/maxImageCount is not fixed or count of var parameters
                    // can't be determined, we can't check the size, will be createable ... just better don't check it
                    if(minCount != -1 && maxCount != -1) {
                        // A cardinality of exactly 1 keeps the plain name with no number suffix.
                        if(minCount == 1 && maxCount == 1) {
                            // this is a single numbered parameter
                            parameterNames.Add(param.Name.ToLowerInvariant());
                        }
                        else {
                            // create a list of numbered parameters
                            for(int i = minCount; i <= maxCount; i++) {
                                parameterNames.Add(param.Name.ToLowerInvariant() + i);
                            }
                        }
                    }
                    else {
                        continue;
                    }
                }
            }

            return parameterNames;
        }

        /// <summary>
        /// Check if the interface of a block matches the generic interface of the instruction that created the object.
        /// </summary>
        /// <param name="genericInterface">the ILibElement</param>
        /// <param name="blockInterfaceInfo">the interface of the called blocks</param>
        /// <param name="callInfo">the ICallInfo</param>
        public void Check(IInstruction genericInterface, IBlockInterfaceInfo blockInterfaceInfo, ICallInfo callInfo) {
            // callInfo may be null, and then the cardinality comes from the library services.
            if(genericInterface == null) throw new ArgumentNullException(nameof(genericInterface));
            if(blockInterfaceInfo == null) throw new ArgumentNullException(nameof(blockInterfaceInfo));

            var variablePartNames = GetGenericINterfaceParameterNames(genericInterface, callInfo);
            var blockInterfaceNames = GetBlockInterfaceParameterNames(blockInterfaceInfo);

            var error = new StringBuilder();
            // Only one direction is checked. Generic names missing from the block cause the error,
            // but extra block parameters are allowed. All misses are gathered into one exception,
            // one per line.
            foreach(string param in variablePartNames) {
                if(!blockInterfaceNames.Contains(param)) {
                    if(error.Length != 0) {
                        error.AppendLine();
                    }

                    // The cast assumes every IInstruction passed here also implements IIdent.
                    error.AppendFormat("Generic interface parameter {0} does not exist in the interface of the callee. In lib element: {1}", param, genericInterface.Name);
                }
            }

            if(error.Length != 0) {
                throw new PartException(error.ToString());
            }
        }
    }
}
