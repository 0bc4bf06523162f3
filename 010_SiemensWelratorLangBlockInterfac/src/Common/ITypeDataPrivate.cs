using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Attributes;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.QualityTryouts;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    /// <summary>
    /// Internal view of a declaration's type data, adding runtime-id handling, renaming,
    /// revalidation and array geometry to the internal contract.
    /// </summary>
    internal interface ITypeDataPrivate : ITypeDataInternal
    {
        /// <summary>
        /// Returns the RId as set on this declaration, which may be 0 for not captured items,
        /// even if this deceleration is part of a storage owner that has an RId
        ///
        /// If it represents an anonymous UDT, it returns 0 because it needs not to be configured
        /// and thus has no reliable RId.
        ///
        /// Shall be used for all streaming into and UI display of RIds
        /// </summary>
        RId2 RId
        {
            // The raw RId may be 0 for items not captured or for anonymous UDTs, so callers must
            // not treat 0 as an error by itself.
            get;
            set;
        }

        string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// just queriries rid
        /// </summary>
        RId2 RIdRaw
        {
            // Unlike RId, this only reads the stored value and has no setter.
            get;
        }

        /// <summary>
        /// Returns whether the RId of the struct changed, so callers can decide if dependent data
        /// needs refreshing.
        /// </summary>
        bool UpdateStructRId(IXmlStructuralPartBase part);

        void UpdateStructRId(ITypeDataPrivate oldTypeData);

        /// <summary>
        /// The result reports how the imported RId relates to the one already held.
        /// </summary>
        RidChangeResult ImportRId(IXmlStructuralPartBase part, RId2 rid);

        bool UpdateSimplifiedArrayRId(IXmlStructuralPartBase part);

        /// <summary>
        /// Returns the RId that results from merging the external type into this declaration.
        /// </summary>
        RId2 MergeBlock(ICoreObject externalType);

        void UpdateSymbolicAccessFlag(bool newState);

        /// <summary>
        /// Name length is offered both as a check and as a plain query; keep both consistent when
        /// changing the limit.
        /// </summary>
        bool CheckTypeNameLength();

        bool IsTypeNameTooLong();

        IDeclaration GetExternalDeclaration();

        /// <summary>
        /// Returns type data, possibly a new instance, so callers must use the returned object
        /// rather than keep the old one.
        /// </summary>
        ITypeDataPrivate Revalidate(IXmlPartLine line);

        /// <summary>
        /// Produces a copy bound to the given root declaration; the original is left in place.
        /// </summary>
        ITypeDataPrivate CloneForTarget(IDeclaration rootDecl);

        void UpdateBlock(ICoreObject block, LibBlockRef libRef);

        /// <summary>
        /// The bit size decides how BOOL elements are laid out when byte-sized BOOL is in use.
        /// </summary>
        ITypeDataPrivate UpdateByteBool(uint boolBitSize);

        /// <summary>
        /// The block defaults to null, so callers may pass only the old and new type names.
        /// </summary>
        bool OnBlockRenamed(string oldTypeName, string typeName, ICoreObject block = null);

        ITypeDataPrivate ElementTypePrivate { get; }

        IDimension[] GetArrayDimensions();

        string ElementName { get; }

        void ResetDataType();

        /// <summary>
        /// See <see cref="TypeFlags" /> for documentation and creation rules.
        /// </summary>
        TypeFlags TypeFlags { get; }
        
        /// <summary>
        /// Returns true, if the type references any constant within this DB
        /// </summary>
        bool UsesConstants { get; }
        
        /// <summary>
        /// Returns true, if the type references any constant outside this DB
        /// </summary>
        bool UsesGlobalConstants { get; }

        /// <summary>
        /// Holds the error set on this type; see SetToInvalid, which records an error with its
        /// category.
        /// </summary>
        CompilerMessage TypeError { get; }

        ReferenceKind ReferenceKind { get; set; }

        /// <summary>
        /// Uses the boundary type, so a string length can come from a constant just like an array
        /// bound.
        /// </summary>
        _TypeDataImpl.Boundary StringLength { get; }

        /// <summary>
        /// The related block defaults to null when the line has no separate owning block.
        /// </summary>
        void SetLineContext(ILine line, ICoreObject relatedBlock = null);

        byte ArrayOfDtStructIndex { get; set; }

        void OnStructuralConstantNameChange(IMember member);

        /// <summary>
        /// True when the type has to be checked again before its data can be relied on.
        /// </summary>
        bool RequiresValidation { get; }

        /// <summary>
        /// MaxMemoryBandWidth for the current phy
        /// </summary>
        int GetMaxMemoryBandWidth();

        /// <summary>
        /// A limit of -1 is the default when the caller supplies no bit size for the current PLC.
        /// </summary>
        CompilerMessage GenerateTooManyArrayElementsError(ParameterArea remanence, int maxDBBitSizeCurPLC = -1);

        /// <summary>
        /// Returns a type with the given number of leading array ranks removed, for example one
        /// rank of a 2D array leaves a 1D array.
        /// </summary>
        ITypeDataPrivate RemoveRanks(int ranksToStrip);

        bool PadArrayOfUdtToWord { get; }

        bool IsOddStringArray { get; }
        Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 GetElementTypeCurrentRId();
        /// <summary>
        /// The element size depends on the remanence area because retain and volatile data are
        /// sized separately.
        /// </summary>
        uint GetElementSize(ParameterArea remanence);

        /// <summary>
        /// Also reports through the out flag whether the existing type may be kept despite the
        /// result.
        /// </summary>
        CompilerMessage AreAllDimensionsValid(IDimension[] dims, out bool preserveType);

        /// <summary>
        /// In lib container:
        /// Used when we need to find a type in the InstructionType folder of the library.
        /// For e.g. "Any of TComType" are stored in library as InstructionType.
        /// So we need to check if the type guids of these match tcom or not to find the tcom variant or not.
        /// 
        /// During loading of library with ITypeData as old VariantType, put correct TypeGuid to the location.
        /// This is needed because old IE variants(IEC_INT, etc) are not "documented variants" i.e. these are not used by IPI team or UPT team.
        /// These are used when we do Lib upgrade from older version.
        /// </summary>
        Guid InstrTypeGuid { get; }
        /// <summary>
        /// Set when the type points to a named value type, so that changes to that type reach this
        /// declaration.
        /// </summary>
        bool ReferencesNamedValueType { get; set; }

        string ToDebugString();

        /// <summary>
        /// Returns the invalid type data; use the return value, because the instance may be
        /// replaced.
        /// </summary>
        ITypeDataPrivate SetToInvalid(CompilerMessage error, TypeErrorCategory typeErrorCategory);

        bool IsByteBool();

        bool IsAnyChar();

        ITypeDataPrivate GetReferencedType();

        /// <summary>
        /// Maps a set of array indices to a flat element position; there is one index for each
        /// dimension.
        /// </summary>
        int CalcElementPosition(int[] currentIndices);

        /// <summary>
        /// Get External UDT or SystemType inside library project if not-null. 
        /// Not supported for TComType.
        /// In compare editor, we need to get a standardized UDT. So we return this standardized UDT from library if it is externalUDT in interface. 
        /// </summary>
        ICoreObject GetExternalTypeInsideLibrary();

        /// <summary>
        /// Get External UDT IecPlObject or SystemType IecPlObject inside library project if not-null.
        /// </summary>
        IIECPLObject GetExternalBlockLogicInsideLibrary();
    }
}
