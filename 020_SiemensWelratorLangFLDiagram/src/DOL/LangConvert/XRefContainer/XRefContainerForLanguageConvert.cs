using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer
{
    /// <summary>
    /// Collects pending usage changes per ident and applies them in one pass. Entries are keyed by
    /// the ident's RefId, so every call for the same ident goes into one XRefChangeContainer.
    /// </summary>
    internal class XRefContainerForLanguageConvert : IXRefContainerForLanguageConvert
    {
        #region private members

        private IDictionary<int, ChangeContainer.XRefChangeContainer> m_ChangeList = new Dictionary<int, ChangeContainer.XRefChangeContainer>();

        private ICompileUnit m_CompileUnit = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XRefContainerForLanguageConvert"/> class.
        /// </summary>
        /// <param name="compileUnit">the current compile unit</param>
        /// <param name="identInfo">interface for ident xref information</param>
        /// <exception cref="ArgumentNullException">compileUnit is null.</exception>
        public XRefContainerForLanguageConvert(ICompileUnit compileUnit, IIdentInfo identInfo)
        {
            // identInfo is checked before compileUnit, so when both are null the exception names
            // identInfo.
            if (null == identInfo) { throw new ArgumentNullException("identInfo"); }
            if (null == compileUnit) { throw new ArgumentNullException("compileUnit"); }

            m_CompileUnit = compileUnit;

            IdentInfo = identInfo;
        }

        #endregion

        private IIdentInfo IdentInfo { get; set; }

        #region IXRefContainerForLanguageConvert Members

        /// <summary>
        /// Remembers a location to delete in the lists.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="xRefLocation">The x ref location.</param>
        public void RememberLocationToDelete(IIdent ident, CrossRefLocation xRefLocation)
        {
            //assertion
            if (null == ident) { throw new ArgumentNullException("ident"); }

            // Creates the container on first use for this RefId. Later calls for the same RefId
            // reuse it, whichever of the two remember methods comes first.
            ChangeContainer.XRefChangeContainer value;
            if (!m_ChangeList.TryGetValue(ident.RefId, out value))
            {
                value = new ChangeContainer.XRefChangeContainer(ident, IdentInfo);
                m_ChangeList.Add(ident.RefId, value);
            }

            value.RememberLocationToDelete(xRefLocation);
        }

        /// <summary>
        /// Remembers a location to delete in the lists.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="uid">The UID.</param>
        public void RememberLocationToDelete(IIdent ident, int uid)
        {
            if (null == ident) { throw new ArgumentNullException("ident"); }

            // Looks the location up only within the current compile unit. The uid must already
            // have a location there for this ident, otherwise this throws instead of remembering
            // nothing.
            CrossRefLocation? location = IdentInfo.GetXRefLocationFromIdent(ident, m_CompileUnit.RefID, uid);
            if (!location.HasValue)
            {
                throw new NetException("The specified IIdentXRefLocation does not exist.");
            }

            RememberLocationToDelete(ident, location.Value);
        }

        /// <summary>
        /// Remembers a location to add in the lists.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="xRefLocation">The x ref location.</param>
        /// <param name="callbackForReplacedTempIdents">A delegate which will be executed with a certain persistent Ident 
        /// if the temporary Ident will be replaced by a persistent one</param>
        /// <param name="templateValues">The template values</param>
        public void RememberLocationToAdd(IIdent ident, CrossRefLocation xRefLocation, CallbackForReplacedTempIdents callbackForReplacedTempIdents = null, IList<TemplateValue> templateValues = null)
        {
            if (null == ident) { throw new ArgumentNullException("ident"); }

            ChangeContainer.XRefChangeContainer value;
            if (!m_ChangeList.TryGetValue(ident.RefId, out value))
            {
                value = new ChangeContainer.XRefChangeContainer(ident, IdentInfo);
                m_ChangeList.Add(ident.RefId, value);
            }

            value.RememberLocationToAdd(xRefLocation, callbackForReplacedTempIdents, templateValues);
        }

        /// <summary>
        /// Applies the x ref location changes.
        /// </summary>
        public void ApplyXRefLocationChanges()
        {
            // The null-conditional chain lets the manager be read before the checks below. The
            // checks then report which link was missing or whether the cast to IIdentManager
            // failed.
            var identManager = (IIdentManager)(m_CompileUnit?.Parent?.IdentManager);
            if (m_CompileUnit == null)
            {
                throw new InvalidOperationException("compileUnit is null");
            }
            if (m_CompileUnit.Parent == null)
            {
                throw new InvalidOperationException("the compileUnit parameter does not have a parent");
            }
            if (identManager == null)
            {
                throw new InvalidOperationException("the compileUnit.Parent.IdentManager property is not of type IIdentManager");
            }

            // Pins the persistent idents for the whole apply. Deletes run before adds, so an ident
            // whose only location is being moved is not dropped between the two steps. The pin is
            // released even if a step throws.
            using (new PinIdentsWithTempXRefLocation(IdentInfo, m_CompileUnit.RefID, GetIdentsToPin()))
            {
                // This must run first: it resolves idents created from a bare RefId and hands the
                // ident manager to each container, which the temporary-ident conversion in
                // ApplyAddLists needs.
                PrepareXRefChangeContainers(identManager);

                ApplyDeleteLists();

                ApplyAddLists();

                // Pending changes are cleared only after both lists applied without an exception.
                // After a failure they stay in the list.
                m_ChangeList.Clear();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets identents, which are referenced with temp xref locations
        /// </summary>
        /// <returns>list of identents</returns>
        private IList<IIdent> GetIdentsToPin()
        {
            IList<IIdent> retVal = new List<IIdent>();

            // Only persistent idents (RefId > 0) are pinned. Temporary ones are converted during
            // the add step. The Contains check keeps each ident in the list once.
            foreach (var identToPin in m_ChangeList.Values
                                             .Select(a => a.Ident)
                                             .Where(a => (a != null) && (a.RefId > 0)))
            {
                if(!retVal.Contains(identToPin))
                {
                    retVal.Add(identToPin);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Prepares the xref change containers.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        private void PrepareXRefChangeContainers(IIdentManager identManager)
        {
            //assertion
            if (null == identManager) { throw new ArgumentNullException("identManager"); }

            foreach (ChangeContainer.XRefChangeContainer container in m_ChangeList.Values)
            {
                container.GetIdentsFromRefId(identManager);
            }
        }

        /// <summary>
        /// Applies the delete lists.
        /// </summary>
        private void ApplyDeleteLists()
        {

            foreach (ChangeContainer.XRefChangeContainer container in m_ChangeList.Values)
            {
                container.ApplyDeleteList();
            }

        }

        /// <summary>
        /// Applies the add lists.
        /// </summary>
        private void ApplyAddLists()
        {
            foreach (ChangeContainer.XRefChangeContainer container in m_ChangeList.Values)
            {
                container.ApplyAddList();
            }
        }
        #endregion
    }
}
