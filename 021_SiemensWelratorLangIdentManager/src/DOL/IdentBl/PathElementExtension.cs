/*
 * Classifies a path element's indices as absent, all constant or partly variable. It resolves each
 * index ref id through the ident manager and tests the resolved ident for IConstant.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.IdentManager;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	internal static class PathElementExtension
    {
        /// <summary>
        /// Returns Variable at the first index whose ident is not a constant, so constant then
        /// variable gives Variable. An index id the manager cannot resolve throws
        /// IdentManagerException.
        /// </summary>
        public static HasIndex GetTypeOfIndex (this PathElement pathElement, IBaseIdentManager baseIdentManager) {
			if (pathElement.Indices.IsNullOrEmpty()) {
				return HasIndex.No;
			} else {
                foreach (int elem in pathElement.Indices) {
                    if (IndexIdentIsNoConstant (GetIndexIdent (baseIdentManager, elem))) {
						return HasIndex.Variable;
					}
				}
				return HasIndex.Constant;
			}
		}

        /// <summary>
        /// Any ident not implementing IConstant counts as variable.
        /// </summary>
        private static bool IndexIdentIsNoConstant (IIdent indexIdent) {
            return (indexIdent as IConstant) == null;
        }

        private static IIdent GetIndexIdent (IBaseIdentManager baseIdentManager, int refId) {
            var ident = baseIdentManager.Get (refId);
            if (ident == null)
                throw new IdentManagerException ("Index ident not found.");
            return ident;
        }
	}
}
