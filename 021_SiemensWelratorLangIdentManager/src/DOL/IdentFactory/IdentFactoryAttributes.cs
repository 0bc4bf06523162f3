/*
 * Holds attribute sets for idents as plain value types, with one struct each for global,
 * interface, simple and type-operand idents, plus an interface that bundles the services and
 * delegates needed to create constants. The structs are mutable bags of public fields with no
 * behaviour, so a caller fills them field by field and passes them on. An unset field keeps its
 * default of zero, false, null, the default DateTime or Guid.Empty. The first three structs share
 * a BaseAttributes field and an IsReadOnly flag and differ in their extras.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantDataExtractor;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety.SafetySubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// Global and interface attributes share BaseAttributes, AccessedArea, IdPath, Section and
    /// IsReadOnly; the global form adds DBRefID where the interface form carries ParaNum and
    /// RelOffset.
    /// </summary>
    internal struct GlobalAttributesStruct
    {
        public BaseAttributes BaseAttributes;
        public ParameterArea AccessedArea;
        /// <summary>
        /// Copying the struct copies only the array reference, so every copy sees changes to the
        /// same IdPath elements; the field is null unless assigned.
        /// </summary>
        public uint[] IdPath;
        public Section Section;
        public bool IsReadOnly;
        public int DBRefID;
    }

    /// <summary>
    /// Exposes collaborators as properties, with delegates for single operations such as announcing
    /// a newly created ident or reading MddTagInfo.
    /// </summary>
    internal interface IRequiredServicesForConstantCreation
    {
        /// <summary>
        /// Two distinct IRefIdProvider properties exist, so a creator chooses which one supplies a
        /// ref id.
        /// </summary>
        IRefIdProvider PersRefIdProvider { get; }
        IRefIdProvider TempRefIdProvider { get; }
        Action<IIdentPrivate> AnnounceIdentCreation { get; }
        Func<MddTagInfo> GetMddTagInfo { get; }
        ISafetySubsystem SafetySubsystem { get; }
        IBlockIdentFactory BlockIdentFactory { get; }
        /// <summary>
        /// ParseValueFunc turns a string and a TypeClass into an IInitInfo, which is the input that
        /// CheckAbsAnyPointerFunc takes together with a TypeClass to yield IdentStates.
        /// </summary>
        Func<string, TypeClass, IInitInfo> ParseValueFunc { get; }
        IParserUtilities ParserUtilities { get; }
        IIdentRepository IdentRepository { get; }
        Func<TypeClass, IInitInfo, IdentStates> CheckAbsAnyPointerFunc { get; }
        IConstantDataExtractor ConstantDataExtractor { get; }
        IImUnitService UnitService { get; }
        IParseConstants ParseConstants { get; }
    }

    internal struct InterfaceAttributesStruct
    {
        public BaseAttributes BaseAttributes;
        public ParameterArea AccessedArea;
        public uint[] IdPath;
        public Section Section;
        public uint ParaNum;
        public uint RelOffset;
        public bool IsReadOnly;
    }

    internal struct SimpleAttributesStruct
    {
        public BaseAttributes BaseAttributes;
        /// <summary>
        /// Holds DateTime.MinValue when not set, because that is the default value of DateTime.
        /// </summary>
        public DateTime ModifiedTime;
        public OperandRange Range;
        public bool IsReadOnly;
    }

    /// <summary>
    /// CreationId and TrackingGuid have the same types as the ITypeOperandPrivate members with
    /// those names.
    /// </summary>
    internal struct TypeOperandAttributesStruct
    {
        public int RefIdTemp;
        public string Name;
        public bool FailSafe;
        public long CreationId;
        public DateTime StructureModified;
        public DateTime InterfaceModified;
        public DateTime ParameterModified;
        public BlockClass BlockType;
        public IImType SwType;
        /// <summary>
        /// Holds another type operand, so one type operand's attributes can refer to a second one;
        /// the field is null unless set.
        /// </summary>
        public ITypeOperand DataTypeReference;
        public int Number;
        public Guid TypeObjectId;
        public Guid VersionId;
        public bool ReadOnly;
        public bool Unlinked;
        public bool NonRetain;
        public bool ImplicitRegisterPassing;
        /// <summary>
        /// BitSize, SymbolInformationRequested and SymbolInformationPathRequested are unsigned and
        /// cannot hold negative values; the last two differ in width, 16 bits versus 32 bits.
        /// </summary>
        public uint BitSize;
        public ushort SymbolInformationRequested;
        public uint SymbolInformationPathRequested;
        public Guid TrackingGuid;
        public bool HasNamespace;
    }
}
