/*
 * Checks that the UIds in a statement list network are set, unique and outside the reserved range,
 * and can replace faulty ones. CheckUIdsOfSTLNetwork walks each IAwlStatement of the compiler in
 * order. For each one it checks the statement UId, then its operands, then the call info and the
 * actual parameters. CheckAndAddUId judges every UId against one list of UIds already seen in the
 * network. In repair mode, each faulty UId gets a new value from the UId provider, and the
 * affected cross reference location is passed on with the old and new value. The collected faulty
 * values are reported at the end.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.STL
{
    internal class STLUIdCheck : UIdCheckBase
    {
        private readonly IBaseStatementListCompilerInternal m_BaseStatementListCompiler;
        private readonly ICompileUnit m_CompileUnit;
        private readonly IIdentManager m_IdentManager;
        private readonly Func<ICompileUnit, IUIdProvider> m_StatementListUIdProviderFactory;

        /// <summary>
        /// The base receives the compile unit's RefID, or 0 when it is null; that argument is
        /// evaluated before the checks below, so a null compile unit still ends in the
        /// ArgumentNullException here.
        /// </summary>
        public STLUIdCheck(IIdentInfo identInfo, IBaseStatementListCompilerInternal baseStatementListCompiler, ICompileUnit compileUnit, IBlock parent, IIdentManager identManager, Func<string> getCompileUnitInfo, BaseXRefCheckConfiguration configuration, Func<ICompileUnit, IUIdProvider> statementListUIdProviderFactory) :
            base(identInfo, compileUnit?.RefID ?? 0, parent, getCompileUnitInfo, configuration)
        {
            if(baseStatementListCompiler == null)
            {
                throw new ArgumentNullException("baseStatementListCompiler");
            }

            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (statementListUIdProviderFactory == null)
            {
                throw new ArgumentNullException("statementListUIdProviderFactory");
            }
            m_BaseStatementListCompiler = baseStatementListCompiler;
            m_CompileUnit = compileUnit;
            m_IdentManager = identManager;
            // The factory is kept rather than called here, so a provider is only built when a
            // check actually runs in repair mode.
            m_StatementListUIdProviderFactory = statementListUIdProviderFactory;
        }

        private ICompileUnit CompileUnit
        {
            get
            {
                return m_CompileUnit;
            }
        }

        protected IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        /// <summary>
        /// Returns 1 for a faulty UId and 0 otherwise, and records every faulty value in
        /// uidsWithError. For example, with uidsOfNetwork holding {42}: uid 42 gives 1 as a
        /// duplicate; uid 7 gives 1 as reserved and is added; uid 100 gives 0 and is added.
        /// </summary>
        private static int CheckAndAddUId(IList<int> uidsOfNetwork, IList<int> uidsWithError, int uid)
        {
            int errCount = 0;

            // an UID of a statement can be null (0)
            if (uid == 0)
            {
                // A zero UId is never added to uidsOfNetwork, so each further zero is reported
                // again as zero rather than as a duplicate.
                ++errCount;
            }
            else
            {
                if (uidsOfNetwork.Contains(uid))
                {
                    ++errCount;
                }
                else
                {
                    // UID used to mark something internal as error (0 to 20)
                    if (uid >= 0 && uid <= 20)
                    {
                        ++errCount;
                    }

                    // A reserved value still joins the seen list, so a later occurrence of it is
                    // also caught as a duplicate.
                    uidsOfNetwork.Add(uid);
                }
            }

            if (errCount != 0)
            {
                // The same value can land here several times, once per faulty occurrence.
                uidsWithError.Add(uid);
            }

            return errCount;
        }

        public XRefCheckResult CheckUIdsOfSTLNetwork()
        {
            XRefCheckResult result = new XRefCheckResult();
            IUIdProvider uidProvider = null;

            // The provider is created only in repair mode; a null result stops the check with an
            // exception rather than failing later at the first replacement.
            if (Configuration.Repair)
            {
                uidProvider = m_StatementListUIdProviderFactory(CompileUnit);
                if(uidProvider == null)
                {
                    throw new NetException("missing StatementListUIdProvider");
                }
            }

            IList<int> uidsWithError = new List<int>();

            if ((m_BaseStatementListCompiler != null) && (m_BaseStatementListCompiler.StatementCount > 0))
            {
                // One list spans all statements, operands, call infos and parameters of the
                // network, so a UId shared by any two of them is a duplicate.
                IList<int> uidsOfNetwork = new List<int>();

                foreach (IBaseStatement baseStatement in m_BaseStatementListCompiler.StatementArray)
                {
                    if (baseStatement is IAwlStatement)
                    {
                        IAwlStatement stlStatement = (IAwlStatement)baseStatement;

                        int errCount = CheckAndAddUId(uidsOfNetwork, uidsWithError, stlStatement.UId);
                        result.IncrementErrorCount(errCount);

                        // The replacement UId is not added to uidsOfNetwork, so later checks in
                        // this network do not compare against it.
                        if ((errCount != 0) && Configuration.Repair)
                        {
                            stlStatement.UId = uidProvider.GetUId();
                        }

                        if (stlStatement.Operands != null)
                        {
                            foreach (IReference _operand in stlStatement.Operands)
                            {
                                if (_operand != null)
                                {
                                    errCount = CheckAndAddUId(uidsOfNetwork, uidsWithError, _operand.UId);
                                    result.IncrementErrorCount(errCount);

                                    if ((errCount != 0) && Configuration.Repair)
                                    {
                                        int orgUid = _operand.UId;
                                        // The chained assignment stores the provider's new value
                                        // on the operand and keeps the same value in actualUid for
                                        // the location update.
                                        int actualUid = _operand.UId = uidProvider.GetUId();

                                        UpdateUIdOfIIdentXRefLocation(_operand.Operand, orgUid, actualUid);
                                    }
                                }
                            }
                        }

                        if ((stlStatement.CallInfo != null) && (stlStatement.CallInfo.ParaNum > 0))
                        {
                            // Calls with FB or Ssi as the operation skip the call-info UId check,
                            // but their actual parameters below are still checked.
                            if ((stlStatement.Operation != AwlOperator.Fb) && (stlStatement.Operation != AwlOperator.Ssi))
                            {
                                errCount = CheckAndAddUId(uidsOfNetwork, uidsWithError, stlStatement.CallInfo.UId);
                                result.IncrementErrorCount(errCount);

                                if ((errCount != 0) && Configuration.Repair)
                                {
                                    ICallInfo callInfo = stlStatement.CallInfo;
                                    int orgUid = callInfo.UId;
                                    int actualUid = callInfo.UId = uidProvider.GetUId();
                                    // Only interfaces with a positive RefId are updated with the
                                    // new call UId.
                                    if ((callInfo.GenericInterface != null) && (callInfo.GenericInterface.RefId > 0))
                                    {
                                        UpdateUIdOfIIdentXRefLocation(callInfo.GenericInterface, orgUid, actualUid);
                                    }

                                    if ((callInfo.BlockInterfaceInfo != null) && (callInfo.BlockInterfaceInfo.RefId > 0))
                                    {
                                        UpdateUIdOfIIdentXRefLocation(callInfo.BlockInterfaceInfo, orgUid, actualUid);

                                        // When the first operand is an interface access of FB or
                                        // multi-FB block type, and the ident manager resolves the
                                        // block interface's type operand to an IFBBlock, that
                                        // operand's location is moved to the new call UId as well.
                                        if ((stlStatement.Operands != null) && (stlStatement.Operands.Length != 0) && stlStatement.Operands[0].Operand is IInterfaceAccess)
                                        {
                                            TypeClass tc = ((stlStatement.Operands[0].Operand as IInterfaceAccess).Type.TypeClass);
                                            if (tc == TypeClass.FbBlock || tc == TypeClass.MultiFbBlock)
                                            {
                                                IIdent instance = IdentManager.Get(callInfo.BlockInterfaceInfo.TypeOperandRefId);

                                                if (instance is IFBBlock fbBlock)
                                                {
                                                    UpdateUIdOfIIdentXRefLocation(stlStatement.Operands[0].Operand, orgUid, actualUid);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Actual parameters are numbered from 1 up to ParaNum inclusive; null
                            // entries are skipped.
                            for (int i = 1; i <= stlStatement.CallInfo.ParaNum; ++i)
                            {
                                IReference actPara = stlStatement.CallInfo.GetActPara(i);
                                if (actPara != null)
                                {
                                    errCount = CheckAndAddUId(uidsOfNetwork, uidsWithError, actPara.UId);
                                    result.IncrementErrorCount(errCount);

                                    if ((errCount != 0) && Configuration.Repair)
                                    {
                                        int orgUid = actPara.UId;
                                        int actualUid = actPara.UId = uidProvider.GetUId();

                                        UpdateUIdOfIIdentXRefLocation(actPara.Operand, orgUid, actualUid);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The report is built from the summed error count and every faulty value, including
            // the values before any repair.
            DisplayErrorMessageForCheckUIdsOfNetwork(result, uidsWithError);
            return result;
        }
    }
}
