using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.Interfaces.DOLExternal.Types;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory {
    /// <summary>
    /// Combines all public and internal factory contracts into one internal factory.
    /// </summary>
    public interface IIdentFactoryInternal : IIdentFactory, IBaseIdentFactory, INativeIdentFactory, IBaseIdentFactoryInternal, INativeIdentFactoryInternal {

        //IMC expects IIdent to be returned by creation methods, so that it could be handled or enhanced in other methods before it is registered (add locations, replacements, ...), or update locations..?
        IIdent CreateIdent( Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xRefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice = AccessModifier.NoSlice );
        
        /// <summary>
        /// The location is nullable, so an expression can be created without a cross reference
        /// location.
        /// </summary>
        IExpression CreateExpression( Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation, int BRIVOBEX_UID );

        /// <summary>
        /// Takes an absolute offset and width alongside the name path.
        /// </summary>
        IIndirectDBAccess CreateIndirectDBAccess
        ( Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation,
            PathElement[] namePath,
            uint absOffset,
            OperandWidth width );

        /// <summary>
        /// Create dtb or storage idents for datatypeblock;
        /// </summary>
        IIdent CreateDataTypeBlockOrIdent(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope);

        /// <summary>
        /// Slice defaults to NoSlice, meaning the whole element is accessed.
        /// </summary>
        IDataTypeAccess CreateDataTypeAccess(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation, PathElement[] structurePath, AccessModifier slice = AccessModifier.NoSlice );

        /// <summary>
        /// Returns a storage ident in either case, so callers see one return type.
        /// </summary>
        ISimaticStorage CreateDataTypeAccessOrStorage(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice = AccessModifier.NoSlice);

        /// <summary>
        /// Both overloads are obsolete; new code should call CreateSimaticStorage.
        /// </summary>
        [Obsolete("Please use CreateSimaticStorage(CrossRefLocation, IMember) instead.")]
        IInterfaceAccess CreateInterfaceAccess
        ( Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation,
            AccessResult accessResult );

        [Obsolete("Please use CreateSimaticStorage(CrossRefLocation, IMember) instead.")]
        IInterfaceAccess CreateInterfaceAccess
        ( Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation,
            IMember member );

        /// <summary>
        /// Factory method to create simatic storage with given parameters
        /// </summary>
        /// <param name="xrefLocation">
        /// The source reference where this storage gets accessed.
        /// </param>
        /// <param name="member">
        /// The member of a block in witch a storage is located.
        /// </param>
        /// <returns>Simatic storage created.</returns>
        ISimaticStorage CreateSimaticStorage(
            Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation,
            IMember member
            );

        /// <summary>
        /// Returns a general IIdent for the given tag.
        /// </summary>
        IIdent CreateTagIdent
        ( Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation,
            Automation.DomainServices.IBLTag tag );

        /// <summary>
        /// The simple access modifier is separate from slice, which again defaults to NoSlice.
        /// </summary>
        ISimaticStorage CreateStorageFromStructurePath(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xrefLocation, PathElement[] structurePath, SimpleAccessModifier simpleAccessModifier, AccessModifier slice = AccessModifier.NoSlice );

        /// <summary>
        /// Creates a reference operand from a structure path and scope at the given location.
        /// </summary>
        IReferenceOperand CreateReferenceOperand
        ( Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xRefLocation,
            PathElement[] structurePath,
            OperandScope scope );

        /// <summary>
        /// The path names the structure holding the named value, and namedValue selects the entry.
        /// </summary>
        INamedValueIdent CreateNamedValueIdent
        ( Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xRefLocation,
            PathElement[] nvtStructurePath,
            string namedValue,
            OperandScope scope );

    }

    /// <summary>
    /// Factory for virtual resources and native area accesses.
    /// </summary>
    public interface INativeIdentFactoryInternal {

        /// <summary>
        /// Create a virtual resource ident based on the given type.
        /// </summary>
        /// <param name="operandType">The data type of the virtual resource ident that is to be created.</param>
        /// <returns>The created virtual resource ident.</returns>
        IVirtualResource CreateVirtualResource( Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType );
        
        /// <summary>
        /// Create a virtual resource ident based on the given type and size
        /// </summary>
        /// <param name="operandSwType">The data type of the virtual resource ident that is to be created</param>
        /// <param name="lStackType">type of the virtual resource. Default is used for VR area!</param>
        /// <param name="member">Optional MemberContainer.</param>
        /// <returns>A virtual resource ident</returns>
        IVirtualResource CreateVirtualResource( Types.DOLExternal.TypeSystem.ISplSwType operandSwType,
                                                LocalStackStorageType lStackType = LocalStackStorageType.Default, IMemberContainer member = null);
        
        /// <summary>
        /// Create virtual resource idents for Fast IF User Decalartion
        /// </summary>
        /// <param name="operandSwType">The data type of the virtual resource ident that is to be created</param>
        /// <param name="bitSize">size of it in bit</param>
        /// <param name="lStackType">type of the virtual resource. Default is used for VR area!</param>
        /// <param name="member">Optional MemberContainer.</param>
        /// <returns>A virtual resource ident</returns>
        IVirtualResource CreateVirtualResource( Types.DOLExternal.TypeSystem.ISplSwType operandSwType,
                                                uint bitSize, 
                                                LocalStackStorageType lStackType = LocalStackStorageType.Default, IMemberContainer member = null);

        /// <summary>
        /// Offset and length are unsigned and set the accessed span within the given area.
        /// </summary>
        INativeAreaAccess CreateNativeAreaAccess( Area area, uint offset, uint length );
 
    }
}
