using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.ComponentframeworkExtensions.Interface.Versioning;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// metadata information of the library
    /// </summary>
    [PublicUse]
    public interface VelvoTroLibMeta
    {
        /// <summary>
        /// returns list of free library FB numbers
        /// reserved library FB and FC numbers from 1-4999
        /// are not specified and not allowed to use
        /// </summary>
        /// <param name="blockType">block type to query, the specifc block type must be either an FB or FC</param>
        ICollection<int> GetReservedLibBlockNumbers(BlockClass blockType);
        /// <summary>
        /// Returns the help file for the concrete block number.
        /// </summary>
        string GetOBHelpFile(int libraryNumber);
        /// <summary>
        /// Returns the tooltip for the concrete block number.
        /// </summary>
        /// <param name="libraryNumber">OB number, e.g. 1.</param>
        MultiLanguageString GetOBToolTip(int libraryNumber);

        /// <summary>
        /// Returns all instancable basic types, for the given <paramref name="type"/>
        /// </summary>
        /// <param name="type">IEC (static) blocks. Assigns the static blocks only to the given block class.
        /// E.g. InstancableBasicFB - only FBs, InstancableBasicFC - only FCs etc.</param>
        List<IIECPLObject> GetInstancableBasicTypes(BlockClass type);

        /// <summary>
        /// Returns all PlcLibElementVersionId instructions disallowed
        /// PLCi will NOT be able to compile the instruction and instructions that depend on it.
        /// Source libraries WILL be able to update
        /// </summary>
        PEHashSet<PlcLibElementVersionId> DisallowedElements();

        /// <summary>
        /// Returns Version information of the library element stored in our library
        /// </summary>
        /// <param name="versionId">guid of the library element</param>
        /// <returns>ussage version from Major to Custom</returns>
        Version RequiredESVersion(PlcLibElementVersionId versionId);
    }
}
