using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// This class implements the debug information of a FLD statement block/compile unit.
    /// </summary>
    [CoreClass(typeof (CoreXmlBlob))]
    internal class DebugUnitInformation : DebugInfoXmlAccess, IDebugUnitInformation
    {
        /// <summary>
        /// The associated compile unit.
        /// </summary>
        private readonly ICompileUnitInternal m_CompileUnit;

        /// <summary>
        /// The associated core object which contains the debug information.
        /// </summary>
        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// The debug unit supplier which is attached this instance.
        /// </summary>
        private IDebugUnitSupplier m_DebugUnitSupplier;

        /// <summary>
        /// Gets the working context associated with the FLD statement block.
        /// </summary>
        /// <value>The working context instance.</value>
        private Automation.Basics.IWorkingContext WorkingContext {
            get {
                // The parent is cast to IIECPLObject without a check, so a compile unit whose
                // parent is not one throws InvalidCastException here rather than yielding null.
                Automation.Basics.IWorkingContext workingContext = ((IIECPLObject) m_CompileUnit.Parent).GetWorkingContext();

                return workingContext;
            }
        }


        /// <summary>
        /// Gets the debug description service.
        /// </summary>
        private IDebugDescriptionService DebugDescriptionService {
            get {
                // The service is requested as ICompilerDescriptionService and then narrowed with
                // "as", so a compiler description service that lacks debug support gives null
                // instead of throwing.
                IDebugDescriptionService debugDescriptionService =
                    ((IWorkingContextServiceFacade) WorkingContextExtensionFacade.Instance).GetCommonService<ICompilerDescriptionService>(WorkingContext) as IDebugDescriptionService;

                return debugDescriptionService;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DebugUnitInformation"/> class.
        /// </summary>
        /// <param name="compileUnit">The owner compile unit.</param>
        /// <param name="debugInfoInstance">The associated core object which contains the debug information.</param>
        public DebugUnitInformation(ICompileUnitInternal compileUnit, ICoreObject debugInfoInstance)
        {
            // Only the compile unit is mandatory; debugInfoInstance may be null, in which case no
            // events are registered and the debug working context is not set.
            if (compileUnit == null) {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            //store the owner
            m_CompileUnit = compileUnit;
            m_CoreObject  = debugInfoInstance;

            // Events are registered only when a core object exists, and UnregisterEvents tolerates
            // a null object, so Dispose is valid on both paths.
            if (debugInfoInstance != null) {
                RegisterEvents();

                //store the working context since on disposed/deletion there is no parent anymore
                DebugInfoWorkingContext = debugInfoInstance.GetWorkingContext();
            }
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current structure.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current structure.
        /// </returns>
        public override String ToString()
        {
            // Example: with data present this gives "Has XML: True,
            // {Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugUnitInformation}".
            return "Has XML: " + !IsEmpty + ", {" + GetType() + "}";
        }

        #region DebugInfoXmlAccess implementation

        /// <summary>
        /// Stores the <see cref="CoreXmlBlob"/> object holding the debug information.
        /// </summary>
        /// <param name="coreXmlBlob">The new <see cref="CoreXmlBlob"/> holding the new debug information data.</param>
        protected override void StoreCoreXmlBlob(CoreXmlBlob coreXmlBlob)
        {
            // A null blob is rejected here, so clearing the debug data has to go through the
            // compile unit rather than through this store.
            if (coreXmlBlob == null) {
                throw new ArgumentNullException(nameof(coreXmlBlob));
            }

            // The blob is held by the compile unit, not by this object, so replacing this instance
            // keeps the stored data.
            m_CompileUnit.DebugData = coreXmlBlob;
        }

        /// <summary>
        /// Loads the current <see cref="CoreXmlBlob"/> object holding the debug information.
        /// </summary>
        /// <returns>Returns the debug information <see cref="CoreXmlBlob"/> or null, if not debug information is present.</returns>
        protected override CoreXmlBlob LoadCoreXmlBlob()
        {
            return m_CompileUnit.DebugData;
        }

        /// <summary>
        /// Loads the data version property of the debug information.
        /// </summary>
        /// <returns>Returns the debug information <see cref="Version"/> or null, if not debug information is present.</returns>
        protected override Version LoadDataVersion()
        {
            return m_CompileUnit.DebugDataVersion;
        }

        /// <summary>
        /// Stores the data version property of the debug information.
        /// </summary>
        /// <param name="dataVersion">The new debug data <see cref="Version"/>.</param>
        protected override void StoreDataVersion(Version dataVersion)
        {
            m_CompileUnit.DebugDataVersion = dataVersion;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Unregisters this instance for object change events.
        /// </summary>
        private void UnregisterEvents()
        {
            // Both the changed and deleted handlers are removed together, mirroring
            // RegisterEvents; leaving one attached would keep this instance reachable from the
            // core object.
            ICoreObjectEvents coreObjectEvents = m_CoreObject as ICoreObjectEvents;
            if (coreObjectEvents != null) {
                coreObjectEvents.ObjectChangedEvent -= OnDebugInformationDataChanged;
                coreObjectEvents.ObjectDeletedEvent -= OnDebugInformationDeleted;
            }
        }

        /// <summary>
        /// Registers this instance for object change events.
        /// </summary>
        private void RegisterEvents()
        {
            ICoreObjectEvents coreObjectEvents = m_CoreObject as ICoreObjectEvents;
            if (coreObjectEvents != null) {
                coreObjectEvents.ObjectChangedEvent += OnDebugInformationDataChanged;
                coreObjectEvents.ObjectDeletedEvent += OnDebugInformationDeleted;

            }
        }

        /// <summary>
        /// Called when the debug information is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Siemens.Automation.ObjectFrame.Events.ObjectChangedEventArgs"/> instance containing the event data.</param>
        private void OnDebugInformationDataChanged(object sender, ObjectChangedEventArgs args)
        {
            // Only a change of the "Data" attribute drops the cached supplier, because the
            // supplier was attached against the old debug data; other attribute changes keep it.
            if (args.Attribute == "Data") {
                ReleaseDebugUnitSupplier();
            }
        }

        /// <summary>
        /// Called when the debug information is deleted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CoreObjectEventArgs"/> instance containing the event data.</param>
        private void OnDebugInformationDeleted(object sender, CoreObjectEventArgs e)
        {
            // Release all resources
            Dispose();

            // Reset the QP data
            m_CompileUnit.ResetDebugInfo();

        }

        #endregion


        #region IDebugUnitInformation Member

        /// <summary>
        /// Disposes all allocated DebugUnitInformation related resources .
        /// </summary>
        public void Dispose()
        {
            // Events are removed before the supplier is released so that a change event raised
            // during release cannot re-enter this instance.
            UnregisterEvents();
            ReleaseDebugUnitSupplier();
        }

        /// <summary>
        /// Tells the DebugUnitInformation to release the monitoring context.
        /// </summary>
        public void ReleaseDebugUnitSupplier()
        {
            // The supplier is detached only if it still reports an attachment, so a second
            // release, or a supplier detached elsewhere, does not detach twice.
            if (m_DebugUnitSupplier != null && m_DebugUnitSupplier.IsAttachedToCompileUnit)
                m_DebugUnitSupplier.DetachCompileUnit();

            // The field is cleared even when no detach happened, so the next GetDebugUnitSupplier
            // call builds a fresh supplier.
            m_DebugUnitSupplier = null;
        }

        /// <summary>
        /// Gets the DebugUnitInformations version info.
        /// </summary>
        /// <value></value>
        public Version Version { get { return m_CompileUnit.DebugDataVersion; } }

        IDebugUnitSupplier IDebugUnitInformation.GetDebugUnitSupplier()
        {
            return GetDebugUnitSupplier();
        }

        void IDebugUnitInformation.ReleaseDebugUnitSupplier()
        {
            ReleaseDebugUnitSupplier();
        }


        #endregion IDebugUnitInformation Member

        /// <summary>
        /// Gets the debug unit supplier.
        /// </summary>
        /// <returns>Returns the debug unit supplier or null if it could not be retrieved.</returns>
        /// <exception cref="DebugInformationException">
        /// </exception>
        public IDebugUnitSupplier GetDebugUnitSupplier()
        {
            // The supplier is created lazily once and cached until ReleaseDebugUnitSupplier clears
            // it.
            if (m_DebugUnitSupplier == null) {
                IDebugDescriptionService descriptionService = DebugDescriptionService;
                Automation.Basics.IWorkingContext workingContext = WorkingContext;

                // With no description service or working context the method returns null silently;
                // only a missing DLC name is treated as an error.
                if (descriptionService != null && workingContext != null) {
                    //get optimized dlc for debug unit supplier
                    string unitDlcName = descriptionService.GetDebugUnitSupplier(m_CompileUnit);
                    // A null or empty name means the language has no registered supplier, which is
                    // reported by exception rather than by a null result.
                    if (string.IsNullOrEmpty(unitDlcName)) {
                        throw new DebugInformationException("The IDebugDescriptionService/ICompilerDescriptionService did not return a debug unit supplier dlc name for the current compile unit language.  The current language is: " + m_CompileUnit.ProgrammingLanguage);
                    }

                    // get the debug unit supplier from the DLC
                    Automation.Basics.IDlc dlc = workingContext.DlcManager.Load(unitDlcName) as Automation.Basics.IDlc;
                    // check if we need to use IServiceProvider
                    if (dlc is IServiceProvider) {
                        // Some DLCs expose the supplier as a service rather than implementing it
                        // directly, so both forms are accepted; anything else leaves the field
                        // null.
                        m_DebugUnitSupplier = ((IServiceProvider) dlc).GetService(typeof (IDebugUnitSupplier)) as IDebugUnitSupplier;
                    }
                    else {
                        m_DebugUnitSupplier = dlc as IDebugUnitSupplier;
                    }

                    // attach compile unit if not null
                    if (m_DebugUnitSupplier != null) {
                        // Attaching happens only after the field is set, so a later release can
                        // always find and detach the supplier.
                        m_DebugUnitSupplier.AttachCompileUnit(m_CompileUnit);
                    }
                }
            }

            return m_DebugUnitSupplier;
        }
    }
}
