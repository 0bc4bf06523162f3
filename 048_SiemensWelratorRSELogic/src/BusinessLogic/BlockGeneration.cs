/*
 * Compiles an STL/AWL source text into PLC blocks with the batch compiler service, then hands the
 * resulting global data blocks to the RSE block service for follow-up work. GenerateBlocks is the
 * entry point. After checking its arguments, it calls PrepareServices, which caches the log,
 * configuration, compiler and system folder service in fields. SetSystemFolderAsTarget and
 * GenerateBlocksFromStlCode read those fields, so PrepareServices must run first. While compiling,
 * each compiler event is forwarded to the feedback log. Afterwards the compiler's feedback context
 * is checked for one specific parse message, and the result is kept in a field that
 * BLPARSE1103BlockSFCW51doesnotexist returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockInterface.Types;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.RSE.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    public class BlockGeneration : IBlockGeneration
    {
        #region Member

        /// <summary>
        /// These four fields are overwritten by PrepareServices on every GenerateBlocks call and
        /// shared by the helper methods of that call.
        /// </summary>
        IConfiguration m_Configuration;
        IBatch m_BatchCompiler;
        IFeedbackLog m_CompileOutputLog;
        IIECPLSystemfolderService m_SystemFolderService;

        /// <summary>
        /// Set only in the finally block of GenerateBlocksFromStlCode, so it reflects the most
        /// recent compile; before any compile it is false.
        /// </summary>
        private bool m_xBL_PARSE_1103BlockSFCW51doesnotexist;

        #endregion // Member

        #region IBlockGeneration Members

        /// <summary>
        /// Generates Blocks for the specified AwlCode
        /// </summary>
        /// <param name="instanceData">The RSE instance data holding the plc core object</param>
        /// <param name="awlCode">The Awl Code from the Codegeneration</param>
        /// <param name="usedSharedDBNumbers">The numbers of the already used SharedDBNumber objects</param>
        /// <param name="rseSettingsproxy"><see cref="IRseSettingsProxy"/></param>
        /// <param name="compileOutputLog">The log for the compile output</param>
        /// <param name="serviceProvider">see <c>serviceProvider</c></param>
        /// <returns>true if the generation was successful otherwise false</returns>
        public bool GenerateBlocks(IRseInstanceData instanceData, string awlCode, List<int> usedSharedDBNumbers, IRseSettingsProxy rseSettingsproxy, IFeedbackLog compileOutputLog, IServiceProvider serviceProvider)
        {
            #region parameter checks
            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }
            var plcCoreObject = instanceData.CpuCoreObject;
            if (plcCoreObject == null)
            {
                throw new ArgumentException("CpuCoreObject of the passed instanceData is null!", "instanceData");
            }
            if (awlCode == null)
            {
                throw new ArgumentNullException("awlCode");
            }
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            if (rseSettingsproxy == null)
            {
                throw new ArgumentNullException("rseSettingsproxy");
            }
            #endregion // parameter checks
            // Starts as false so that, if compiling throws, UpdateBlockData in the finally block
            // is skipped.
            bool ret = false;
            PrepareServices(compileOutputLog, serviceProvider);
            SetSystemFolderAsTarget(plcCoreObject);
            // Know-how protection is read before compiling; it later decides whether the collected
            // global DBs are protected and their time stamps updated.
            var bIsKHPProtected   = RseBlockService.IsRSEKnowHowProtected();
            RseBlockService.IsWithProgrammingLanguageRSE();
            // Fetched with "as", so it may be null; in that case the whole post-processing in the
            // finally block is skipped.
            var rseBlockService   = serviceProvider.GetService(typeof(IRseBlockService)) as IRseBlockService;
            string OB85Name = null;
            try
            {
                OB85Name = GetOB85Name(instanceData, plcCoreObject);
                SaveOb85BlockFolder(serviceProvider, plcCoreObject, rseSettingsproxy);
                IRSECoreObject[] generatedBlocksFromStlCode;
                ret                   = GenerateBlocksFromStlCode(awlCode, out generatedBlocksFromStlCode);
            }
            finally
            {
                // This runs even when compiling or the OB85 lookup throws: global DBs are still
                // collected and, if protected, still receive protection. Only UpdateBlockData
                // depends on a successful compile.
                if (rseBlockService != null)
                {
                    var globalDBs         = rseBlockService.GetGlobalDbBlocks(instanceData, usedSharedDBNumbers);
                    if (ret)
                    {
                        ret = rseBlockService.UpdateBlockData(instanceData, globalDBs, OB85Name, usedSharedDBNumbers, rseSettingsproxy);
                    }
                    if (bIsKHPProtected)
                    {
                        // Null entries in the returned DB list are skipped rather than passed to
                        // the protection call.
                        foreach(var dataBlock in globalDBs)
                        {
                            if (dataBlock != null)
                            {
                                rseBlockService.SetKnowHowProtectionForDBBlock(instanceData, dataBlock.CoreObject);
                            }
                        }
                        // Time stamps are updated after every DB in the list has been protected,
                        // and only in the protected case.
                        rseSettingsproxy.UpdateTimeStampsOfLastGlobalDBs(globalDBs);
                    }
                }
            }
            return ret;
        }

        public bool BLPARSE1103BlockSFCW51doesnotexist()
        {
            return m_xBL_PARSE_1103BlockSFCW51doesnotexist;
        }
        #endregion // IBlockGeneration Members

        #region Methods

        private void SaveOb85BlockFolder(IServiceProvider serviceProvider, IRSECoreObject plcCoreObject, IRseSettingsProxy rseSettingsproxy)
        {
            // If no OB85 core object is found, Ob85BlockFolder on the proxy is left unchanged;
            // otherwise it receives the block's parent folder.
            var rseOb85CoreObj = Siemens.Welrator.Rse.Logic.Services.RseBlockService.GetOb85CoreObject(serviceProvider, plcCoreObject);
            if (rseOb85CoreObj != null)
            {
                var ob85Folder = rseOb85CoreObj.GetParent();
                rseSettingsproxy.Ob85BlockFolder = ob85Folder;
            }
        }

        private bool GenerateBlocksFromStlCode(string awlCode, out IRSECoreObject[] generatedBlocks)
        {
            bool ret;
            // The caller's feedback context is saved, and a fresh RseFeedbackContext replaces it
            // so that the message check reads only this compile's feedback; the saved one is
            // restored in the finally block.
            var feedbackContext = m_BatchCompiler.FeedbackContext;
            m_BatchCompiler.FeedbackContext = new RseFeedbackContext();
            ICoreObject[] generatedCoreBlocks;

            // The current mnemonic is saved and the compiler is switched to SYMBOL for this parse;
            // it is set back after the try block.
            var originalMnemonic = m_BatchCompiler.Mnemonic;

            //AWL: IDENTIFIER USE: ON; SYMBOL: 16; SYMBOL_WIDTH: 10000 
            m_BatchCompiler.Mnemonic = Siemens.Automation.DomainModel.Mnemonic.SYMBOL;

            generatedBlocks = null;
            // The handler is removed again in the finally block, so repeated calls do not forward
            // the same event twice.
            m_BatchCompiler.CompileEvent += batchCompiler_CompileEvent;
            try
            {
                int iBuffersProcessed;
                int iBlocksProcessed;
                int iTarget;
                // The buffer, block and target counts are discarded; only the success flag and the
                // created blocks are used.
                ret = m_BatchCompiler.ParseBuffer(awlCode, out iBuffersProcessed, out iBlocksProcessed, out iTarget, out generatedCoreBlocks);
                generatedBlocks = GetGeneratedBlocks(generatedCoreBlocks);
            }
            catch (NullReferenceException nullRefExMsg)
            {
                // Both catch blocks turn any exception into a false result plus an assertion
                // carrying the exception text, so GenerateBlocks does not see the exception.
                ret = false;
                RseHelper.Assert(false, "Exception during compile of STL source. " + nullRefExMsg.Message);
            }
            catch (Exception exMsg)
            {
                ret = false;
                RseHelper.Assert(false, "Exception during compile of STL source. " + exMsg.Message);
            }
            finally
            {
                // Must be read before the original context is restored, because the check casts
                // the compiler's current context to RseFeedbackContext.
                m_xBL_PARSE_1103BlockSFCW51doesnotexist = BlockGeneration.IsBL_PARSE_1103BlockSFCW51doesnotexist(m_BatchCompiler);
                m_BatchCompiler.FeedbackContext = feedbackContext;
                m_BatchCompiler.CompileEvent -= batchCompiler_CompileEvent;
            }
            m_BatchCompiler.Mnemonic = originalMnemonic;
            return ret;
        }

        /// <summary>
        /// Wraps the generated core blocks into RSE core objects
        /// </summary>
        /// <param name="generatedCoreBlocks">The blocks created by the compiler</param>
        /// <returns>The wrapped blocks</returns>
        private static IRSECoreObject[] GetGeneratedBlocks(ICoreObject[] generatedCoreBlocks)
        {
            // The result array has the same length and order as the compiler's array, with one
            // RSECoreObject wrapper per block.
            int iBlockCount = generatedCoreBlocks.Length;
            IRSECoreObject[] ret;

            int ii = 0;
            ret = new IRSECoreObject[iBlockCount];

            foreach (ICoreObject Block in generatedCoreBlocks)
            {
                ret[ii++] = new Siemens.Welrator.Rse.Logic.Services.RSECoreObject(Block);
            }
            return ret;
        }

        /// <summary>
        /// Checks whether the compiler reported that block SFC51 does not exist
        /// </summary>
        /// <param name="batchCompiler">The batch compiler</param>
        /// <returns>true if the message was reported otherwise false</returns>
        private static bool IsBL_PARSE_1103BlockSFCW51doesnotexist(IBatch batchCompiler)
        {
            bool bret = false;
            // Returns false when there is no compiler, no feedback context, or a context that is
            // not an RseFeedbackContext.
            if (batchCompiler != null && batchCompiler.FeedbackContext != null)
            {
                RseFeedbackContext rseFb = batchCompiler.FeedbackContext as RseFeedbackContext;
                if (rseFb != null)
                {
                    bret = rseFb.BL_PARSE_1103BlockSFCW51doesnotexist();
                }
            }
            return bret;
        }


        private void SetSystemFolderAsTarget(IRSECoreObject controllerTarget)
        {
            // The same system folder is used as the target for both blocks and types.
            var systemFolderCore     = (ICoreObject)controllerTarget.GetSystemfolder(m_SystemFolderService);
            m_BatchCompiler.TargetFolderBlocks = systemFolderCore;
            m_BatchCompiler.TargetFolderTypes = systemFolderCore;
        }

        private void PrepareServices(IFeedbackLog compileOutputLog, IServiceProvider serviceProvider)
        {
            m_CompileOutputLog = compileOutputLog;
            // Configuration comes from InstanceFactory, while the compiler and folder service come
            // from the passed service provider.
            m_Configuration    = (IConfiguration)InstanceFactory.CreateInstance(typeof(IConfiguration));
            m_BatchCompiler    = (IBatch)          serviceProvider.GetService(typeof(IBatch));
            m_SystemFolderService = (IIECPLSystemfolderService)serviceProvider.GetService(typeof(IIECPLSystemfolderService));
        }

        /// <summary>
        /// Forwards one compiler event to the compile output log; when no log was supplied, events
        /// are ignored.
        /// </summary>
        void batchCompiler_CompileEvent(LanguageEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (m_CompileOutputLog != null)
            {
                String message;
                String message2;

                // A missing message or text is logged as an empty string.
                if (e.Message != null && e.Message.Text != null)
                {
                    message2 = e.Message.Text.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    message2 = String.Empty;
                }

                // Only error-class messages are logged with a jump target in the Compilation
                // section; all others, including events without a message, go to the plain info
                // log.
                if (e.Message != null && e.Message.FeedbackMessageClass == Siemens.Automation.CommonServices.MessageClass.Error)
                {
                    message = "MsgEmptyFeedback";
                    m_CompileOutputLog.LogGoto(message, RseSection.Compilation, message2);
                }
                else
                {
                    message = "MsgEmptyInfoFeedback";
                    m_CompileOutputLog.Log(message, message2);
                }
            }
        }
        #endregion // Methods

        /// <summary>
        /// Get the Block Name for the OB85 from the instance data
        /// </summary>
        /// <param name="instanceData">The RSE instance Data</param>
        /// <param name="plcCoreObject">The plc Core Object from the IRseInstanceData</param>
        /// <returns>The name of the OB85</returns>
        private static string GetOB85Name(IRseInstanceData instanceData, IRSECoreObject plcCoreObject)
        {
            // The block service is taken from instanceData, not from the service provider passed
            // to GenerateBlocks.
            var rseBlockService = (IRseBlockService)instanceData.GetService(typeof(IRseBlockService));
            ErrorInfo errorInfo;
            // Asks for the name of block number 85 of class OB; the error info is discarded, and
            // the returned name is passed on to UpdateBlockData as is.
            var oB85Name = rseBlockService.GetBlockNameForNumber(instanceData, plcCoreObject, 85, RseBlockClassType.OB, out errorInfo);
            return oB85Name;
        }
    }
}
