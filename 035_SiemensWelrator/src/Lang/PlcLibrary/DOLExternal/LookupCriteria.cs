/*
 * Criteria objects describe what to find in a PLC library, while the search itself happens in
 * VelvoTroLibraryLookup. Each subclass's internal Find hands its own keys to the matching Find
 * overload there, so adding a criterion means adding both a subclass and an overload. Implicit
 * conversions let callers pass a string, TypeClass, version id, type id, OBKind or LibBlockRef
 * wherever a LookupCriteria is expected. The base carries an optional concrete part name and
 * compiler type; several subclasses add these to their ToString through base.ToString.
 * LookupByLibObject.Lookup is the one static method that runs a search itself.
 */
#region Using Directives

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Interfaces;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Types;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

#endregion

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{   
    #region LookupCriteria / base class

    /// <summary>
    /// Base of all library lookups. Each subclass forwards to its own VelvoTroLibraryLookup.Find
    /// overload. The With... methods change this instance and return it, so a criteria object
    /// shared between callers sees every caller's changes.
    /// </summary>
    [PublicUse]
    public abstract class LookupCriteria
    {
        #region Fields

        /// <summary>
        /// Double dispatch: the runtime type of the criteria picks the VelvoTroLibraryLookup.Find
        /// overload. It is internal, so only this assembly can start a search through it.
        /// </summary>
        internal abstract VelvoTroLibElement Find(VelvoTroLibraryLookup libLookup, LookupContext context);

        #endregion

        #region Properties

        /// <summary>
        /// Both properties stay null until the With methods set them.
        /// </summary>
        public string ConcretePartName { get; private set; }        
        public string TypeOfCompiler { get; private set; }

        #endregion

        #region Methods

        public LookupCriteria WithConcretePartName(string partName)
        {
            ConcretePartName = partName;
            return this;
        }

        /// <summary>
        /// An empty compiler type is stored as null, so "no compiler given" has a single
        /// representation.
        /// </summary>
        public LookupCriteria WithTypeOfCompiler(string typeOfCompiler)
        {
            TypeOfCompiler = string.IsNullOrEmpty(typeOfCompiler) ? null : typeOfCompiler;
            return this;
        }

        #endregion

        #region Conversions

        /// <summary>
        /// A null string throws ArgumentNullException from the LookupByTypeName constructor, and
        /// surrounding whitespace is trimmed there.
        /// </summary>
        public static implicit operator LookupCriteria(string instructionName)
        {
            return new LookupByTypeName(instructionName);
        }

        public static implicit operator LookupCriteria(TypeClass typeClass)
        {
            return new LookupByTypeName(typeClass.AsString());
        }

        /// <summary>
        /// An Empty version id throws in the LookupExactVersion constructor, so this conversion
        /// never yields a criteria without an id.
        /// </summary>
        public static implicit operator LookupCriteria(PlcLibElementVersionId versionId)
        {
            return new LookupExactVersion(versionId);
        }

        public static implicit operator LookupCriteria(PlcLibElementTypeId typeId)
        {
            return new LookupCurrentVersion(typeId);
        }

        /// <summary>
        /// Uses the OBKind constructor's default, so symbolic-only access is requested.
        /// </summary>
        public static implicit operator LookupCriteria(OBKind obKind)
        {
            return new LookupOrganizationBlock(obKind);
        }

        /// <summary>
        /// A null reference converts to a null criteria instead of throwing. Otherwise the lookup
        /// is by the reference's version guid, narrowed by its part name and compiler switch; an
        /// empty switch ends up as null.
        /// </summary>
        public static implicit operator LookupCriteria(LibBlockRef libRef)
        {
            return libRef == null
                ? null
                : new LookupExactVersion(libRef.VersionGuid)
                    .WithConcretePartName(libRef.PartName)
                    .WithTypeOfCompiler(libRef.CompilerSwitch);
        }

        #endregion

        #region overrides

        /// <summary>
        /// Each non-empty part starts with two spaces so subclasses can append the result to their
        /// own text. For example, part name P and compiler C give "  partName=P  compiler=C".
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;
            if(!string.IsNullOrEmpty(ConcretePartName))
            {
                s = "  partName=" + ConcretePartName;
            }
            if(!string.IsNullOrEmpty(TypeOfCompiler))
            {
                s += "  compiler=" + TypeOfCompiler;
            }
            return s;
        }

        #endregion

        #region ctor

        protected LookupCriteria()
        {
        }

        #endregion
    }

    #endregion

    #region LookupByTypeName

    [PublicUse]
    public sealed class LookupByTypeName : LookupCriteria
    {
        #region Fields

        /// <summary>
        /// Trimmed once in the constructor, so Find and ToString see the same name.
        /// </summary>
        private readonly string m_InstructionName;
        /// <summary>
        /// Not readonly because WithElementVersion replaces it. Left as Empty (invalid), it means
        /// no version was requested.
        /// </summary>
        private LibElementVersion m_Version;

        #endregion

        #region Properties

        public string InstructionName { get { return m_InstructionName; } }
        public LibElementVersion Version { get { return m_Version; } }

        #endregion

        #region Methods

        /// <summary>
        /// Mutates this instance like the base With methods, but returns the subclass type so
        /// further version calls can be chained.
        /// </summary>
        public LookupByTypeName WithElementVersion(LibElementVersion version)
        {
            m_Version = version;
            return this;
        }

        /// <summary>
        /// Validated through LibElementVersion(int, int), so a major outside 1..255 or a minor
        /// outside 0..255 throws here.
        /// </summary>
        public LookupByTypeName WithElementVersion(int major, int minor)
        {
            m_Version = new LibElementVersion(major, minor);
            return this;
        }

        #endregion

        #region Ctor

        /// <summary>
        /// A null name throws; whitespace is trimmed, so "  ABC " is stored as "ABC".
        /// </summary>
        public LookupByTypeName(string instructionName)
        {
            if(instructionName == null)
            {
                throw new ArgumentNullException("instructionName");
            }
            m_InstructionName = instructionName.Trim();
        }        

        public LookupByTypeName(string instructionName, LibElementVersion version)
            : this(instructionName)
        {
            m_Version = version;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The version may be Empty; the lookup receives it as given.
        /// </summary>
        internal override VelvoTroLibElement Find(VelvoTroLibraryLookup libLookup, LookupContext context)
        {
            return libLookup.Find(this, context, m_InstructionName, m_Version);
        }

        /// <summary>
        /// A name ABC with version 2.1 and part name P prints "lookup by TypeName=ABC V2.1
        /// partName=P".
        /// </summary>
        public override string ToString()
        {
            string s = "lookup by TypeName=" + m_InstructionName;
            if(m_Version.IsValid)
            {
                s += " " + m_Version.ToString();
            }
            return s + base.ToString();
        }

        #endregion
    }

    #endregion

    #region LookupExactVersion

    [PublicUse]
    public sealed class LookupExactVersion : LookupCriteria
    {
        #region Fields

        /// <summary>
        /// Guaranteed valid by the constructor.
        /// </summary>
        private readonly PlcLibElementVersionId m_VersionId;

        #endregion

        #region Properties

        public PlcLibElementVersionId VersionId { get { return m_VersionId; } }

        #endregion

        internal override VelvoTroLibElement Find(VelvoTroLibraryLookup libLookup, LookupContext context)
        {
            return libLookup.Find(this, context, m_VersionId);
        }

        /// <summary>
        /// An Empty id is rejected with ArgumentNullException, so every instance holds a non-empty
        /// guid.
        /// </summary>
        public LookupExactVersion(PlcLibElementVersionId versionId)
        {
            if(!versionId.IsValid)
            {
                throw new ArgumentNullException("versionId");
            }
            m_VersionId = versionId; 
        }

        public override string ToString()
        {
            return "lookup by VersionId=" + m_VersionId + base.ToString();
        }
    }

    #endregion

    #region LookupCurrentVersion

    [PublicUse]
    public sealed class LookupCurrentVersion : LookupCriteria
    {
        #region Fields

        private readonly PlcLibElementTypeId m_TypeId;

        #endregion

        #region Properties

        public PlcLibElementTypeId TypeId { get { return m_TypeId; } }

        #endregion

        #region Ctor

        /// <summary>
        /// Same rule as LookupExactVersion: an Empty type id throws, so m_TypeId is always
        /// non-empty.
        /// </summary>
        public LookupCurrentVersion(PlcLibElementTypeId typeId)
        {
            if(!typeId.IsValid)
            {
                throw new ArgumentNullException("typeId");
            }
            m_TypeId = typeId;
        }

        #endregion

        #region Overrides

        internal override VelvoTroLibElement Find(VelvoTroLibraryLookup libLookup, LookupContext context)
        {
            return libLookup.Find(this, context, m_TypeId);
        }

        public override string ToString()
        {
            return "lookup by TypeId=" + m_TypeId + base.ToString();
        }

        #endregion
    }

    #endregion

    #region LookupByAddress

    [PublicUse]
    public sealed class LookupByAddress : LookupCriteria
    {
        #region Properties

        public BlockClass BlockType { get; private set; }
        public int Number { get; private set; }

        public bool ConflictFreeSfx { get; set; }

        #endregion

        #region Ctor

        /// <summary>
        /// Only the seven listed block classes are accepted; any other class throws
        /// ArgumentException. The number is not checked.
        /// </summary>
        public LookupByAddress(BlockClass blockType, int number)
        {
            if(((blockType != BlockClass.FB) && (blockType != BlockClass.SFB) &&
                (blockType != BlockClass.FC) && (blockType != BlockClass.SFC) &&
                (blockType != BlockClass.UDT) && (blockType != BlockClass.UDTSP) &&
                (blockType != BlockClass.FBT)))
            {
                throw new ArgumentException("supported types: FB/SFB/FC/SFC/UDT/SDT/FBT", "blockType");
            }
            BlockType = blockType;
            Number = number;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Passes only the criteria itself, so the lookup reads BlockType, Number and
        /// ConflictFreeSfx from this object.
        /// </summary>
        internal override VelvoTroLibElement Find(VelvoTroLibraryLookup libLookup, LookupContext context)
        {
            return libLookup.Find(this, context);
        }

        /// <summary>
        /// The enum name and number are joined directly, so FB with number 12 prints "lookup FB12".
        /// The base part name and compiler are not included.
        /// </summary>
        public override string ToString()
        {
            return "lookup " + BlockType + Number;
        }

        #endregion
    }    

    #endregion

    #region LookupByClassicHeader

    [PublicUse]
    public sealed class LookupByClassicHeader : LookupCriteria
    {
        #region Properties

        public DateTime InterfaceModified { get; private set; }
        public long InterfaceModifiedId { get; private set; }
        public string Family { get; private set; }
        public string Name { get; private set; }
        public string Author { get; private set; }
        public string Version { get; private set; }
        /// <summary>
        /// Not set by any constructor; callers assign it afterwards when needed.
        /// </summary>
        public Version ProjectVersion { get; set; }

        #endregion

        #region ctors

        /// <summary>
        /// InterfaceModifiedId stays 0 here. None of the header strings are null-checked.
        /// </summary>
        public LookupByClassicHeader(DateTime interfaceModified, string headerFamily, string headerName, string headerAuthor, string headerVersion)
        {
            InterfaceModified = interfaceModified;
            Family = headerFamily;
            Name = headerName;
            Author = headerAuthor;
            Version = headerVersion;
        }

        /// <summary>
        /// InterfaceModified stays at default(DateTime) with this constructor.
        /// </summary>
        public LookupByClassicHeader(long interfaceModifiedId, string headerFamily, string headerName, string headerAuthor, string headerVersion)
        {
            InterfaceModifiedId = interfaceModifiedId;
            Family = headerFamily;
            Name = headerName;
            Author = headerAuthor;
            Version = headerVersion;
        }

        /// <summary>
        /// Reads the interface timestamp and header from the object, leaving InterfaceModifiedId at
        /// 0.
        /// </summary>
        public LookupByClassicHeader(IIECPLObject iecplObject)
        {
            if(iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }
            InterfaceModified = iecplObject.TimeStamps.InterfaceModified;
            var header = iecplObject.Header;
            Family = header.Family;
            Name = header.HeaderName;
            Author = header.Author;
            Version = header.Version;
        }

        #endregion

        #region Overrides

        internal override VelvoTroLibElement Find(VelvoTroLibraryLookup libLookup, LookupContext context)
        {
            return libLookup.Find(this, context);
        }

        public override string ToString()
        {
            return "lookup by classic header";
        }

        #endregion
    }

    #endregion

    #region LookupByLibObject

    [PublicUse]
    public sealed class LookupByLibObject : LookupCriteria
    {
        #region Fields

        /// <summary>
        /// Exactly one of these two fields is set, depending on the constructor used; the other
        /// stays null. ToString prefers LibElement and falls back to this one.
        /// </summary>
        private readonly ICoreObject m_InstructionOrProxyOrLibElement;
        private readonly IIECPLObject m_LibElement;

        #endregion

        #region Properties

        public IIECPLObject LibElement { get { return m_LibElement; } }

        public ICoreObject InstructionOrProxyOrLibElement
        {
            get { return m_InstructionOrProxyOrLibElement; }
        }

        #endregion

        #region Static

        /// <summary>
        /// Builds the criteria from the element's core object, so that constructor's type check
        /// applies. The search runs in the element's own PLC library.
        /// </summary>
        public static VelvoTroLibElement Lookup(IIECPLObject libElement)
        {
            if(libElement == null)
            {
                throw new ArgumentNullException("libElement");
            }
            return libElement.PLC.PlcLibrary.LookupInLibrary(new LookupByLibObject(libElement.CoreObject));
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Only objects whose type derives from GeneralBlockSourceData, or whose type id matches
        /// one of the three data types, are accepted. Anything else throws NotSupportedException
        /// naming the object and its type.
        /// </summary>
        public LookupByLibObject(ICoreObject instructionOrProxyOrLibElement)
        {
            if(instructionOrProxyOrLibElement == null)
            {
                throw new ArgumentNullException("instructionOrProxyOrLibElement");
            }
            var typeInfo = instructionOrProxyOrLibElement.GetObjectType();
            if(!typeInfo.IsTypeOf(GeneralBlockSourceData.FullName) &&
              typeInfo.Id != IECPLInstructionProxyData.TypeId &&
              typeInfo.Id != IECPLInstructionData.TypeId &&
              typeInfo.Id != IECPLLibraryTypeData.TypeId)
            {
                throw new NotSupportedException(instructionOrProxyOrLibElement.GetName() + " of type " + typeInfo.Name + " is not supported");
            }
            m_InstructionOrProxyOrLibElement = instructionOrProxyOrLibElement;
        }

        /// <summary>
        /// No type check is made for this form.
        /// </summary>
        public LookupByLibObject(IIECPLObject libElement)
        {
            if(libElement == null)
            {
                throw new ArgumentNullException("libElement");
            }
            m_LibElement = libElement;
        }

        #endregion 

        #region Overrides

        /// <summary>
        /// The context is ignored for this criterion.
        /// </summary>
        internal override VelvoTroLibElement Find(VelvoTroLibraryLookup libLookup, LookupContext context)
        {
            return libLookup.Find(this);
        }

        public override string ToString()
        {
            // Prints the name and id of whichever object was supplied, as "lookup by object=Name
            // [Id]".
            return string.Format("lookup by object={0} [{1}]", LibElement?.Name ?? InstructionOrProxyOrLibElement.GetName(), LibElement?.CoreObject.Id ?? InstructionOrProxyOrLibElement.Id);
        }

        #endregion
    }

    #endregion

    #region LookupOrganizationBlock

    [PublicUse]
    public sealed class LookupOrganizationBlock : LookupCriteria
    {
        #region Properties

        public OBKind OBKind { get; private set; }
        public string OBTypeName { get; private set; }
        public OBInterfaceType InterfaceType { get; private set; }
        public bool OnlySymbolicAccess { get; private set; }

        /// <summary>
        /// Also settable inside this assembly after construction.
        /// </summary>
        public int LibraryNumber { get; internal set; }

        public IOBType OBType { get; private set; }

        // Settings for OB copy
        public string NameAfterCopy { get; set; }
        /// <summary>
        /// The copy settings keep these initial values unless the caller assigns them; the OBKind
        /// constructor switches the language to ST for a Transformation kind.
        /// </summary>
        public int NumberAfterCopy { get; set; } = -1;
        public uint Pip { get; set; } = 65535;
        public ProgrammingLanguage LanguageAfterCopy { get; set; } = ProgrammingLanguage.Ladder;
        public ICoreObject ParentFolder { get; set; }

        // return value after copy
        public string FoundOBSubtype { get; internal set; }

        #endregion

        #region ctor

        /// <summary>
        /// Symbolic-only access defaults to true.
        /// </summary>
        public LookupOrganizationBlock(OBKind obKind, bool onlySymbolicAccess = true)
        {
            OBKind = obKind;
            OnlySymbolicAccess = onlySymbolicAccess;
            if(obKind == OBKind.Transformation)
            {
                LanguageAfterCopy = ProgrammingLanguage.ST;
            }
        }        

        /// <summary>
        /// A null or empty type name throws ArgumentNullException.
        /// </summary>
        public LookupOrganizationBlock(string obTypeName, bool onlySymbolicAccess = true)
        {
            if(string.IsNullOrEmpty(obTypeName))
            {
                throw new ArgumentNullException("obTypeName");
            }
            OBTypeName = obTypeName;
            OnlySymbolicAccess = onlySymbolicAccess;
        }

        /// <summary>
        /// OnlySymbolicAccess is not assigned here, so it stays false, unlike the other two name-
        /// and kind-based constructors.
        /// </summary>
        public LookupOrganizationBlock(string obTypeName, OBInterfaceType interfaceType)
        {
            if(string.IsNullOrEmpty(obTypeName))
            {
                throw new ArgumentNullException("obTypeName");
            }
            OBTypeName = obTypeName;
            InterfaceType = interfaceType;
        }

        /// <summary>
        /// Only the library number is set; every other key keeps its default.
        /// </summary>
        public LookupOrganizationBlock(int libraryNumber)
        {
            LibraryNumber = libraryNumber;
        }

        public LookupOrganizationBlock(IOBType obType)
        {
            if(obType == null)
            {
                throw new ArgumentNullException("obType");
            }
            OBType = obType;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Like LookupByLibObject, this ignores the context.
        /// </summary>
        internal override VelvoTroLibElement Find(VelvoTroLibraryLookup libLookup, LookupContext context)
        {
            return libLookup.Find(this);
        }

        public override string ToString()
        {
            return "lookup OB";
        }

        #endregion
    }

    #endregion
}
