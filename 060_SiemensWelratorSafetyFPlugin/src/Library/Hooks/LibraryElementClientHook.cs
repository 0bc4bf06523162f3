#region

using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Hooks
{
    /// <summary>
    /// The main entry point for F plug-in library element client hook.
    /// </summary>
    internal class LibraryElementClientHook : AbstractDlc, ILibraryElementClientHook, ILibXmlAdjusting, IClientExtensionDataService
    #region Implements ILibraryElementClientHook

    {
        /// <summary>
        /// Set only in OnPostAttach; every interface member forwards to it, so calls made before
        /// attach fail with a null reference.
        /// </summary>
        private ILibraryElementClientHook m_LibraryElementClientHook;

        private LibraryElementClientHook()
        {
        }

        #region Interface implementation

        /// <summary>
        ///   Called before a library is handled over to the external module.
        ///   The referred CodeBlock must <b>not</b> be changed by this method!
        /// </summary>
        /// <param name="versionGuid">The version GUID to be put into the exported block XML.</param>
        /// <param name="codeBlock">The CodeBlock that will be exported.</param>
        public void Prepare(Guid versionGuid, ICoreObject codeBlock)
        {
            // Delegates unchanged; the delegate is bound to the same rule of leaving the code
            // block unmodified.
            m_LibraryElementClientHook.Prepare(versionGuid, codeBlock);
        }

        /// <summary>
        ///   Immediately called after the library was exported.
        /// </summary>
        /// <param name="codeBlock">The CodeBlock that triggered the export.</param>
        public void Recover(ICoreObject codeBlock)
        {
            m_LibraryElementClientHook.Recover(codeBlock);
        }

        public CoreXmlBlob AdjustLibXml(CoreXmlBlob libraryXmlBlob, IEnumerable<ICoreObject> blocksOfParts)
        {
            // The cast assumes the delegate also implements ILibXmlAdjusting;
            // EnabledLibraryClientHook must keep doing so or this throws InvalidCastException.
            return ((ILibXmlAdjusting)m_LibraryElementClientHook).AdjustLibXml(libraryXmlBlob, blocksOfParts);
        }

        public IEnumerable<string> GetAdditionalClientExtensionDataDlcs(ICoreObject codeBlock)
        {
            // Same cast assumption as AdjustLibXml, here for IClientExtensionDataService.
            return ((IClientExtensionDataService)m_LibraryElementClientHook).GetAdditionalClientExtensionDataDlcs(codeBlock);
        }

        protected override void OnPostAttach()
        {
            InitializeEnabledClientCompileService();
        }

        private void InitializeEnabledClientCompileService()
        {
            // Registrations must come before the Resolve calls below, which depend on them.
            Register<IFailsafeCodedProtection>(Interface.Dlcs.CodedProtection);
            Register<ICommandProcessor>(Interface.Dlcs.CommandProcessor);
            Register<IPluginFomFactory, PluginFomFactory>();
            Register<ILibraryCodedProtectionFactory, LibraryCodedProtectionFactory>();
            Register<ISupplementCachingFailsafeObjectFactory, SupplementCachingFailsafeObjectFactory>();

            RegisterFomPackage(Resolve<IFailsafeCodedProtection>().CreateCodedProtectionFomPackage());
            RegisterFomPackage(Resolve<IPluginFomFactory>().CreatePluginFomPackage());

            // The creation mode is read once at attach, so a later change of the working context
            // is not seen by this instance.
            m_LibraryElementClientHook = new EnabledLibraryClientHook(
                Resolve<ILibraryCodedProtectionFactory>(),
                Resolve<ICommandProcessor>(),
                Resolve<ISupplementCachingFailsafeObjectFactory>(),
                ServiceContainer.WorkingContext.GetLibraryCreationMode());
        }
        #endregion
    }
    #endregion
}
