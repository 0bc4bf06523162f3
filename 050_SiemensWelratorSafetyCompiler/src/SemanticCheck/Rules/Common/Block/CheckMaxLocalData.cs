/*
 * Compares the calculated local data size of the current block against the CPU's per-block limit
 * and records a failure when the limit is exceeded. Check returns an empty list for CPUs whose PLC
 * type has both CentralProcessingUnit and LanguageS7 set. It also returns an empty list for blocks
 * that are not plain user source code. Otherwise it delegates the size calculation to
 * LocalDataSizeCalculator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckMaxLocalData : ISemanticRule
    {
        #region Members

        /// <summary>
        /// Set by Check and read by GenerateWarningMaxLocalData.
        /// </summary>
        private ISemanticContext m_Context;
        /// <summary>
        /// A new list is created on each Check call; at most one entry is added.
        /// </summary>
        private List<IFeedbackEntry> m_Result;

        #endregion

        #region ISemanticRule Members

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            // HasFlag with a combined value needs every flag in it to be set, so a type with only
            // one of the two flags still gets checked.
            if (m_Context.CurrentCpu.TypeInformation.PlcType.HasFlag(PlcScope.CentralProcessingUnit | PlcScope.LanguageS7))
            {
                return m_Result;
            }

            // Generated, system or non-source blocks are never size-checked.
            if (IsPlainUserSourceBlock(m_Context.CurrentFBlock))
            {
                // The calculator receives the whole context rather than the block alone.
                uint localDataSize = new LocalDataSizeCalculator().CalculateLocalData(m_Context);
                // Strictly greater: a size equal to the limit passes, and with a limit of 100 a
                // size of 101 is reported.
                if (localDataSize > m_Context.CurrentCpu.MaxLocalDataPerBlock)
                {
                    GenerateWarningMaxLocalData(localDataSize);
                }
            }
            return m_Result;
        }

        #endregion

        private static bool IsPlainUserSourceBlock(IFBlock fBlock)
        {
            IFBlockExtension extension = fBlock.FBlockExtension;
            // All three extension properties must match; a differing role, origin or group
            // excludes the block.
            return extension.Role == BlockMainRole.PLAIN && extension.Origin == BlockOrigin.USER_CODE &&
                   extension.Group == BlockGroup.SOURCE_CODE;
        }

        private void GenerateWarningMaxLocalData(uint localDataSize)
        {
            // The entry has class FAILURE_OCCURED. Its two numeric arguments, the actual size and
            // the limit, are formatted with the invariant culture, so their text does not depend
            // on the machine's locale.
            IFeedbackEntry message = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section,
                MessageClass.FAILURE_OCCURED, FeedbackMessage.LOCAL_DATA_TOO_LARGE, m_Context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentFBlock),
                localDataSize.ToString(CultureInfo.InvariantCulture),
                m_Context.CurrentCpu.MaxLocalDataPerBlock.ToString(CultureInfo.InvariantCulture));
            m_Result.Add(message);
        }
    }
}
