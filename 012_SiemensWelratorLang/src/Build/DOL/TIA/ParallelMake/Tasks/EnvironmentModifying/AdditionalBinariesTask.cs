/*
 * Adjusts the extra simulation and VPlc binaries of every non-deleted, non-library code block in
 * scope so that they match what the PLC scope and the block's settings now require. For each
 * block, Execute first points m_CurrentLogger at that block's compile logger, then checks both
 * binary types. A required but missing binary marks the block for a structure-only rebuild. A
 * read-only or unsupported block is only logged and left as is. A binary that is no longer
 * required is deleted. Blocks marked for rebuild are returned as modified, and the result always
 * reports success.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying
{
    internal class AdditionalBinariesTask : IGlobalEnvironmentModifyingTask
    {
        /// <summary>
        /// When true, a required VPlc binary is never requested, because AdaptVPlcBinary returns
        /// false before checking whether the binary exists.
        /// </summary>
        private readonly bool m_IsVPlc;
        private readonly PlcScope m_PlcScope;
        /// <summary>
        /// Shared per-block state: Execute replaces it at the start of each loop iteration, and
        /// LogMessageForReadOnlyAndNotSupportedBlocks writes to it, so it only points at the right
        /// block during Execute.
        /// </summary>
        private ICompileLogger m_CurrentLogger;

        /// <inheritdoc />
        public TaskPriority Priority { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalBinariesTask"/> class.
        /// </summary>
        /// <param name="priority">The task priority.</param>
        /// <param name="isVPlc">Is the compilation for VPLC.</param>
        /// <param name="plcScope">The current PLC scope.</param>
        public AdditionalBinariesTask(TaskPriority priority, bool isVPlc, PlcScope plcScope)
        {
            Priority = priority;
            m_IsVPlc = isVPlc;
            m_PlcScope = plcScope;
        }

        /// <inheritdoc />
        public MakeTaskResult Init(IMakeContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Init only validates the context; the task prepares no state here.
            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        /// <inheritdoc />
        public EnvironmentModifyingMakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            IList<IBlockInfo> modifiedBlocks = new List<IBlockInfo>();
            foreach (var block in blockContainer.GetAllObjectsInScope(info =>
                !info.IsDeleted() && info.IECPLObject is ICodeBlock && !info.IsLibElement()))
            {
                m_CurrentLogger = context.Logger.GetOrCreateCompileLogger(block.Name);
                // Both adapt calls run as separate statements rather than inside one
                // short-circuiting condition, so an unneeded binary of the second type is still
                // deleted even when the first call already marked the block.
                bool hasAdaptedSimulationBinary = AdaptSimulationBinary(block);
                bool hasAdaptedVPlcBinary = AdaptVPlcBinary(block);
                if (hasAdaptedSimulationBinary || hasAdaptedVPlcBinary)
                    modifiedBlocks.Add(block);
            }

            // No block ids are reported as removed; only the blocks newly raised to a make level
            // are passed on.
            return new EnvironmentModifyingMakeTaskResult(modifiedBlocks, Enumerable.Empty<BlockInfoId>())
            {
                Success = true,
                AbortMake = false
            };
        }

        private bool AdaptSimulationBinary(IBlockInfo block)
        {
            if (IsSimulationBinaryRequired(block))
            {
                return AddBlockToMakeListIfBinaryIsMissing(block, PlusBinaryType.Simulation);
            }
            else
            {
                DeleteAdditionalBinary(block, PlusBinaryType.Simulation);
                return false;
            }
        }

        private bool AdaptVPlcBinary(IBlockInfo block)
        {
            if (AdditionalBinaryHelper.IsVPlcBinaryRequired(block.IECPLObject.CoreObject))
            {
                // On a VPlc compile a required VPlc binary is neither requested nor deleted.
                if (m_IsVPlc)
                {
                    return false;
                }
                else
                {
                    return AddBlockToMakeListIfBinaryIsMissing(block, PlusBinaryType.VPLC);
                }
            }
            else
            {
                DeleteAdditionalBinary(block, PlusBinaryType.VPLC);
                return false;
            }
        }

        private bool IsSimulationBinaryRequired(IBlockInfo block)
        {
            // Both conditions must hold: the scope supports simulation, and either the block's own
            // expando flag or the project setting is on. For example, a supported scope with the
            // block flag false and the project setting true still requires the binary.
            return AdditionalBinaryHelper.IsSimulationBinarySupported(m_PlcScope) &&
                   (block.GetIECPLExpandoValue<bool>("IecplSimulationSupportEnabled") ||
                    AdditionalBinaryHelper.GetProjectSimulationSupport(block.IECPLObject.CoreObject));
        }

        private bool AddBlockToMakeListIfBinaryIsMissing(IBlockInfo block, PlusBinaryType binaryType)
        {
            var codeBlock = block.IECPLObject;
            if (AdditionalBinaryHelper.HasAdditionalBinary(block.IECPLObject.CoreObject, binaryType))
            {
                return false;
            }
            // A read-only or unsupported block never gets a rebuild request; it is logged and
            // reported as unmodified.
            if (LogMessageForReadOnlyAndNotSupportedBlocks(binaryType, codeBlock))
            {
                return false;
            }

            // Only blocks with no make level yet are raised to StructureOnly and reported. A block
            // that already has a make level returns false.
            if (block.GetMakeLevel() == MakeLevel.None)
            {
                codeBlock.BuildInfo.IsUpToDate = false;
                block.SetMakeLevel(MakeLevel.StructureOnly);

                // Resetting the last-modified timestamp to its default, together with clearing
                // IsUpToDate, marks the block as changed for the build.
                codeBlock.TimeStamps.Set(TimestampType.LastModified, default);

                return true;
            }

            return false;
        }

        private void DeleteAdditionalBinary(IBlockInfo block, PlusBinaryType binaryType)
        {
            // The cast throws if the block's object is not an IPlusCodeBlock, so every block
            // reaching deletion must be one.
            var plusCodeBlock = (IPlusCodeBlock)block.IECPLObject;
            if (block.DeleteBinary(binaryType))
            {
                plusCodeBlock.TimeStamps.Set(TimestampType.LastModified, default);

                // Load-memory length is recomputed and cached here only for blocks that have no
                // make level.
                if (block.GetMakeLevel() == MakeLevel.None)
                {
                    plusCodeBlock.RefreshLoadMemoryLength();
                    plusCodeBlock.CacheLoadMemorySize(true);
                }
            }
        }

        private bool LogMessageForReadOnlyAndNotSupportedBlocks(PlusBinaryType binaryType, IIECPLObject codeBlock)
        {
            // Returns true for any read-only or unsupported block, even when no message is logged:
            // a VPlc message is written only in scope V, while a simulation message is always
            // written.
            if (codeBlock.ObjectState.IsUserReadOnly || !codeBlock.IsSupported(true))
            {
                if (binaryType == PlusBinaryType.VPLC)
                {
                    if (m_PlcScope == PlcScope.V)
                    {
                        m_CurrentLogger.LogMessage("FeedbackBlocklogic",
                            "BL_VPLC_SUPPORT_BINARY_NOT_APPLIED", null);
                    }
                }
                else
                {
                    m_CurrentLogger.LogMessage("FeedbackBlocklogic",
                        "BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED", null);
                }

                return true;
            }

            return false;
        }
    }
}
