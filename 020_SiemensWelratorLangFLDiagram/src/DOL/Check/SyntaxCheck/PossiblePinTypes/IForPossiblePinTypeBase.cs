/*
 * Declares what the possible-pin-type calculation needs from its host and what it produces.
 * IForPossiblePinTypeBase holds the members both hosts share: context (ident manager, working
 * context, parent block, target flags, ident info) and type lookups for idents, arrays, move types
 * and interface members. INetCheckForFLDPossiblePinTypes extends it for FLD parts and pins, and
 * ISyntaxCheckForFLGPossiblePinTypes extends it for FLG elements and pins. IPossiblePinTypesResult
 * carries the outcome: expected and possible types, the original pin type, block type, conversion
 * support, and the uids and ref ids of the pins involved.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes
{
    // Interfaces

    internal interface IForPossiblePinTypeBase
    {
        // Properties
        IIdentManager IdentManager { get; }
        IWorkingContext WorkingContext { get; }
        IBlock Parent { get; }

        bool IecTypecheckInFLG { get; }

        bool IsPlusTarget { get; }
        TargetType TargetType { get; }
        IIdentInfo IdentInfo { get; }

        string GetTypeNameFromIdent(IIdent ident, out int ridNumber);
        /// <summary>
        /// The bool result is separate from navItem and childExist, which are out parameters, so C#
        /// requires every implementation to assign both on every path, including when it returns
        /// false.
        /// </summary>
        bool GetArrayTypeInfoFromIdent(IIdent ident, out IMemberContainer navItem, out bool childExist);
        bool CheckArraysSubTypeOnMove(IMemberContainer identNavItem, PinDirection pinDir, GateCheckExceptionRule gateException);
        /// <summary>
        /// Takes the target flag as a parameter, so a caller can ask for move types of a target
        /// other than the one IsPlusTarget reports.
        /// </summary>
        ISplSwType[] GetMoveTypes(bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException);
        IMemberContainer GetInterfaceMember(IIdent ident);
    }

    internal interface INetCheckForFLDPossiblePinTypes : IForPossiblePinTypeBase
    {
        string GetPinName(IFLDPart part, IFLDPinInstance pin, TypeClass blockType);
        TypeClass ResolveBlockType(IFLDPart part);
        IMemberContainer GetUDTStructTypeInfoFromIdent(IIdent ident, bool isPlusTarget);
        bool CheckOperand(IFLDReference r, IFLDPart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId);
        bool CheckArrayDimensionsOnMove(IMemberContainer identNavItem, GateCheckExceptionRule gateException);
        /// <summary>
        /// Returns an IDisposable, so the recheck without error messages can be bounded by a using
        /// block.
        /// </summary>
        IDisposable RecheckMasterIdentWithoutErrorMessage();
    }

    internal interface ISyntaxCheckForFLGPossiblePinTypes : IForPossiblePinTypeBase
    {
        bool IsDynamicBox(IFLGElement owner, out int refId);
        ISplSwType[] DetermineInstanceOnPolymorphicBox(IFLGElement owner, bool isPlusTarget, out TypeClass blockType);
        IFLGPin[] GetAllPinsFromOwner(IFLGElement owner);
        ISplSwType[] GetTypesForMove(GateCheckExceptionRule gateException, PinDirection pinDir);


        /// <summary>
        /// Returns nothing itself; refId and uId are out parameters, so any implementation must
        /// assign both before it returns.
        /// </summary>
        void GetRefIdUidFFromInputPins(IFLGPin[] inputs, out int refId, out int uId);
    }

    internal interface IPossiblePinTypesResult
    {
        GateCheckExceptionRule GateException { get; }
        IMemberContainer PinNavItem { get; }
        uint PinStringLen { get; }
        string PinTypeName { get; }
        IIECPLObject PinBlockBL { get; }
        bool IsImplicitConversionSupported { get; }
        bool IsImplicitConversionErrorPossibleSupported { get; }
        int[] RefIdsMove { get; }
        IList<DataTypeConditions> DataTypeConditionsList { get; }

        ISplSwType OriginalPinType { get; }
        TypeClass ExpectedType { get; }
        ISplSwType[] PossibleTypes { get; }
        TypeClass BlockType { get; }
        int[] RefIDsPinsOutput { get; }
        int[] UIdsPinsOutput { get; }
        bool IsMultipleOutputMove { get; }
        bool IsPlusTarget { get; }
        IFLDPinInstance Pin { get; }
        int SupportRefId { get; }
        IBlockInterfaceInfo BlockInterfaceInfo { get; }
        IInstruction Instruction { get; }
        ITypeOperand TypeOperand { get; }
        int ActualUid { get; }
        IFLDGate Gate { get; }
        bool DBRemanenceValuesAreAllEqual { get; }
        IIdent InIdentMove { get; }
    }
}
