using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Persistence;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding;
using Siemens.Welrator.Lang.Infrastructure.Commons;
using Siemens.Welrator.Lang.Model.Interfaces;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal.Services.OffsetCheck.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Manages external types and multi-instance FB memory.
    /// </summary>
    internal interface IExternalTypeInstanceManager : IExternalTypeManager
    {
        bool HasMultiFBs { get; }
        int MultiFBCount { get; set; }
        OffsetRealmSizes MultiFBsSize { get; set; }

        /// <summary>
        /// Returns the external type after the replacement, so callers use it instead of the old
        /// one.
        /// </summary>
        IExternalType ReplaceSubPart(IExternalType et, ICoreObject newExternalRoot);
        IExternalType MergeExternalTypes(int pos, ICoreObject newSubPart);

        void VerifyExternalParts();

        /// <summary>
        /// Pass true for know-how-protected blocks.
        /// </summary>
        bool InitialExternalChecks(bool isKnowHowProtected = false);

        /// <summary>
        /// Removes Usages, to missing external parts
        /// Removes ET references (not usages), to missing external parts. If a ET-reference-to-be-deleted was a Usage and has no ET reference
        /// anymore... than we throw an exception
        /// </summary>
        /// <returns>whether or not the current list of external libraries has changed during this operation</returns>
        bool RemoveUsagesAndReferencesToMissingExternalParts();

        void AdaptFromOnline(IDeclaration decl);

        /// <summary>
        /// By default, compatible versions are updated.
        /// </summary>
        CompilerMessage CheckLibVersion(IExternalType et, bool updateCompatible = true);
        IIECPLObject CopyLibElementWithTypeGuidToProject(IInterfaceLibraryData libData);
        /// <summary>
        /// By default the TypeGuid must match exactly.
        /// </summary>
        IIECPLObject CopyLibElementWithTypeGuidToProject(IExternalType et, IInterfaceLibraryData libData, bool exactTypeGuid = true);

        void CleanupLibBlocksAfterPlcMigration(IList<LibBlockRef> multiFbTypes);

        void AllocateMultiFB(ILine multiFB, string traceInfo);
        /// <summary>
        /// Returns false when allocation fails; size is updated in place.
        /// </summary>
        bool AllocateMultiFB(ILine multiFB, ref OffsetRealmSizes size, int baseRetainMultiFBs, int baseVolatileMultiFBs);

        /// <summary>
        /// Returns whether the external type was invalidated.
        /// </summary>
        bool InvalidateExternalType(IExternalType externalType, InterfaceValidity interfaceValidity);
    }
}
