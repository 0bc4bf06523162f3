/*
 * Specializes the by-copy harmonize-instances batch for user data types. It reports UDT as the
 * block class of every instance and passes all constructor arguments unchanged to the base batch.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.BusinessLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.Utilities.DisplayName;
using Siemens.Welrator.PlcLanguages.BlockInterface.Entities;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// UserDataTypeHarmonizeInstancesBatch is responsible for the HarmonizeInstanceNames and -Paths batches for UserDataTypes.
    /// </summary>
    public class UserDataTypeHarmonizeInstancesBatch : ByCopyHarmonizeInstancesBatch
    {
        /// <summary>
        /// Adds no state of its own; names, paths, harmonizers, folders and facades are all handled
        /// by the base batch.
        /// </summary>
        public UserDataTypeHarmonizeInstancesBatch(IEnumerable<IByCopyInstanceObject> instancesToHarmonize, bool syncNames,
                                                   bool syncPaths, IPathHarmonizer libraryHarmonizer,
                                                   IPathHarmonizer projectHarmonizer, IBrowsable libraryTypesRootFolder,
                                                   MultilingualText batchDescription, IBrowsable optionalDropTarget,
                                                   IIecplFacade iecplFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(instancesToHarmonize, syncNames, syncPaths, libraryHarmonizer, projectHarmonizer, libraryTypesRootFolder,
                   batchDescription, optionalDropTarget, iecplFacade, libraryTypeHelperFacade)
        {
        }

        /// <summary>
        /// The instance is never read here, unlike the code block batch, which reads the block type
        /// from the instance's IECPL object; every instance in this batch is therefore classed as
        /// UDT.
        /// </summary>
        protected override BlockClass GetBlockClass(IInstanceObject instanceObject)
        {
            return BlockClass.UDT;
        }
    }
}
