/*
 * Declares the checks the statement-list compiler runs on the actual parameters of a call and on
 * single operands. Three parameter checks find the formal parameter through an ident manager, a
 * block interface reference id and a parameter position, and one finds it through a call info. The
 * ident checks test one ident, either against a formal parameter type or alone. Every check
 * returns an error number, and the overloads with an out list also hand back the errors found.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The statement-list checks of actual parameters and operands that the statement-list compiler runs (AWLCheck): each returns an error number and can hand back the errors found.
    /// </summary>
    public interface IAWLCheck
    {
        /// <summary>
        /// This overload gives only the error number and hands no error list back, and it also
        /// receives the instruction the parameter belongs to.
        /// </summary>
        int CheckParameterType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, int blockInterfaceRefId, int paraPos, int actParaRefId, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction);

        int CheckParameterType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, int blockInterfaceRefId, int paraPos, int actParaRefId, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction, out List<ErrorInfo> errorInfoList);

        int CheckParameterType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, int blockInterfaceRefId, int paraPos, int actParaRefId, out List<ErrorInfo> errorInfoList);

        /// <summary>
        /// Here the actual parameter is passed as an IReference and not as a reference id.
        /// </summary>
        int CheckParameterType(Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, int paraPos, IReference actPara, out List<ErrorInfo> errorInfoList);

        /// <summary>
        /// Also returns the operand's token property through operandProperty, besides the error
        /// number and the error list.
        /// </summary>
        int CheckIsIdentValid(Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, int paraPos, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType, out TokenProperty operandProperty, out List<ErrorInfo> errorInfoList);

        int CheckIsIdentValid(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out TokenProperty operandProperty, out List<ErrorInfo> errorInfoList);
    }
}
