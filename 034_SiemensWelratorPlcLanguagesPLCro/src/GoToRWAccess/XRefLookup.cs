/*
 * Finds where an identifier is accessed and returns one location to go to: the ident's context
 * object seeds a LookupHelper, whose usages, filtered by the access kinds, are counted. One usage
 * is returned directly, several open a dialog for the user to pick from, and none or a cancelled
 * dialog yield a failed result. The nested Dlc builds the implementation with its own working
 * context and forwards calls to it, and XRefLookupResult carries the outcome.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess {
    internal class XRefLookup : IXRefLookup {
        private readonly IWorkingContext m_WorkingContext;

        internal XRefLookup(IWorkingContext workingContext) {
            m_WorkingContext = workingContext;
        }

        public IXRefLookupResult FindUsage(IIdent ident, params CrossRefAccessKind[] accessKind) {
            if (ident == null) {
                throw new ArgumentNullException("ident");
            }

            //Get the BlockIfc of the program where we have triggered the Lookup
            var contextObject = ident.IdentManager.ExternalContext.ContextObject.GetTarget();
            var handler = new LookupHelper(contextObject);
            // Materialised so the count and the first item come from one enumeration.
            var resultSet = handler.FindUsages(ident, accessKind).ToList();

            // single result can be used
            if (resultSet.Count == 1) {
                // The container is derived from the usage's referencer, while the location comes
                // from the usage itself.
                var container = IecplUtilities.GetIECPLObject(resultSet[0].Referencer);
                var location = resultSet[0].IdentXRefLocation;
                return XRefLookupResult.Succeeded(container, location);
            }

            // multiple results require the user to choose 
            if (resultSet.Count > 1) {
                // The using block disposes the dialog whether or not a choice was made.
                using (var dlg = new RWAccessDialog(m_WorkingContext, resultSet)) {
                    var dialogResult = dlg.ShowDialog();
                    // Both OK and a chosen target are needed; the container then comes from the
                    // dialog's final object rather than the target's referencer.
                    if (dialogResult == System.Windows.Forms.DialogResult.OK && dlg.FinalGoto != null) {
                        var container = IecplUtilities.GetIECPLObject(dlg.FinalObject);
                        var location = dlg.FinalGoto.IdentXRefLocation;
                        return XRefLookupResult.Succeeded(container, location);
                    }
                }
            }

            // Reached for zero usages, or for a dialog closed without a choice.
            return XRefLookupResult.Failed();
        }

        private class Dlc : ProxyDlcBase<XRefLookup>, IXRefLookup {
            protected override XRefLookup CreateImplementation() {
                return new XRefLookup(WorkingContext);
            }

            IXRefLookupResult IXRefLookup.FindUsage(IIdent ident, params CrossRefAccessKind[] accessKind) {
                return Implementation.FindUsage(ident, accessKind);
            }
        }
    }

    internal class XRefLookupResult : IXRefLookupResult {
        private readonly bool m_Success;
        private readonly IIECPLObject m_Container;
        private readonly CrossRefLocation m_Location;

        public bool Success => m_Success;
        public IIECPLObject Container => m_Container;
        public CrossRefLocation Location => m_Location;

        private XRefLookupResult(bool success, IIECPLObject container, CrossRefLocation location) {
            m_Success = success;
            m_Container = container;
            m_Location = location;
        }

        public static XRefLookupResult Succeeded(IIECPLObject container, CrossRefLocation location) {
            return new XRefLookupResult(true, container, location);
        }

        public static XRefLookupResult Failed() {
            // A failed result has no container and a default location, so Success is its only
            // meaningful field.
            return new XRefLookupResult(false, null, default(CrossRefLocation));
        }
    }
}
