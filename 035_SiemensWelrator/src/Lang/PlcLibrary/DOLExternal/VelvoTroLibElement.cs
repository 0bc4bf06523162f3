using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IecPlInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Structs;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Interface for element of Plc library.
    /// </summary>
    [PublicUse]
    public interface VelvoTroLibElement : VelvoTroLibraryInfo
    {
        /// <summary>
        /// PLC to which this element belongs to
        /// </summary>
        VELVOTROInfo PLC { get; }

        /// <summary>
        /// returns any object derived from <see cref="IIECPLObject"/> that is
        /// equivalent to the type <see cref="IDataTypeInstance"/> object, such as a
        /// DataBlock, UnitCode and corresponding class <see cref="IDataBlock"/> or
        /// <see cref="IUnitCode"/>
        /// </summary>
        IIECPLObject ConcretePart { get; }

        /// <summary>
        /// Source location of the block
        /// </summary>
        Location Location { get; }

        /// <summary>
        /// Gets the block reference for this library element.
        /// </summary>
        LibBlockRef LibBlockRef { get; }

        /// <summary>
        /// Returns the resulting PlcScope of the instance. 
        /// Currently each PlcLib part has only one scope.
        /// </summary>
        List<PlcFamily> PlcScopes { get; }

        /// <summary>
        /// Identifies the grouping of the different library element versions.
        /// For single blocks like Ax_... it's the same as Identifier.
        /// Each element of an InstructionGroup has the same InstructionGroup.Number (for instance 1000)
        /// and a unique ElementId.VersionId (for instance 1000.1, 1000.2, ...)
        /// </summary>
        PlcLibraryId InstructionGroupId { get; }

        /// <summary>
        /// Makes a private copy of library element:
        /// - changes it internally from non-public part to a public part
        /// - renames it internally to contain namespace in its name
        /// </summary>
        /// <returns>Returns public user part of plc library element or null if it fails.</returns>
        IIECPLObject CopyToPlc();
    }
}
