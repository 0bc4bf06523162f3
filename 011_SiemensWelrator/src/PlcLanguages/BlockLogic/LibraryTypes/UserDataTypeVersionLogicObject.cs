using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.BusinessLogic;
using Siemens.Automation.CommonServices.Library.Support.Version;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Implementation of <see cref="Siemens.Automation.CommonServices.Library.ILibraryBlockVersionLogicObject"/> for UDTs.
    /// </summary>
    public class UserDataTypeVersionLogicObject : ByCopyIECPLVersionLogicObject
    {
        ///<summary>
        ///Default constructor
        ///</summary>
        public UserDataTypeVersionLogicObject(ICoreObject coreObject, 
                                              IIecplFacade iecplFacade, 
                                              IConsistencyCheckHelper consistencyCheckHelper, 
                                              ICoreExtensionServiceFacade coreExtensionServiceFacade, 
                                              ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(coreObject, iecplFacade, consistencyCheckHelper, coreExtensionServiceFacade, libraryTypeHelperFacade)
        {
        }

        /// <summary>
        /// Creates the <see cref="IVersionSupportProvider"/> for UserDataTypeVersion.
        /// </summary>
        /// <returns> The new <see cref="UserDataTypeVersionSupportProvider"/>. </returns>
        public override IVersionSupportProvider GetVersionSupportProvider()
        {
            // Each call returns a new provider, which receives this version and the same helper
            // facade this object was built with.
            return new UserDataTypeVersionSupportProvider(this, LibraryTypeHelperFacade);
        }

        /// <summary>
        /// Retrieves the message id for the event 'VersionInstantiated'
        /// </summary>
        protected override string VersionInstantiatedFeedbackMessageId
        {
            get
            {
                // This id is used for the first instantiation of the version; re-instantiation has
                // its own id below.
                return "BL_COMPILE_USERDATATYPE_INSTANTIATED";
            }
        }

        /// <summary>
        /// Retrieves the message id for the event 'VersionReinstantiated'
        /// </summary>
        public override string VersionReInstantiatedFeedbackMessageId
        {
            get
            {
                // This id is separate from the first-instantiation id, so feedback can tell the
                // two events apart.
                return "BL_COMPILE_USERDATATYPE_REINSTANTIATED";
            }
        }

        /// <summary>
        /// (internal: IDLC)
        /// Creates an <see cref="IBatch{IByCopyInstanceObject}"/> for harmonizing multiple instances of this Version.
        /// </summary>
        ///
        /// <param name="instancesToHarmonize">            The instances to harmonize. </param>
        /// <param name="syncNames">                       All instances will be harmonized so that the names have the same value as the version. </param>
        /// <param name="syncPaths">                       All instances will be harmonized so that the name path have the same value as the version. </param>
        /// <param name="libraryHarmonizer">               Linkage to library objects. </param>
        /// <param name="projectHarmonizer">               Linkage to project objects. </param>
        /// <param name="libraryTypesRootFolder">          Browsable object representing the PLCDataTypes folder. </param>
        /// <param name="batchDescription">                Optional custom description of the batch. </param>
        /// <param name="optionalDropTarget">              By providing a browsable drop target, the library version
        ///                                                will only be harmonized with instances in the same folder as the
        ///                                                drop target. </param>
        ///
        /// <returns>
        /// <see cref="Siemens.Automation.CommonServices.Library.IBatch{T}"/> to be used to harmonize the instances.
        /// </returns>
        protected override IBatch<IByCopyInstanceObject> CreateHarmonizeInstancesBatch(IEnumerable<IByCopyInstanceObject> instancesToHarmonize, 
                                                                                       bool syncNames,
                                                                                       bool syncPaths,
                                                                                       IPathHarmonizer libraryHarmonizer,
                                                                                       IPathHarmonizer projectHarmonizer,
                                                                                       IBrowsable libraryTypesRootFolder,
                                                                                       MultilingualText batchDescription,
                                                                                       IBrowsable optionalDropTarget)
        {
            // This forwards every argument unchanged and adds this object's facades, so the batch
            // resolves blocks and library helpers the same way this version does. With
            // optionalDropTarget, harmonizing is limited to instances in the drop target's folder.
            return new UserDataTypeHarmonizeInstancesBatch(instancesToHarmonize, syncNames, syncPaths, libraryHarmonizer, projectHarmonizer, libraryTypesRootFolder, batchDescription, optionalDropTarget, this.IecplFacade, this.LibraryTypeHelperFacade);
        }


        /// <summary>
        /// Tries to get a browsable extender for the library object.
        /// </summary>
        /// <param name="browsableExtender"> [out] The browsable extender. </param>
        /// <returns> True on success, false otherwise. </returns>
        protected override bool PerformTryGetBrowsableExtender(out IBrowsableExtender browsableExtender)
        {
            // This always succeeds. A new extender around the current core object is created on
            // each call.
            browsableExtender = new UserDataTypeVersionBrowsableExtender(CoreObject);
            return true;
        }
    }
}
