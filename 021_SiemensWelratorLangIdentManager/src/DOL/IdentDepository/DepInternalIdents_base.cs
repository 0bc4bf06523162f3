/*
 * Proxy idents that wrap a real ident and answer the ident interfaces on its behalf. Each
 * constructor hands the real ident and the depository to a base class, which exposes it as
 * MyIdent. Each class reads MyIdent through a typed property and forwards most members to it. A
 * few members return fixed values instead: false, null or an empty string. Native idents add one
 * ordering rule: Reserved must be true before Used is set to true.
 */
using System;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;
using imp = Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    #region miscellaneous proxy Idents
    /// <summary>
    /// Represents an absolute DB operand which is complemented by an absolute storage address.
    /// </summary>
    internal class AufDBBlockDeposit : DBBlockDeposit, DOLInternal.Ident.IAufDBBlock
    {
        /// <summary>
        /// Hands the ident to the DB block deposit constructor, so every inherited DB member
        /// forwards to this same ident.
        /// </summary>
        public AufDBBlockDeposit(DOLInternal.Ident.IAufDBBlock realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        {
        }

        #region IAufDBBlock Members

        /// <summary>
        /// Is used by ParaAssignIdent to initialize the parameter at this K/DBI combination
        /// </summary>
        public bool IsOnlyUsedByAddressIdents()
        {
            // Always reports false; the wrapped ident is never asked, so this answer does not
            // follow the real ident's usage.
            return false;
        }
        #endregion
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class ConstantDeposit : OperandDeposit, DOLExternal.Ident.IConstant
    {
        /// <summary>
        /// Typed view of MyIdent. Because it uses "as", it is null when the wrapped ident is not an
        /// IConstant, and every forwarding member below would then throw a NullReferenceException.
        /// </summary>
        DOLExternal.Ident.IConstant MyConstant { get { return MyIdent as DOLExternal.Ident.IConstant; } }
        public ConstantDeposit(DOLExternal.Ident.IConstant realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region IConstant Members

        /// <summary>
        /// The format, value, symbolic flag and format flags are read live from the wrapped
        /// constant on each access, not copied at construction.
        /// </summary>
        public Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format ConstantFormat
        {
            get 
            {
                return MyConstant.ConstantFormat;
            }
        }

        public Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo ConstantValue
        {
            get 
            {
                return MyConstant.ConstantValue;
            }
        }

        public bool IsSymbolic
        {
            get 
            {
                return MyConstant.IsSymbolic;
            }
        }

        public Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags FormatFlags
        {
            get
            {
                return MyConstant.FormatFlags;
            }
        }

        public Siemens.Automation.ObjectFrame.ICoreObject TagRef
        {
            get 
            {
                // Always null, whatever tag the real ident refers to, so callers of a deposit must
                // cope with a missing tag object.
                return null; // do not access RealIdent
            }
        }

        #endregion

        #region IExternalTagInfo Members
        public string GetComment()
        {
            // Returns an empty string instead of the wrapped ident's comment, so a deposit never
            // supplies comment text.
            return string.Empty; // do not access RealIdent
        }
        #endregion
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class DataTypeBlockDeposit : OperandDeposit, DOLInternal.Ident.IDataTypeBlock
    {
        /// <summary>
        /// Typed view of MyIdent. It is null if the ident is not an IDataTypeBlock, and the
        /// forwarding members then throw.
        /// </summary>
        DOLInternal.Ident.IDataTypeBlock MyDataTypeBlock { get { return MyIdent as DOLInternal.Ident.IDataTypeBlock; } }
        public DataTypeBlockDeposit(DOLInternal.Ident.IDataTypeBlock realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region IDataTypeBlock Members

        public DateTime InterfaceModified
        {
            get { return MyDataTypeBlock.InterfaceModified; }
        }

        #endregion

        #region ITypeOperand Members

        public int Number
        {
            get { return MyDataTypeBlock.Number; }
        }

        public DateTime StructureModified
        {
            get { return MyDataTypeBlock.StructureModified; }
        }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlockType
        {
            get { return MyDataTypeBlock.BlockType; }
        }

        /// <summary>
        /// Builds the data view from the core block object returned by GetBlock below, not from a
        /// view held by the wrapped ident. Any null handling depends on what the wrapped ident's
        /// GetBlock returns.
        /// </summary>
        public IMemberDataView GetMemberDataView()
        {
            return Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member.BlockInterfaceHelper.CreateDataView(GetBlock());
        }

        public ICoreObject GetBlock()
        {
            return MyDataTypeBlock.GetBlock();
        }

        public IIECPLObject GetBlockBL()
        {
            // Converts the same core block that GetBlock returns into its IECPL object, so both
            // calls see one block.
            return IecplUtilities.GetIECPLObject(GetBlock());
        }

        public Guid TypeGUID
        {
            get { return MyDataTypeBlock.TypeGUID; }
        }

        public Guid VersionGUID
        {
            get { return MyDataTypeBlock.VersionGUID; }
        }

        #endregion
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class DBBlockDeposit : OperandDeposit, DOLInternal.Ident.IDBBlockInternal
    {
        /// <summary>
        /// Typed as the internal DB interface. Members that only the external IDBBlock or
        /// IDepDBBlockPrivate declare cast this value again below.
        /// </summary>
        DOLInternal.Ident.IDBBlockInternal MyDB { get { return MyIdent as DOLInternal.Ident.IDBBlockInternal; } }
        /// <summary>
        /// Accepts any external IDBBlock, but all members forward through MyDB. The ident must
        /// therefore also implement IDBBlockInternal, or MyDB is null and the members throw.
        /// </summary>
        public DBBlockDeposit(DOLExternal.Ident.IDBBlock realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region ITypeOperand
        public int Number
        {
            get { return MyDB.Number; }
        }

        public DateTime StructureModified
        {
            get { return MyDB.StructureModified; }
        }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlockType
        {
            get { return MyDB.BlockType; }
        }

        public IMemberDataView GetMemberDataView()
        {
            // Always null, unlike DataTypeBlockDeposit, which builds a view from its block.
            // Callers must handle a DB deposit that has no member data view.
            return null;
        }

        public ICoreObject GetBlock()
        {
            return MyDB.GetBlock();
        }

        public IIECPLObject GetBlockBL()
        {
            return IecplUtilities.GetIECPLObject(GetBlock());
        }

        public Guid TypeGUID
        {
            get { return MyDB.TypeGUID; }
        }

        public Guid VersionGUID
        {
            get { return MyDB.VersionGUID; }
        }

        #endregion

        #region IDBBlock Members

        public DateTime InterfaceModified
        {
            get { return MyDB.InterfaceModified; }
        }

        public bool IsInstance
        {
            // Casts to the external DB interface because the internal one is used for MyDB. The
            // cast throws if MyDB is null or does not implement it.
            get { return ((DOLExternal.Ident.IDBBlock)MyDB).IsInstance; }
        }

        public DOLExternal.Ident.ITypeOperand GetReferencedType()
        {
            return ((DOLExternal.Ident.IDBBlock)MyDB).GetReferencedType();
        }

        public bool ReadOnly
        {
            get { return ((DOLExternal.Ident.IDBBlock)MyDB).ReadOnly; }
        }

        public bool Unlinked
        {
            get { return ((DOLExternal.Ident.IDBBlock)MyDB).Unlinked; }
        }

        public Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType TypeOfDB
        {
            get { return ((DOLExternal.Ident.IDBBlock)MyDB).TypeOfDB; }
        }

        public bool NonRetain
        {
            // A direct cast, not "as". Reading NonRetain throws an InvalidCastException when the
            // wrapped ident does not implement IDepDBBlockPrivate, even though the property is
            // declared on every DB deposit.
            get { return ((DOL.IdentBl.Interfaces.IDepDBBlockPrivate)MyDB).NonRetain; }
        }

        #endregion
    }

    /// <summary>
    /// Deposit of a dependent DB block.
    /// </summary>
    internal class DepDBBlockDeposit : DBBlockDeposit, DOL.IdentBl.Interfaces.IDepDBBlockPrivate
    {
        /// <summary>
        /// Adds no members of its own. It meets IDepDBBlockPrivate through the inherited NonRetain,
        /// which reads the value back from the wrapped dependent DB.
        /// </summary>
        public DepDBBlockDeposit(DOLInternal.Ident.IDepDBBlock realIdent, imp.IdentDepository depository) : base(realIdent, depository)
        { }
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class ExpressionDeposit : OperandDeposit, DOLExternal.Ident.IExpression
    {
        /// <summary>
        /// Typed view of MyIdent. It is null for idents that are not expressions.
        /// </summary>
        DOLExternal.Ident.IExpression MyExpression { get { return MyIdent as DOLExternal.Ident.IExpression; } }
        public ExpressionDeposit(DOLExternal.Ident.IExpression realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region IExpression

        public int BRIVOBEX_UID
        {
            get { return MyExpression.BRIVOBEX_UID; }
        }

        public int? ConstantValue 
        {
            get { return MyExpression.ConstantValue; } 
            // The setter writes straight into the wrapped expression, so the new value also shows
            // through the real ident and any other holder of it.
            set { MyExpression.ConstantValue = value; }
        }

        #endregion
    }

    /// <summary>
    /// Represents an global DB access operand which is complemented by an absolute storage address.
    /// </summary>
    internal class GlobalAccessDeposit : SimaticStorageDeposit, DOLExternal.Ident.IGlobalAccess
    {
        public GlobalAccessDeposit(DOLExternal.Ident.IGlobalAccess realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }
        /// <summary>
        /// Typed view of MyIdent, used by every IGlobalAccess member below.
        /// </summary>
        DOLExternal.Ident.IGlobalAccess MyGlobalAccess { get { return MyIdent as DOLExternal.Ident.IGlobalAccess; } }

        #region IGlobalAccess Members

        public int DBRefID
        {
            get { return MyGlobalAccess.DBRefID; }
        }

        public int DBNumber
        {
            get { return MyGlobalAccess.DBNumber; }
        }

        public Automation.ObjectFrame.ICoreObject GetBlock()
        {
            return MyGlobalAccess.GetBlock();
        }

        public IDataBlock GetBlockBL()
        {
            // Takes the data block from the wrapped ident directly, unlike the block deposits,
            // which convert their core block through IecplUtilities.
            return MyGlobalAccess.GetBlockBL();
        }

        public bool IsInOutComponent
        {
            // Always false; the wrapped global access is not asked.
            get { return false; }
        }

        public Types.DOLExternal.TypeSystem.S7Any GetClassicAnyPointer()
        {
            return MyGlobalAccess.GetClassicAnyPointer();
        }

        public bool ReadOnlyBlock
        {
            get { return MyGlobalAccess.ReadOnlyBlock; }
        }

        public bool UnlinkedBlock
        {
            get { return MyGlobalAccess.UnlinkedBlock; }
        }
        #endregion
    }

    /// <summary>
    /// Represents an interface parameter access operand which is complemented by an absolute storage address.
    /// </summary>
    internal class InterfaceAccessDeposit : SimaticStorageDeposit, DOLExternal.Ident.IInterfaceAccess
    {
        public InterfaceAccessDeposit(DOLExternal.Ident.IInterfaceAccess realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }
        /// <summary>
        /// Typed view of MyIdent. Parameter number and relative offset are read from it on every
        /// access.
        /// </summary>
        DOLExternal.Ident.IInterfaceAccess MyInterfaceAccess { get { return MyIdent as DOLExternal.Ident.IInterfaceAccess; } }

        #region IInterfaceAccess Members

        public uint ParaNum
        {
            get { return MyInterfaceAccess.ParaNum; }
        }

        public uint RelOffset
        {
            get { return MyInterfaceAccess.RelOffset; }
        }
        #endregion
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class NamedValueIdentDeposit : ConstantDeposit, DOLExternal.Ident.INamedValueIdent
    {
        /// <summary>
        /// The inherited ConstantDeposit members reach this same ident through MyConstant, so
        /// constant data and named value data both come from one object.
        /// </summary>
        DOLExternal.Ident.INamedValueIdent MyNamedValueIdent { get { return MyIdent as DOLExternal.Ident.INamedValueIdent; } }
        public NamedValueIdentDeposit(DOLExternal.Ident.INamedValueIdent realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region INamedValueIdent Members

        public string NamedValueTypeName
        {
            get
            {
                return MyNamedValueIdent.NamedValueTypeName;
            }
        }

        public int NamedValueTypeRefId
        {
            get
            {
                return MyNamedValueIdent.NamedValueTypeRefId;
            }
        }

        public Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValue GetNamedValue()
        {
            return MyNamedValueIdent.GetNamedValue();
        }

        #endregion
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class NamedValueTypeIdentDeposit : OperandDeposit, DOLInternal.Ident.INamedValueTypeIdentInternal
    {
        /// <summary>
        /// Typed as the internal named value type interface, while the constructor accepts the
        /// external one. The ident must implement both, or MyNamedValueIdent is null and the
        /// members throw.
        /// </summary>
        DOLInternal.Ident.INamedValueTypeIdentInternal MyNamedValueIdent { get { return MyIdent as DOLInternal.Ident.INamedValueTypeIdentInternal; } }
        public NamedValueTypeIdentDeposit(DOLExternal.Ident.INamedValueTypeIdent realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region INamedValueTypeIdent Members

        public Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo DefaultValue
        {
            get { return MyNamedValueIdent.DefaultValue; }
        }

        public string SourceDefaultValue
        {
            get { return MyNamedValueIdent.SourceDefaultValue; }
        }

        public uint TypeRId
        {
            get { return MyNamedValueIdent.TypeRId; }
        }

        public Siemens.Automation.DomainModel.UnitElementAccess AccessQualifier
        {
            get { return MyNamedValueIdent.AccessQualifier; }
        }

        public Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType GetNamedValueType()
        {
            return MyNamedValueIdent.GetNamedValueType();
        }
        #endregion
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class NativeIdentDeposit : StorageDeposit, DOLExternal.Ident.INativeIdent
    {
        /// <summary>
        /// Typed view of MyIdent. Reserved and IsAlwaysReserved are stored on the wrapped ident,
        /// while Used goes through the base class.
        /// </summary>
        DOLExternal.Ident.INativeIdent MyNativeIdent { get { return MyIdent as DOLExternal.Ident.INativeIdent; } }
        public NativeIdentDeposit(DOLExternal.Ident.INativeIdent realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region INativeIdent Members

        public Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location Location
        {
            get { return MyNativeIdent.Location; }
        }

        public uint Number
        {
            get { return MyNativeIdent.Number; }
        }

        /// <summary>
        /// An auto-property held by the deposit itself, so it is not forwarded and is not seen by
        /// the real ident.
        /// </summary>
        public bool IsDest { get; set; }

        /// <summary>
        /// Setting true forwards at once and returns, leaving Used as it is. Setting false clears
        /// the wrapped flag only when IsAlwaysReserved is false, but it always clears Used. For
        /// example, with IsAlwaysReserved true, setting Reserved to false leaves Reserved true and
        /// sets Used to false.
        /// </summary>
        public bool Reserved
        {
            get
            {
                return MyNativeIdent.Reserved;
            }
            set
            {
                if (value)
                {
                    MyNativeIdent.Reserved = true;
                    return;
                }

                // an ident once defined as 'IsAlwaysReserved' stays reserved
                if (!IsAlwaysReserved)
                {
                    MyNativeIdent.Reserved = false;
                }
                // Runs on both false paths, including the one that keeps the reservation.
                // Assigning false through the Used override below never throws.
                Used = false;
            }
        }

        /// <summary>
        /// Setting true also reserves the ident, which keeps the rule that an always-reserved ident
        /// is reserved. Setting false leaves Reserved unchanged, so it must be cleared separately
        /// through the Reserved setter.
        /// </summary>
        public bool IsAlwaysReserved
        {
            get
            {
                return MyNativeIdent.IsAlwaysReserved;
            }
            set
            {
                MyNativeIdent.IsAlwaysReserved = value;
                if (value)
                {
                    MyNativeIdent.Reserved = true;
                }
            }
        }

        /// <summary>
        /// Enforces the order "reserve, then use" for native idents: setting Used to true on an
        /// unreserved ident throws.
        /// </summary>
        public override bool Used
        {
            get
            {
                return base.Used;
            }
            set
            {
                // The base value is stored before the check, so when the exception below is
                // thrown, Used has already been set to true on the base.
                base.Used = value;

                // use before reserved
                if (value && (!MyNativeIdent.Reserved))
                {
                    throw new InvalidOperationException("nativeIdent.Reserved should be set to TRUE before nativeIdent.Used !");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class NativeIndirectDeposit : NativeIdentDeposit, DOLExternal.Ident.INativeIndirect
    {
        /// <summary>
        /// Hides the base class's MyNativeIdent with an INativeIndirect view of the same ident. The
        /// inherited Reserved, IsAlwaysReserved and Used logic keeps working through the base view.
        /// </summary>
        DOLExternal.Ident.INativeIndirect MyNativeIdent { get { return MyIdent as DOLExternal.Ident.INativeIndirect; } }
        public NativeIndirectDeposit(DOLExternal.Ident.INativeIndirect realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region INativeIndirect Members

        public bool Granted
        {
            get { return MyNativeIdent.Granted; }
        }

        public bool TypeSafe
        {
            get { return MyNativeIdent.TypeSafe; }
        }

        public int SlotOffsetIdentRefId
        {
            get { return MyNativeIdent.SlotOffsetIdentRefId; }
        }

        public bool IsByteBool
        {
            get { return MyNativeIdent.IsByteBool; }
            // The setter writes through to the wrapped indirect ident, so the change does not stay
            // local to the deposit.
            set { MyNativeIdent.IsByteBool = value; }
        }

        public uint ConstOffset
        {
            get { return MyNativeIdent.ConstOffset; }
        }
        #endregion
    }

    /// <summary>
    /// This class is the idents contained in a proxy.<br/>
    /// It has only one purpose: to store real informations for the XRefMerger.
    /// </summary>
    internal class NativeRegisterDeposit : StorageDeposit, DOLExternal.Ident.INativeRegister
    {
        /// <summary>
        /// Typed view of MyIdent. It is null if the ident is not a native register, and
        /// RegisterName then throws.
        /// </summary>
        DOLExternal.Ident.INativeRegister MyNativeRegister { get { return MyIdent as DOLExternal.Ident.INativeRegister; } }
        public NativeRegisterDeposit(DOLExternal.Ident.INativeRegister realIdent, imp.IdentDepository depository)
            : base(realIdent, depository)
        { }

        #region INativeRegister Members

        public DOLExternal.Ident.RegisterName RegisterName
        {
            get { return MyNativeRegister.RegisterName; }
        }

        #endregion
    }
    #endregion
}
