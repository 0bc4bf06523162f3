using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface
{
    /// <summary>
    /// Builds call part idents from a callee core object or name, with parameters given either as
    /// parsed call parameters or as block parameter infos.
    /// </summary>
    internal interface ICallPartIdentFactory
    {
        /// <summary>
        /// Creates the CallPart's Ident for a block with <paramref name="calleeBlock" /> as CoreObject.
        /// </summary>
        /// <param name="calleeBlock">The CalleeBlock</param>
        /// <param name="callPartUId"></param>
        /// <param name="calleeUId">The callee ued id.</param>
        /// <returns>The CallPart's Ident (either TDB, FB or FC).</returns>
        IdentData.ICallPartIdentInfo CreateCallPartIdent(ICoreObject calleeBlock, IEnumerable<global::Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects.ICallParameterInfo> callParameterInfos, int callPartUId, int calleeUId);

        IdentData.ICallPartIdentInfo CreateCallPartIdent(string calleeName, IEnumerable<global::Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects.ICallParameterInfo> callParameterInfos, int callPartUId, int calleeUId);

        IdentData.ICallPartIdentInfo CreateCallPartIdent(string calleeName, IList<IBlockParameterInfo> blockParameterInfos, int callPartUId, int calleeUId);
    }

    /// <summary>
    /// Creates idents, labels, constants and instructions for text import, each bound to the part
    /// or operand UID it is given.
    /// </summary>
    internal interface ITextFldIdentFactory
    {
        IIdent CreateIdent(string pathElementName, int uId, OperandScope operandScope);

        /// <summary>
        /// Overload for a path already split into elements, for example a structured member access.
        /// </summary>
        IIdent CreateIdent(PathElement[] pathElementName, int uId, OperandScope operandScope);

        ILabel CreateLabel(string name, int uId);

        /// <summary>
        /// The display string is turned into a constant using the given init info and format flags.
        /// </summary>
        IConstant CreateConstant(string display, int uId, PlcLanguages.PLInterface.IInitInfo initInfo, Platform.DOLExternal.ConstantValueHandling.FormatFlags formatFlags);

        /// <summary>
        /// Ident for a named value such as an enumeration member, reached through the given path.
        /// </summary>
        IIdent CreateNamedValueIdent(PathElement[] pathElements, string namedValue, int uId, OperandScope operandScope);

        IInstruction CreateInstruction(string instructionName, int uId);

        /// <summary>
        /// A null elementVersion leaves the version choice to the implementation.
        /// </summary>
        PlcLanguages.BlockLogic.VELVOTROLibraryElement GetPLCLibraryElement(string name, string elementVersion = null);

        /// <summary>
        /// Turns an array index string into its integer index values for the operand with the given
        /// UID.
        /// </summary>
        IList<int> ProcessLiteralConstant(string arrayIndex, int uid);

        /// <summary>
        /// Creates a typed operand
        /// </summary>
        /// <param name="uId">The u id.</param>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <returns>An operand with the requested CompilerType</returns>
        IIdent CreateTypeOperand(int uId, BlockClass blockType, int blockNumber);
    }
}
