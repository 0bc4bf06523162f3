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
    /// CodeBlockHarmonizeInstancesBatch is responsible for the HarmonizeInstanceNames and -Paths batches for Code blocks.
    /// CodeBlockHarmonizeInstancesBatch does not override the HarmonizeInstanceNames and -Paths batches due to the Libraries PM can not handle multiple batches
    /// with the same batch description.
    /// </summary>
    public class CodeBlockHarmonizeInstancesBatch : ByCopyHarmonizeInstancesBatch
    {
        /// <summary>
        /// Every argument is passed to the base unchanged; this subclass only decides how the block
        /// class of an instance is found.
        /// </summary>
        public CodeBlockHarmonizeInstancesBatch(IEnumerable<IByCopyInstanceObject> instancesToHarmonize, bool syncNames,
                                                bool syncPaths, IPathHarmonizer libraryHarmonizer,
                                                IPathHarmonizer projectHarmonizer, IBrowsable libraryTypesRootFolder,
                                                MultilingualText batchDescription, IBrowsable optionalDropTarget,
                                                IIecplFacade iecplFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(instancesToHarmonize, syncNames, syncPaths, libraryHarmonizer, projectHarmonizer, libraryTypesRootFolder,
                   batchDescription, optionalDropTarget, iecplFacade, libraryTypeHelperFacade)
        {
        }

        protected override BlockClass GetBlockClass(IInstanceObject instanceObject)
        {
            // Code blocks can be of several kinds, so the block class is read from the IECPL
            // object of each instance rather than fixed.
            return IecplFacade.GetIECPLObject(instanceObject.CoreObject).Blocktype;
        }
    }
}
