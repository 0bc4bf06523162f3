/*
 * Gives the net-update code one object for a network being updated. It bundles the compile unit,
 * ident manager, syntax-check and parser container, UId provider, message logger and ident info
 * that update steps reach through the net. Reading the net's parts and references goes through
 * AccessHelper, and creating new elements goes through NetBuilder. A few Get... methods hand out
 * helper objects for constant types, cross-reference updates and location checks.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateNet
    {
        /// <summary>
        /// Setter only, so update code can mark the net as routed but cannot read the flag back
        /// through this interface.
        /// </summary>
        bool Routed { set; }

        Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit CompileUnit { get; }

        IFLDNetUpdateIdentManager IdentManager { get; }

        IFLDUpdateOperandTypeOfConstants UpdateOperandTypeOfConstants { get; }

        bool UpdatedContentOnRead { get; }

        IFLDNetSyntaxCheckAndParserContainer SyntaxCheckAndParserContainer { get; }

        Siemens.Welrator.PlcLanguages.PLInterface.IUIdProvider UIdProvider { get; }

        IFLDNetUpdateNetAccessHelper AccessHelper { get; }

        IFLDNetUpdateNetBuilderHelper NetBuilder { get; }

        /// <summary>
        /// Returns a bool verdict on the operand held by reference r where it meets the given pin
        /// of the part; the connection is named by its internal UId.
        /// </summary>
        bool CheckOperand(IFLDNetUpdateReference r, IFLDNetUpdatePart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId);

        /// <summary>
        /// The cross-reference location and the type class are both nullable, so a string can be
        /// parsed without either.
        /// </summary>
        IIdent ParseIdent(string str, CrossRefLocation? xref, TypeClass? ot);

        IFLDNetUpdateDataTypesForIECStarInstructions GetNewUpdateDataTypesForIECStarInstructionsInstance();

        bool GetSettingsValueForDeleteActualParameterOnAdaption();

        bool CodeBlockIsLockedInstanceOfLibraryUserType();

        /// <summary>
        /// Takes a whole batch of operand update infos and reports a single bool for the batch, not
        /// one per entry.
        /// </summary>
        bool AdaptXRefLocations(IEnumerable<OperandUpdateInfo> updateInfos);

        bool IsAlarmType(TypeClass type);

        Siemens.Welrator.PlcLanguages.BlockLogic.IIdentXRefLocationUpdateForSymbolPathRequested GetNewIdentXRefLocationUpdateForSymbolPathRequested(IInstruction instruction, IBlockInterfaceInfo calleeblockInterfaceInfo);

        IFLDNetUpdateMessageLogger MessageLogger { get; }

        Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IIdentInfo IdentInfo { get; }

        IClientLocationContentCheck GetNewFLDLocationContentCheckInstance();

    }
}
