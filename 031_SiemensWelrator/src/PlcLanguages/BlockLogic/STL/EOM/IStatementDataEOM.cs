using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using System;
using System.Collections.Generic;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// This interface holds a single statement as exported by mmc converted to native data types.
    /// Can be constructed, exported and imported to STL.
    /// CallInfos are exported simple, since no magic intervenes in it.
    /// </summary>
    internal interface IStatementDataEOM
    {
        /// <summary>
        /// This property is only here for converting xml into opns. Can be used for 
        /// plausibility check if statement is correct.
        /// </summary>
        TokenBase OperationToken { get; set; }

        /// <summary>
        /// Uid for the Statement
        /// </summary>
        int UId { get; set; }

        /// <summary>
        /// Has no setter: CreateCallInfo creates the call info, stores it here and returns that
        /// same instance.
        /// </summary>
        ISTLCallInfoDataEOM CallInfo { get; }   //CallInfo or dataaccess

        /// <summary>
        /// This property is only here for converting xml into opns. The label can be used for jump commands.
        /// </summary>
        IOperandDataEOM Label { get; }

        /// <summary>
        /// No_oprt is the first member of STLOperatorEOM, so it has value 0 and is what an unset
        /// operator field holds.
        /// </summary>
        STLOperatorEOM STLOperator { get; set; }
        /// <summary>
        /// Defaults to undef (value 0). The indirect kinds change how the operand is addressed,
        /// e.g. [AR1,&lt;address&gt;] for MemoryIndirect.
        /// </summary>
        STLAccessEOM Access { get; set; }
        /// <summary>
        /// Range and Width use the ident manager's Ident enums, not the Openness WidthOpns.
        /// </summary>
        Ident.OperandRange Range { get; set; }
        /// <summary>
        /// Values are not interchangeable with WidthOpns without a mapping.
        /// </summary>
        Ident.OperandWidth Width { get; set; }

        /// <summary>
        /// This array should be used to attach comments to a certain token.
        /// The tokens are enumerated as following: position 0 is the complete statement, 
        /// position 1 is the first token and so on.
        /// </summary>
        IEnumerable<ICommentItemEOM> CommentArray { get; set; }

        /// <summary>
        /// This is a helper variable for determining on which token we are currently during
        /// recognition of the statement.
        /// </summary>
        int CurrentTokenNumber { get; set; }

        /// <summary>
        /// This property is a list with empty lines that should be exported in stl before every token of the statement.
        /// </summary>
        int[] NumberOfBlanks { get; set; }

        /// <summary>
        /// Creates an ISTLCallInfoData object and stores it inside this ISTLStatementData.
        /// </summary>
        /// <returns>Returns the newly created ISTLCallInfoData object.</returns>
        ISTLCallInfoDataEOM CreateCallInfo();

        /// <summary>
        /// Used for setting the first operand.
        /// </summary>
        /// <param name="uid">The UID of the operand.</param>
        /// <param name="operandData">The ident data for the operand</param>
        void SetFirstOperand(int uid, IIdentDataEOM operandData);

        /// <summary>
        /// Used for setting the second operand.
        /// </summary>
        /// <param name="uid">The UID of the operand.</param>
        /// <param name="operandData">The ident data for the operand</param>
        void SetSecondOperand(int uid, IIdentDataEOM operandData);

        /// <summary>
        /// Used for setting labels.
        /// </summary>
        /// <param name="uid">The UID of the label operand.</param>
        /// <param name="labelData">The ident data for the label operand</param>
        void SetLabel(int uid, IIdentDataEOM labelData);

        /// <summary>
        /// Returns the first operand.
        /// </summary>
        IOperandDataEOM FirstOperand { get; }

        /// <summary>
        /// Returns the second operand.
        /// </summary>
        IOperandDataEOM SecondOperand { get; }

        /// <summary>
        /// This property may contain the original left operand character tokens of an operand token.
        /// </summary>
        string LeftOperandTokenString { get; set; }

        /// <summary>
        /// This property may contain an absolute result operand in the shortcut notation.
        /// </summary>
        string AbsFirstOperandString { get; set; }

        /// <summary>
        /// This property decides how the second test range is treated during export.
        /// It has to be set to true to export a two-operand operation (e.g. <)
        /// as seen in Completion.
        /// If it is set to false the Xml can be exported to STL, but only with single operand.
        /// </summary>
        bool IsCompletionStateRange { get; set; }
    }
}
