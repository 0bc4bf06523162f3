/*
 * Builds the library-version data source for a code block. The factory checks its inputs and
 * accepts only the UsedLibraryVersions fingerprint id. UsedLibraryVersionInfoProvider then gathers
 * type/version pairs from two places: first the instructions found by the block's ident manager,
 * then the external library block references of its block interface. The pairs are produced
 * lazily, so both queries run only when the data source enumerates them. Duplicates between the
 * two places are left for the data source to remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.DataModel.Interfaces;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint
{
    /// <summary>
    /// FingerprintDataSourceFactory that creates Fingerprint of library versions used in PLC program.
    /// </summary>
    internal class LibraryVersionsFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
    {
        private static readonly FingerprintId s_UsedLibraryVersionsFingerprintId = new FingerprintId("UsedLibraryVersions");

        #region Interface IFingerprintDataSourceFactory
        IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
        {
            if (computationContext == null)
                throw new ArgumentNullException("computationContext");
            ICoreObject coreObject = configurationData.RawObject as ICoreObject;
            if (coreObject == null)
                throw new ArgumentException("Unexpected RawObject (not an ICoreObject)", "configurationData");

            // Any other fingerprint id is rejected below with an ArgumentException that names its
            // configuration name, so this factory serves exactly one id.
            if (computationContext.FingerprintId == s_UsedLibraryVersionsFingerprintId)
            {
                return new LibraryVersionsFingerprintDataSource(new UsedLibraryVersionInfoProvider(coreObject).UsedLibraryVersionsByAllPartners());
            }
            throw new ArgumentException("Not configured to provide data-source for FingerprintId: "+FingerprintId.GetConfigurationName(computationContext.FingerprintId), "computationContext");
        }
        #endregion
    }

    internal class UsedLibraryVersionInfoProvider
    {
        private readonly ICoreObject m_CoreObject;

        public UsedLibraryVersionInfoProvider(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }

        public IEnumerable<UsedLibraryVersionInfo> UsedLibraryVersionsByAllPartners()
        {
            // ToList drains each source completely before the first pair is handed on. This
            // releases the ident manager registration before the caller sees any result. Ident
            // manager pairs always come before block interface pairs.
            foreach (var libraryVersionInfo in UsedLibraryVersionsByIdentManager(m_CoreObject).ToList())
            {
                yield return libraryVersionInfo;
            }
            foreach (var libraryVersionInfo in UsedLibraryVersionsByBlockInterface(m_CoreObject).ToList())
            {
                yield return libraryVersionInfo;
            }
        }

        private static IEnumerable<UsedLibraryVersionInfo> UsedLibraryVersionsByIdentManager(ICoreObject usedByObject)
        {
            // The cast throws InvalidCastException if the business-logic block returned for the
            // core object is not an IIECPLObject.
            IIECPLObject iecplObject = (IIECPLObject)PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(usedByObject) ;
            Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManagerExternal = iecplObject.IdentManager;
            // The registration stays active while the instructions are enumerated and is disposed
            // when this iterator finishes or is disposed.
            using (identManagerExternal.Register(Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.NEW))
            {
                var instructions = identManagerExternal.GetIdentsByType(typeof(IInstruction), true, IdentSearchMode.AllParents).Cast<IInstruction>();
                foreach (var libraryVersionInfo in from version in instructions select UsedLibraryVersionInfo.CreateInstance(version))
                {
                    yield return libraryVersionInfo;
                }
            }
        }

        private static IEnumerable<UsedLibraryVersionInfo> UsedLibraryVersionsByBlockInterface(ICoreObject usedByObject)
        {
            var iBlockInterfaceInternal = Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetBlockInterfaceInternal(usedByObject);
            // A block without a block interface contributes no pairs instead of failing.
            if (iBlockInterfaceInternal == null)
            {
                return Enumerable.Empty<UsedLibraryVersionInfo>();
            }
            return iBlockInterfaceInternal.GetExternalLibBlockRefs().Select(libBlockRef => new UsedLibraryVersionInfo((Guid)libBlockRef.InstrTypeGuid, (Guid)libBlockRef.VersionGuid));
        }

    }
}
