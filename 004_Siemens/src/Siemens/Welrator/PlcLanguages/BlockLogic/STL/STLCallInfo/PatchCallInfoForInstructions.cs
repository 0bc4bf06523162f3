using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// Keeps call data of template block calls in step with the library's current parameters and
    /// remembers each replaced call info so UndoCallInfoPatch can restore it.
    /// </summary>
    public class PatchCallInfoForInstructions : IPatchCallInfoForInstructionsInternal
    {


        #region Member fields

        readonly ICompileUnit                      m_CompileUnit;

        /// <summary>
        /// Cache ident manager.
        /// </summary>
        /// <devdoc>
        /// We cannot just cache m_CompileUnit.Parent.IdentManager in m_IdentManager due to circular object dependencies at construction:
        /// m_IdentManager is set to first identmanager found.
        /// </devdoc>
        IIdentManager                              m_IdentManager;

        IIdentManager IdentManager
        {
            get
            {
                if (null == m_IdentManager)
                {
                    // Resolved lazily on first use and kept from then on, so later changes to the
                    // parent's ident manager are not picked up.
                    m_IdentManager = ((IIECPLObject)(m_CompileUnit.Parent)).IdentManager as IIdentManager ;
                }
                return m_IdentManager;
            }
        }

        /// <summary>
        /// One entry per patched statement; an entry both blocks a second patch of the same
        /// statement and holds the call info to restore.
        /// </summary>
        readonly PEDictionary<IAwlStatement, DataPerStatement> 
                                                   m_PatchedCallInfo = new PEDictionary<IAwlStatement, DataPerStatement>();

        #endregion



        #region Constructors

        /// <exception cref="ArgumentNullException">thrown when compileUnit is null.</exception>
        public PatchCallInfoForInstructions(ICompileUnit compileUnit)
        {
            if (null == compileUnit)
            {
                throw new ArgumentNullException("compileUnit");
            }

            m_CompileUnit = compileUnit;
        }

        #endregion

        #region IPatchCallInfoForInstructions Members

        /// <summary>
        /// Only acts when the call has both a generic interface and block interface info; it first
        /// resets template defaults, then remaps existing actual parameters from block order to
        /// library order.
        /// </summary>
        public void PatchCallInfoForRegeneration(IAwlStatement callStatement)
        {
            IAwlStatement callStat = callStatement as IAwlStatement;
            if (callStat?.CallInfo?.GenericInterface!=null)
            {
                if(callStat?.CallInfo?.BlockInterfaceInfo!=null)
                {
                    ((ICallInfoRegenerate)callStat.CallInfo).SetDefaultTemplateParameters();

                    // Scenario:
                    // 1) Compile an AWL code that calls a template FB with no parameters e.g. FB_SZL_DT.
                    // 2) Go back to STEP 7 and change the name of one of its parameters e.g. change IN_Par2 to TestIn.
                    // 3) Paste the generated AWL back to the block in the project.
                    // Known Issue: This will throw a compiler error "Required formal parameter is missing" 
                    // BUG fix: whenever call info is regenerated verify if call params are in synch or not.
                    ILibraryParameterInfo[]           libParamInfoArray = null;
                    // Both arrays are filled by IsCallInfoParamUpdateRequired and are used only
                    // when it returns true.
                    IList<IBlockParameterInfo>        blockParamInfoArray = null;
                    if (IsCallInfoParamUpdateRequired(callStat.CallInfo, out libParamInfoArray, out blockParamInfoArray))
                    {
                        int             operandCnt = blockParamInfoArray.Count;
                        IReference[]    refArray   = new IReference[operandCnt];

                        // Just save the reference of the act paras which are already available corresponding to call info.
                        for (int idx = 0; idx < operandCnt; ++idx)
                        {
                            // Actual parameters are 1-based, so slot idx holds parameter idx + 1.
                            refArray[idx] = callStat.CallInfo.GetActPara(idx + 1);
                        }

                        /* make up a dictionary for easy reference 
                         * 1. for updating val of act param, and
                         * 2. also to make sure that called function in actual block interface is available in library interface
                         */
                        PEDictionary<string, int> blkParamName2OperandIndexDict = new PEDictionary<string, int>(operandCnt);
                        for (int idx = 0; idx < operandCnt; ++idx)
                        {
                            IBlockParameterInfo blkPInfo = blockParamInfoArray[idx];
                            string name = blkPInfo.Name;
                            if(!string.IsNullOrEmpty(blkPInfo.GenericName))
                            {
                                name = blkPInfo.GenericName;
                            }
                            // Keys are lower-cased so the match with library names ignores case; a
                            // duplicate name makes Add throw.
                            blkParamName2OperandIndexDict.Add(name.ToLowerInvariant(), idx);
                        }

                        int operandCount = libParamInfoArray.Length;
                        // The parameter count is set to the library count before reassigning, e.g.
                        // 3 block parameters against 4 library parameters gives ParaNum 4.
                        callStat.CallInfo.ParaNum = operandCount;

                        for (int idx = 0; idx < operandCount; ++idx)
                        {
                            ILibraryParameterInfo lpInfo = libParamInfoArray[idx];
                            int refArrayIndex;
                            /* This mean that the function for which block is being regenerated 
                             * has some modification in parameter names compared to library function block
                             * Ex: STEP7 Function F_SubDB instance had |I_Db| and |I_Offs| parameters but 
                             * corresponding library block has |In_Db| and |In_Offs| as parameters names 
                             */
                            if (blkParamName2OperandIndexDict.TryGetValue(lpInfo.Name.ToLowerInvariant(), out refArrayIndex))
                            {
                                // Library parameters with no block parameter of the same name, or
                                // with no saved actual value, are left untouched.
                                IReference act = refArray[refArrayIndex];
                                if (act != null)
                                {
                                    callStat.CallInfo.SetActPara(idx + 1, act);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Already updated formal parameters does not require any change
                    }
                }
            }
            else
            {
                // For non-Template functions no change is required
            }
        }

        /// <summary>
        /// Changes call info for statements for which the call info has been created by checker.
        /// <para>This is a hack because, the checker doesn't read block interface parameter information
        /// and thus template information. Hence, CallInfo that supplied by the checker
        /// (and we use for instructions) is usually incomplete.</para>
        /// </summary>
        public void PatchCallInfo(IAwlStatement awlStatement, IErrorLogger errorLogger)
        {
            // Statements without call info are left as they are.
            if ((awlStatement?.CallInfo) == null)
            {
                return;
            }

            /* Bug 145950: STL CheckCompile: "At least two parameters (23 and 24) have the same parameter ID 4"
             * 
             * Scenario: A library function block have ORGs and has 2 call in the program. Both the call lines will also have ORGs which are used in
             * call info. Due to some BA72 issue, there are 2 instances of CallInfos in compiler. On the second CallInfo, if we try to set the empty
             * generic and block interfaces we will end up getting the 'At least two parameters (23 and 24) have the same parameter ID 4' issue because
             * the genericInterface and blockInterfaceInfo points to org call of first call line.
             * 
             * As a fix we are patching only if the call association doesn't already exist in m_PatchedCallInfo Dictionary
             */
            if (m_PatchedCallInfo.ContainsKey(awlStatement))
            {
                return;
            }

            // The block interface info is rebuilt when it is missing, is not the instance the
            // ident manager returns for its RefId, or its type operand is no longer found.
            if (awlStatement.CallInfo.GenericInterface != null)
            {
                /* 
                 * Checker generated GenericInterface doesn't have BlockInterfaceInfo section.
                 * IdentManager.Get() call is made to check this behaviour
                 * 
                 * In some cases CallInfo has an IIdent for BlockInterfaceInfo. But it is outdated -> 
                 * not in IdentManger.Get() 
                 * Example: Compiling using Checker followed by "Generate Lib".
                 * Checker: GenericInterface ok, BlockInterfaceInfo ok
                 * Generate lib: BlockInterfaceInfo destroyed, new lib exists
                 * In this case IdentManager.Get() will anyway retrieve the IIdent only if the corresponding is not destroyed.
                 * So the conditional statement is satisfied to create/regenerate BlockInterfaceInfo.
                 */

                if (awlStatement.CallInfo.BlockInterfaceInfo == null ||
                    IdentManager.Get(awlStatement.CallInfo.BlockInterfaceInfo.RefId) != awlStatement.CallInfo.BlockInterfaceInfo ||
                    IdentManager.Get(awlStatement.CallInfo.BlockInterfaceInfo.TypeOperandRefId) == null)
                {
                    ((ICallInfoInternal)awlStatement.CallInfo).SetBlockInterfaceInfo(awlStatement.Operands, awlStatement.CallInfo.UId, true, null);
                }
            }

            // Both checks run before any patching so that library errors show up as themselves
            // instead of as a later parameter ID clash.
            if (awlStatement.CallInfo.GenericInterface != null && awlStatement.CallInfo.BlockInterfaceInfo != null)
            {
                /*
                * If the library is in an error state the check against a generic interface and block interface
                * may fail (e.G. because the library parameters have different order than the block interface
                * parameters). That issue is detected at first during copying a library. The exact error 
                * (e.G. EMC AWL library interface parameter order) must be display not the problem at compile 
                * (e.G. At least two parameters (28 and 29) have the same parameter ID 7)
                */
                new CheckGenericInterfaceAgainstBlockInterface().Check(awlStatement.CallInfo.GenericInterface, awlStatement.CallInfo.BlockInterfaceInfo, awlStatement.CallInfo);

                new CheckGenericTemplateVariablesExist().Check(awlStatement.CallInfo.GenericInterface);

                ICallInfo                       origCallInfo  = awlStatement.CallInfo;
                ILibraryParameterInfo[]         libParamInfoArray;
                IList<IBlockParameterInfo>      blockParamInfoArray;
                // A new call info is built only when the library and block parameter lists differ
                // in count or in names.
                bool                            createNew     = IsCallInfoParamUpdateRequired(origCallInfo, out libParamInfoArray, out blockParamInfoArray);
                if(createNew)
                {
                    {
                        PEDictionary<string, int>   blockParamNameDict    = new PEDictionary<string, int>(libParamInfoArray.Length);
                        
                        // This is a work around to change the call info in such a way that checker doesn't detect compiler error
                        for (int index = 0; index < libParamInfoArray.Length; ++index)
                        {
                            ILibraryParameterInfo curLibParamInfo = libParamInfoArray[index];
                            // Maps the lower-cased library name to its 1-based position in the
                            // original call's actual parameters.
                            blockParamNameDict.Add(curLibParamInfo.Name.ToLowerInvariant(), index + 1);
                        }
                        ICallInfoInternal       origCallInfoInternal  = (ICallInfoInternal)awlStatement.CallInfo;

                        // The original call info is copied, not changed, so UndoCallInfoPatch can
                        // put it back unchanged.
                        ICallInfoInternal       patchedCallInfo  = new CallInfo(m_CompileUnit);
                        patchedCallInfo.BlockInterfaceInfo       = origCallInfoInternal.BlockInterfaceInfo           ;
                        patchedCallInfo.Callee                   = origCallInfoInternal.Callee                       ;
                        patchedCallInfo.ErrorObject              = origCallInfoInternal.ErrorObject                  ;
                        patchedCallInfo.GenericInterface         = origCallInfoInternal.GenericInterface             ;
                        patchedCallInfo.HasEN                    = origCallInfoInternal.HasEN                        ;
                        patchedCallInfo.HasENO                   = origCallInfoInternal.HasENO                       ;
                        patchedCallInfo.IDB                      = origCallInfoInternal.IDB                          ;
                        patchedCallInfo.IsSpecialCallInfo        = origCallInfoInternal.IsSpecialCallInfo            ;
                        patchedCallInfo.LogOnlyError             = origCallInfoInternal.LogOnlyError                 ;
                        patchedCallInfo.Parser                   = origCallInfoInternal.Parser                       ;
                        patchedCallInfo.UId                      = origCallInfoInternal.UId                          ;
                        // Template settings are copied only for non-template calls; here
                        // GenericInterface was just copied from an original that has one, so they
                        // are always skipped.
                        if(patchedCallInfo.GenericInterface == null)
                        {
                            patchedCallInfo.TemplateCardinality      = origCallInfoInternal.TemplateCardinality          ;
                            patchedCallInfo.TemplateOperation        = origCallInfoInternal.TemplateOperation            ;
                            patchedCallInfo.TemplateType             = origCallInfoInternal.TemplateType                 ;
                        }
                        patchedCallInfo.TemplateCompiler         = origCallInfoInternal.TemplateCompiler             ;
                        patchedCallInfo.UidProvider              = origCallInfoInternal.UidProvider                  ;
                        patchedCallInfo.Valid                    = origCallInfoInternal.Valid                        ;
                        // The patched call takes the block interface's parameter count and order,
                        // the reverse of PatchCallInfoForRegeneration.
                        patchedCallInfo.ParaNum                  = blockParamInfoArray.Count                         ;
                        for (int ind = 0; ind < blockParamInfoArray.Count; ++ind)
                        {
                            IBlockParameterInfo curPInfo = blockParamInfoArray[ind];
                            int                 operandIndex;
                            string curName;
                            if (!string.IsNullOrEmpty(curPInfo.GenericName))
                            {
                                curName = curPInfo.GenericName;
                            }
                            else
                            {
                                curName = curPInfo.Name;
                            }
                            // Generic names take precedence over plain names, matching the
                            // comparison in IsCallInfoParamUpdateRequired.
                            if (!string.IsNullOrEmpty(curName) && blockParamNameDict.TryGetValue(curName.ToLowerInvariant(), out operandIndex))
                            {
                                /// DomainServices cannot handle expressions coming from one compile unit into another compile unit
                                IReference cpysRef = origCallInfoInternal.GetActPara(operandIndex);
                                if (cpysRef != null)
                                {
                                    patchedCallInfo.SetActPara(ind + 1, cpysRef);
                                }
                            }
                            else
                            {
                                /* This is to support the library copy from FB_SZL_DT.AWL to FB_SZL_DT_123.awl for which library interface carry formal params but block interface doesn't carry anymore.
                                    _ And the formal paremeters does have default values which need to be taken care of while create new caller instance
                                    _ This is to fix
                                    ERROR: Required formal parameter is missing.
                                           Actual name of formal parameter: |Mode|. 
                                           The value must be assigned along with its default value comment or with its actual value
                                 */
                                if (curPInfo.HasDefault)
                                {
                                    string defaultValue = curPInfo.DefaultValue;
                                    // A default of "NIL" gets no actual value, so that parameter
                                    // stays unset.
                                    if (!("NIL" == defaultValue))
                                    {
                                        // The default text becomes a constant of the parameter's
                                        // type class in this unit's ident manager and gets a fresh
                                        // UId from the patched call's provider.
                                        IIdent          constant = IdentInfo.GetConstant(this.IdentManager, curPInfo.Type.TypeClass, defaultValue);

                                        // DomainServices cannot handle expressions coming from one compile unit into another compile unit                                        
                                        AwlReference paraRef = new AwlReference(patchedCallInfo.UidProvider.GetUId(), constant);

                                        patchedCallInfo.SetActPara(ind + 1, paraRef);
                                    }
                                }
                            }
                        }

                        DataPerStatement  perStatement = new DataPerStatement();
                        perStatement.Statement          = awlStatement;
                        perStatement.OrigCallInfo       = origCallInfoInternal;
                        perStatement.PatchedCallInfo    = patchedCallInfo;
                        // Recorded before the swap; the statement then holds the patched call
                        // until UndoCallInfoPatch.
                        m_PatchedCallInfo.Add(awlStatement, perStatement);

                        awlStatement.CallInfo           = patchedCallInfo;
                    }
                }
            }
        }

        public bool IsCallInfoParamUpdateRequired(
                                                    ICallInfo                               callInfo, 
                                                    out ILibraryParameterInfo[]             libParamInfoArray, 
                                                    out IList<IBlockParameterInfo>          blockParamInfoArray
                                                 )
        {
            // Non-template calls never need an update, and both out values are then null.
            if(callInfo?.GenericInterface == null)
            {
                libParamInfoArray  = null;
                blockParamInfoArray = null;
                return false;
            }

            // This method call checks if anything needs syncing between block interface and library interface.
            libParamInfoArray = ((ICallInfoInternal)callInfo).LibraryParameterExpanded;
            blockParamInfoArray = callInfo.BlockInterfaceInfo.BlockParameterInfos;

            bool isRegenerationRequired = false;
            int count1 = libParamInfoArray == null ? 0 : libParamInfoArray.Length;
            int count2 = blockParamInfoArray == null ? 0 : blockParamInfoArray.Count;
            if (blockParamInfoArray == null)
            {
                // Checked after the counts so a missing library list counts as zero, while a
                // missing block list is an error.
                throw (new ArgumentNullException("blockParamInfoArray"));
            }

            if (count1 != count2)
            {
                isRegenerationRequired = true;
            }
            else if (count1 > 0 && count2 > 0)
            {
                for (int lpInfoIndex = 0; lpInfoIndex < libParamInfoArray.Length; ++lpInfoIndex)
                {
                    ILibraryParameterInfo currLpInfo  = libParamInfoArray[lpInfoIndex];
                    IBlockParameterInfo currIBPInfo = blockParamInfoArray[lpInfoIndex];
                    // Found case sensitivity check is less complex and computational than creating a string in ternary operator and comparing.
                    string curName = currIBPInfo.Name;
                    if (!string.IsNullOrEmpty(currIBPInfo.GenericName))
                    {
                        curName = currIBPInfo.GenericName;
                    }
                    // Compared by position with case ignored, so the same names in a different
                    // order also require regeneration.
                    if (0 != string.Compare(currLpInfo.Name, curName, true, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        isRegenerationRequired = true;
                        break;
                    }
                }
            }

            return (isRegenerationRequired);
        }

        /// <summary>
        /// See <see cref="IPatchCallInfoForInstructions.UndoCallInfoPatch()"/>.
        /// </summary>
        public void UndoCallInfoPatch()
        {
            // Restores every statement's original call info and empties the record, so the same
            // statements can be patched again later.
            foreach (KeyValuePair<IAwlStatement, DataPerStatement> perStatement in m_PatchedCallInfo)
            {
                perStatement.Value.Statement.CallInfo                   = perStatement.Value.OrigCallInfo;
            }
            m_PatchedCallInfo.Clear();
        }

        #endregion
    }
}
