namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using System;
    using System.Collections.Generic;


    using Automation.ObjectFrame;

    using DACPrivate.DataAbstraction;


    using DOLExternal.Factory;
    using DOLExternal.Ident;
    using DOLInternal.Ident;

    using IdentBl;


    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    using Tools;

    using Types.DOLExternal.TypeSystem;

    /// <summary>
    /// This interface contains all BlockInterface specific factories (and for convenience it also implements some DataType factories as well)
    /// </summary>
    [BoundaryInterface(typeof(InterfaceIdentFactoryImpl))]
    internal interface IInterfaceIdentFactory 
    {
        /// <summary>
        /// Returns the fill-up data, the resulting ident state and the access objects together, so
        /// the state given by the caller may come back changed. Unit state validation is on by
        /// default.
        /// </summary>
        Tuple<TempBlockAccessData, IdentStates, IAccessObject[]> FillUpGlobalAccessData(TypeOperand blockIdent, PathElement[] structurePath,
            AccessModifier modifier, IdentStates identState, AccessResult accessResult, ParameterArea area, bool validateUnitState = true);

        /// <summary>
        /// Global access from a member alone; the data block is not passed, unlike the overload
        /// that takes the data block.
        /// </summary>
        IGlobalAccess CreateGlobalAccess(CrossRefLocation? xrefLocation, IMember member);

        /// <summary>
        /// Factory method for indirect DB dependent ident creation
        /// </summary>
        /// <param name="lStackIdent">SPL type defined on the DB type</param>
        /// <returns>indirect DB access for specified member</returns>
        IIndirectDBAccess CreateIndirectDbAccess(IInterfaceAccess lStackIdent, uint absOffset, OperandWidth width);

        /// <summary>
        /// factory method for indirect dependent ident creation (simplified access via DBX or DBB only)
        /// </summary>
        /// <returns>indirect DB access for specified member</returns>
        IIndirectDBAccess CreateIndirectDBAccess(CrossRefLocation? xrefLocation, PathElement[] namePath, uint absOffset, OperandWidth width);

        /// <summary>
        /// Factory method for DataTypeAccess
        /// </summary>
        /// <returns>DataTypeAccess ident</returns>
        IDataTypeAccess CreateDataTypeAccessDeterministic(CrossRefLocation? xrefLocation, PathElement[] structurePath, AccessModifier slice);

        /// <summary>
        /// This is the basic Factory Method for Ident creation
        /// </summary>
        IDataTypeAccess CreateDataTypeAccess(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice);

        /// <summary>
        /// This method decides if ObjectOperandMatches is generated or a storage ident
        /// </summary>
        ISimaticStorage CreateDataTypeAccessOrStorage(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice);

        /// <summary>
        ///This is the base factory method
        /// </summary>
        IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, uint absOffset, OperandWidth width, ParameterArea parameterArea);

        /// <summary>
        ///This is the base factory method.
        /// </summary>
        IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, uint absOffset, uint bitSize, ParameterArea parameterArea);

        /// <summary>
        /// This is the basic factory method. (use structure path to allow subaccess)
        /// </summary>
        IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, AccessResult accessResult);

        /// <summary>
        /// Factory method for interface access with explicitly SPL type definition on the DB type definition.
        /// </summary>
        /// <param name="member">member of the DB type</param>
        IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, IMember member);

        /// <summary>
        /// Factory method for special use cases.<para/>
        ///
        /// create idents for interface-, lstack-, db areas and optional searching for
        /// existing idents in temporal or persistent dictionart
        /// </summary>
        /// <param name="searchIdent">flag indicates to perform search for an existing ident in ident administration</param>
        /// <returns>created ident for</returns>
        IInterfaceAccess CreateInterfaceAccessInternal(CrossRefLocation? xrefLocation, AccessResult accessResult,
            PathElement[] structurePath, AccessModifier modifier, bool searchIdent);

        /// <summary>
        /// factory method for LStack access object identifier creation, the variable is declared
        /// but used directly it passed as pointer to map it
        /// </summary>
        IInterfaceAccess CreateLStackAccess(ISplSwType swType, uint bitSize, uint widestMemberSize, LocalStackStorageType lStackType = LocalStackStorageType.NotDefined);

        /// <summary>
        /// Access by DB number and absolute offset; the location here is not nullable.
        /// </summary>
        IGlobalAccess CreateGlobalAccess(CrossRefLocation xrefLocation, int dbNumber, uint absOffset, OperandWidth width);

        /// <summary>
        /// Overload without a cross-reference location, where the parameter area names the accessed
        /// area instead.
        /// </summary>
        IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, ParameterArea paramArea);

        /// <summary>
        /// The most explicit overload: the bit size, type class and modifier are all given by the
        /// caller, and checkType decides whether the accessed type is checked.
        /// </summary>
        IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, uint bitSize, ParameterArea dbArea, TypeClass accessedType, AccessModifier modifier, bool isByteBoolAccess, bool checkType);

        /// <summary>
        /// Same as the width overload, with an access modifier added.
        /// </summary>
        IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, ParameterArea paramArea, AccessModifier modifier);

        /// <summary>
        /// Same as the location overload, with an access modifier added.
        /// </summary>
        IGlobalAccess CreateGlobalAccess(CrossRefLocation xrefLocation, int dbNumber, uint absOffset, OperandWidth width, AccessModifier modifier);

        /// <summary>
        /// Internal variant that resolves the path starting from the data block's core object.
        /// </summary>
        IGlobalAccess CreateGlobalAccessInternal(CrossRefLocation? xrefLocation, ICoreObject dbBlock, PathElement[] structurePath, AccessModifier modifier);

        /// <summary>
        /// The searchIdent flag decides whether an existing identifier is looked up in the
        /// administration before a new one is created.
        /// </summary>
        IGlobalAccess CreateGlobalAccessInternal(CrossRefLocation? xrefLocation, int dbNumber, PathElement[] structurePath, AccessModifier modifier, bool searchIdent);

        /// <summary>
        /// Factory method for global access creation of a data block member.
        /// </summary>
        /// <param name="dataBlock">data block containing the member</param>
        /// <param name="member">accessed member</param>
        /// <returns>created ident</returns>
        IGlobalAccess CreateGlobalAccess(CrossRefLocation? xrefLocation, ICoreObject dataBlock, IMember member);

        /// <summary>
        /// Builds access objects from the simple access data on top of the access objects already
        /// created.
        /// </summary>
        IAccessObject[] CreateAccessObjects(SimpleAttributesStruct simpleAccessData, IAccessObject[] accessObjArray);
     
        /// <summary>
        /// Get data block member FRC structure. This is important information for attribute creation.
        /// The element array can be used to create access identifier.
        /// </summary>
        /// <param name="blockIdent">type identifier for DB or UDT</param>
        /// <param name="structurePath">The representation of an access like B.B.F</param>
        /// <param name="modifier">expected access modifier</param>
        /// <param name="identState">expected validation state of type identifier</param>
        /// <returns>a bunch of data block member info including structure path</returns>
        GlobalAttributesStruct GetBlockAttributes(TypeOperand blockIdent, IMember member, PathElement[] structurePath, AccessModifier modifier, IdentStates identState,
            IList<CrossRefLocation> xrefs, ParameterArea area = ParameterArea.Undefined);
    }
}
