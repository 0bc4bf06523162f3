/*
 * Declares the ident search service, with lookups by name, structure path, reference id, literal
 * constant, global DB access and simple access. Further lookups go by instruction guids, local
 * constant, type, dependent DB name and alarm number, and the simple tag lookups come from
 * ISimpleTagAccessRepository. Most of its own searches take an IdentSearchMode or a temp flag to
 * choose which idents are searched.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.DepDbs;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

using DepDBBlock = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.DepDBBlock;
using LocalConstant = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.LocalConstant;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {

    /// <summary>
    /// The attribute names IdentRepository as the type behind this boundary, so renaming that class
    /// means updating it here.
    /// </summary>
    [BoundaryInterface( typeof( IdentRepository ) )]
    interface IIdentRepository : ISimpleTagAccessRepository {

        /// <summary>
        /// Find, FindIdentByStructurePath and ByRefId wrap their result in Maybe, so a caller must
        /// test for a value before using it.
        /// </summary>
        Maybe<IIdentPrivate> Find( string name, OperandScope scope, AccessModifier modifier, IdentSearchMode searchMode );
        Maybe<IIdentPrivate> FindIdentByStructurePath( PathElement[] structurePath, OperandScope scope,
            AccessModifier modifier, bool searchForTemp, SimpleAccessModifier simpleAccessModifier );
        Maybe<IIdentPrivate> ByRefId( RefId id );
        IConstant FindLiteralConstant( string constantString, IInitInfo constValue, IdentSearchMode searchMode );
        /// <summary>
        /// The three FindGlobalAccess overloads differ in input and result. A structure path gives
        /// one IGlobalAccess. An offset with bit size, type, parameter area and a checkType flag
        /// gives a sequence. An offset with operand width gives a List. The search mode comes first
        /// in the first two overloads and last in the third, so take care with argument order.
        /// </summary>
        IGlobalAccess FindGlobalAccess(
            IdentSearchMode mode,
            int dbNumber,
            PathElement[] structurePath,
            AccessModifier modifier );
        IEnumerable<IGlobalAccess> FindGlobalAccess(
            IdentSearchMode mode,
            Int32 dbNumber,
            UInt32 absOffset,
            UInt32 bitSize,
            TypeClass type,
            ParameterArea parameterArea,
            AccessModifier modifier,
            bool checkType );
        List<IGlobalAccess> FindGlobalAccess(
            int dbNumber,
            uint absOffset,
            OperandWidth width,
            AccessModifier modifier,
            IdentSearchMode searchMode );
        int FindIdentByName( string identName, OperandScope scope, IdentSearchMode searchMode );
        int FindIdentByName(string identName, OperandScope scope, bool decorateName, IdentSearchMode searchMode);
        IInstruction FindInstructionByGuids( Guid libraryObjectGuid, Guid versionGuid, IdentSearchMode searchmode );
        LocalConstant FindLocalConstant( string constantName, IdentSearchMode mode );
        /// <summary>
        /// Takes a temporary reference id and returns an int for the matching persistent ident.
        /// </summary>
        int FindPersistentIdentByTemporaryIdent( int temporaryRefId );
        List<ISimpleAccess> FindSimpleAccess( uint bitAddress, OperandWidth width, OperandRange range,
                                              IdentSearchMode searchMode );
        IEnumerable<IIdent> GetIdentsByType( Type identType, Boolean deep, IdentSearchMode searchMode );
        IEnumerable<T> GetIdentsByType<T>( Boolean deep, IdentSearchMode searchMode ) where T : IIdent;
        /// <summary>
        /// Unlike the Maybe-based finds, this returns the DepDBBlock directly, and searchForTemp
        /// defaults to false.
        /// </summary>
        DepDBBlock LookForDepDbByName( string blockName, bool searchForTemp = false );
        IIdent LookForMfbUdtDataTypeBlock( string name, Guid versionGuid, Type identType, bool searchForTemp );
        IAlarm FindAlarmByAlarmNumber( uint alarmNumber );
    }
}
