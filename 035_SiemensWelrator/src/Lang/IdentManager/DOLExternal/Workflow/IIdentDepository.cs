using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages .Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>
    /// Public API of the IdentDepository
    /// </summary>
    [PublicUse]
    public interface IIdentDepository
    {
        #region IdentManager Access Functionality

        /// <summary>
        /// Gets an ident by its refId
        /// </summary>
        /// <param name="refId">reference id of the ident in the IdentManager</param>
        /// <returns>ident instance</returns>
        IIdent Get(int refId);       

        /// <summary>
        /// Removes references of an ident (and its children) by decrementing its reference counters.
        /// </summary>
        /// <param name="ident">ident we want to remove reference counters from.</param>     
        void ReleaseIdent(IIdent ident);

        /// <summary>
        /// <para>Deletes the references of all idents internal children.</para>
        /// <para>Clean up step to erase all idents referenced by external children.</para>
        /// <para>Which includes removing all residuals such as ports (removes all references of external local data pins, if not referenced by anything else (e.g. logic ));</para>       
        /// <para>This method must only be called by the library/block during its GetReferenceValues method</para>
        /// </summary>
        void Purge();
        
        /// <summary>
        /// Gets access to the XmlExportImport interface.
        /// </summary>
        IIdentDepositoryXml XmlExportImport { get; }
        #endregion 
        #region IdentDepository specific implementation

        /// <summary>
        /// Registers the specified target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>returns the identmanager cookie of the registered IdentManager.</returns>
        IIdentManagerCookie Register(ICoreObject target);

        /// <summary>
        /// Un-registers the specified cookie.
        /// </summary>
        /// <param name="cookie">The cookie.</param>
        void UnRegister(IIdentManagerCookie cookie);
        /// <summary>
        /// Creates a constant
        /// </summary>
        /// <param name="display">string representation of the constant value</param>
        /// <param name="constValue">value of the constant</param>
        /// <param name="formatFlags">display format of the constant</param>
        /// <returns>a new (to be deposited!) constant</returns>
        IConstant DepositConstant(string display, IInitInfo constValue, FormatFlags formatFlags);

        /// <summary>
        /// Creates a DbBlock with given type and number
        /// </summary>
        /// <param name="blockType">type of the db block</param>
        /// <param name="blockNumber">number of the db block</param>
        /// <returns>deposittable db block</returns>
        IDBBlock DepositDbBlock(BlockClass blockType, int blockNumber);

        /// <summary>
        /// Creates a simple access with given parameters
        /// </summary>
        /// <param name="range">data area the database access should refer to</param>
        /// <param name="bitAddress">in this string absolute bit offset</param>
        /// <param name="width">size of the simple access in bits (bool, byte, word, dword)</param>
        /// <param name="simpleAccessModifier">access modifier flags</param>
        /// <returns>a new simple access</returns>
        ISimpleAccess DepositSimpleAccess(OperandRange range, uint bitAddress, OperandWidth width, SimpleAccessModifier simpleAccessModifier);

        /// <summary>
        /// Creates a simple access with given parameters as a reference with type
        /// </summary>
        /// <param name="range">data area the database access should refer to</param>
        /// <param name="bitAddress">in this string absolute bit offset</param>
        /// <param name="width">size of the simple access in bits (bool, byte, word, dword)</param>
        /// <param name="simpleAccessModifier">access modifier flags</param>
        /// <param name="type">the referenced type of the simple accces</param>
        /// <returns>a new simple access</returns>
        ISimpleAccess DepositSimpleAccess(OperandRange range, uint bitAddress, OperandWidth width,
            SimpleAccessModifier simpleAccessModifier, TypeClass type);

        /// <summary>
        /// Creates a global access to a variable in DBx.
        /// </summary>
        /// <param name="dbNumber">Number of the DB block.</param>
        /// <param name="absOffset">Absolute offset of the variable in DBx.</param>
        /// <param name="bitSize">Size of the variable in bits.</param>
        /// <param name="dbArea">Global or Instance DB.</param>
        /// <param name="accessedType">Accessed type.</param>
        /// <param name="modifier">Value qualifier. Default value is <see cref="AccessModifier.Default"/>.</param>
        /// <param name="isByteBool">If true, defines a 8 bit bool variable in DBx.</param>
        IGlobalAccess DepositGlobalAccess(int dbNumber, uint absOffset, uint bitSize,
            ParameterArea dbArea, TypeClass accessedType,
            AccessModifier modifier = AccessModifier.Default, bool isByteBool = false);

        /// <summary>
        /// Creates a single word(s) access in DBx.
        /// </summary>
        /// <param name="dbNumber">Number of the DB block.</param>
        /// <param name="absOffset">Absolute offset of the variable in DBx.</param>
        /// <param name="accessedType">Accessed type of the variable at 'absOffset'. </param>
        /// <param name="dbArea">Global or Instance DB.</param>
        /// <param name="bitSize">Size of the variable in bits.</param>
        /// <param name="penaltyBytes">The penalty bytes (none where the caller gives none).</param>
        /// <returns>A deposited IAbsoluteGlobalAccess for a single word(s) access.</returns>
        IAbsoluteGlobalAccess DepositAbsoluteGlobalAccess(int dbNumber, uint absOffset,
            ISplSwType accessedType, ParameterArea dbArea, uint bitSize, uint penaltyBytes = 0);

        /// <summary>
        /// Deposits an absolute global array access.
        /// </summary>
        /// <param name="dbNumber">The DB number.</param>
        /// <param name="absOffset">The absolute byte offset.</param>
        /// <param name="accessedType">Result of the operation. The accessed type of the variable at byteOffset. 
        /// For an array, this is the array type and the type at the end of a linked list.</param>
        /// <param name="dbArea">The DB area.</param>
        /// <param name="bitSize">Size of the variable in bits.</param>
        /// <param name="penaltyBytes">The penalty bytes.</param>
        /// <param name="subtype">The subtype.</param>
        /// <param name="bounds">The array bounds.</param>
        /// <returns>
        /// Returns a non-caching/depositing IAbsoluteGlobalAccess instance for this array access.
        /// </returns>
        IAbsoluteGlobalAccess DepositAbsoluteGlobalArrayAccess(int dbNumber, uint absOffset,
            ISplSwType accessedType, ParameterArea dbArea, uint bitSize, uint penaltyBytes,
            ISplSwType subtype, IList<IDimension> bounds);

        /// <summary>
        /// Creates a global access from a IMember instance.
        /// </summary>
        /// <param name="member">IMember instance that we access globally.</param>
        /// <returns>A new (deposited) ident object for the global access.</returns>
        IGlobalAccess DepositGlobalAccess(IMember member);

        /// <summary>
        /// Creates an interface access in DBx.
        /// </summary>
        /// <param name="absOffset">Absolute offset of the variable in DBx.</param>
        /// <param name="width">Operand width of the variable in bits.</param>
        /// <param name="parameterArea">In or Out section</param>        
        IInterfaceAccess DepositInterfaceAccess(uint absOffset, OperandWidth width, ParameterArea parameterArea);

        /// <summary>
        /// Creates an interface access in DBx.
        /// </summary>
        /// <param name="absOffset">Absolute offset of the variable in DBx.</param>
        /// <param name="type">The operand's software type</param>
        /// <param name="bitsize">Size of the variable in bits.</param>
        /// <param name="parameterArea">In or Out section</param>
        /// <param name="section">The section.</param>
        /// <param name="isByteBool">True if the variable is a reference to a BYTE_BOOL</param>
        /// <remarks>Note that the member may be null for compiler generated parameters.</remarks>
        [Obsolete("Please use DepositInterfaceAccess(uint absOffset, OperandSoftwareType type, ...).")]
        IInterfaceAccess DepositInterfaceAccess(uint absOffset, TypeClass type, uint bitsize,
            ParameterArea parameterArea, Section section, bool isByteBool);
        /// <summary>
        /// Creates an interface access in DBx.
        /// </summary>
        /// <param name="absOffset">Absolute offset of the variable in DBx.</param>
        /// <param name="type">The operand's software type</param>
        /// <param name="bitsize">Size of the variable in bits.</param>
        /// <param name="parameterArea">In or Out section</param>
        /// <param name="section">The section.</param>
        /// <param name="isByteBool">True if the variable is a reference to a BYTE_BOOL</param>
        /// <remarks>Note that the member may be null for compiler generated parameters.</remarks>
        IInterfaceAccess DepositInterfaceAccess(uint absOffset, ISplSwType type, uint bitsize,
            ParameterArea parameterArea, Section section, bool isByteBool);


        /// <summary>
        /// Deposits a native ident.
        /// </summary>
        /// <param name="operandType">Type of the operand.</param>
        /// <param name="location">Location of the accu,  register or MCR stack index.</param>
        /// <param name="scope">The operand scope.</param>
        /// <param name="slotNumber">The slot number.</param>
        INativeIdent DepositNativeIdent(TypeClass operandType, Location location, OperandScope scope, int slotNumber);

        /// <summary>
        /// Deposits a native register.
        /// </summary>
        /// <param name="register">The register.</param>
        /// <param name="operandType">Type of the operand.</param>
        INativeRegister DepositNativeRegister(RegisterName register, TypeClass operandType);

        /// <summary>
        /// Deposits a native indirect. Might be a memory indirect, or a register indirect, but not a
        /// area-internal indirect.
        /// </summary>
        /// <param name="pointerScope">The pointer scope.</param>
        /// <param name="pointerNumber">The pointer number.</param>
        /// <param name="pointerLocation">Location of the pointer indirect data.</param>        
        /// <param name="pointerOffset">Byte-Offset.</param>
        /// <param name="granted">if set to <c>true</c> [granted].</param>
        /// <param name="typeSafe">if set to <c>true</c> [typed].</param>
        /// <param name="parentSpecificStatement">The parent specific statement.</param>
        INativeIndirect DepositNativeIndirect(OperandScope pointerScope, int pointerNumber, Location pointerLocation, uint pointerOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement);
        /// <summary>
        /// Deposits a native indirect. Might be an area-internal, indirect or a register indirect, but not a
        /// memory indirect (ptr).
        /// </summary>
        /// <param name="pointerScope">The pointer scope. Must not be memory.</param>
        /// <param name="pointerNumber">The pointer number.</param>
        /// <param name="slotLocation">Location of the slot indirect data.</param>
        /// <param name="slotScope">The slot scope.</param>
        /// <param name="slotNumber">The slot number.</param>
        /// <param name="granted">If true, the register may be changed for the purpose of an optimized access.</param>
        /// <param name="typeSafe">if set to <c>true</c> [typed].</param>
        /// <param name="parentSpecificStatement">The parent specific statement.</param>
        INativeIndirect DepositNativeIndirect(OperandScope pointerScope, int pointerNumber, Location slotLocation,
            OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement);

        /// <summary>
        /// Deposits a virtual resource.
        /// </summary>
        /// <param name="operandSwType">The operand SwType.</param>
        /// <param name="location">The location.</param>
        /// <param name="bitSize">Size of the virtual resource in bits.</param>
        /// <param name="widestMemberBitSize">The widest member bit-size. Usually for PW values this is 16 and for PD values this is
        /// 32. Paramter only set if the size of this IVN is actually suffering from a penality. No effect otherwise.</param>
        /// <param name="parameterArea">The parameter's area.</param>
        /// <param name="member">The member representing ths virtual resource.</param>
        /// <param name="number">Virtual resource number from the block's memory area.</param>
        IVirtualResource DepositVirtualResource(ISplSwType operandSwType, Location location, uint bitSize, uint widestMemberBitSize, ParameterArea parameterArea, IMemberContainer member, uint number);

        /// <summary>
        /// Creates an deposittable copy of given IConstant.
        /// </summary>
        /// <param name="constant">The template IConstant object.</param>
        /// <returns>
        /// Returns the copy.
        /// </returns>
        IConstant DepositConstant(IConstant constant);

        /// <summary>
        /// Creates an deposittable copy of given ISimpleAccess.
        /// </summary>
        /// <param name="simpleAccess">The template ISimpleAccess object.</param>
        /// <returns>
        /// Returns the copy.
        /// </returns>
        ISimpleAccess DepositSimpleAccess(ISimpleAccess simpleAccess);

        /// <summary>
        /// Creates a deposittable copy of given IGlobalAccess.
        /// </summary>
        /// <param name="globalAccess">The template IGlobalAccess object.</param>
        /// <returns>
        /// Returns the copy.
        /// </returns>
        IGlobalAccess DepositGlobalAccess(IGlobalAccess globalAccess);

        /// <summary>
        /// Creates a deposittable copy of given IInterfaceAccess.
        /// </summary>
        /// <param name="interfaceAccess">The template IInterfaceAccess object.</param>
        /// <returns>
        /// Returns the copy.
        /// </returns>
        IInterfaceAccess DepositInterfaceAccess(IInterfaceAccess interfaceAccess);

        /// <summary>
        /// Deposits the ident. Just checks for existing ident and caches if it was not cached.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns>
        /// Returns the ident that is in cache after this call.
        /// </returns>
        IIdent DepositIdent(IIdent ident);
        #endregion
    }
}
