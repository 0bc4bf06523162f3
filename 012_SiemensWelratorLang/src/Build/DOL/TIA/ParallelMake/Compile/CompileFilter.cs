/*
 * Decides which blocks a parallel make takes into account. IsObjectInScope checks a block against
 * the selection captured from the make context at construction. IsRelevantForMake builds on that
 * scope check and adds the make level, the faulty state, an optional extra filter and the build's
 * RebuildAll flag.
 */
using System;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.Compile;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Make;
using static Siemens.Automation.DomainModel.SWObjectData;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile
{
    internal class CompileFilter : ICompileFilter
    {
        private readonly IParallelMakeSelection m_Selection;
        private readonly BuildParameter m_BuildParameter;
        private readonly Func<IBlockInfo, bool> m_AdditionalFilter;

        public CompileFilter(IMakeContext makeContext, Func<IBlockInfo, bool> additionalFilter)
        {
            if (makeContext == null)
            {
                throw new ArgumentNullException(nameof(makeContext));
            }

            m_Selection = makeContext.Selection;
            m_BuildParameter = makeContext.BuildParameter;
            // A null filter accepts every block, so callers may omit it.
            m_AdditionalFilter = additionalFilter ?? (_ => true);
        }

        /// <summary>
        /// Like IsObjectInScope, this throws ArgumentNullException for a null block.
        /// </summary>
        public bool IsRelevantForMake(IBlockInfo blockInfo)
        {
            return IsBlockRelevantForMake(blockInfo);
        }

        public bool IsObjectInScope(IBlockInfo blockInfo)
        {
            if (blockInfo == null)
            {
                throw new ArgumentNullException(nameof(blockInfo));
            }

            if (blockInfo.IsDeleted())
            {
                // No check needed for deleted blocks
                return false;
            }

            // Objects selected explicitly are in scope before the scope kind is looked at, so they
            // count even under Undef.
            if (m_Selection.ObjectsInScope.Contains(blockInfo.IECPLObject))
            {
                return true;
            }

            var scope = m_Selection.Scope;
            switch (scope)
            {
                case ParallelMakeScope.Plc:
                    return true;

                case ParallelMakeScope.Units:
                    {
                        // The block's unit is found through its core object's base unit link in
                        // the default revision. A block with no unit is out of scope.
                        var unit = ((IBusinessLogicObject)blockInfo.IECPLObject).CoreObject.GetLinkedObject(
                            SWObjectData_IUnitElementAttributes_BaseUnitData, GetLinkedObjectsFlags.DefaultRevision);
                        return unit != null && m_Selection.UnitsInSelection.Contains(unit);
                    }

                case ParallelMakeScope.Undef:
                default:
                    return false;
            }
        }

        private bool IsBlockRelevantForMake(IBlockInfo blockInfo)
        {
            if (!IsObjectInScope(blockInfo))
            {
                return false;
            }

            var makeLevel = blockInfo.GetMakeLevel();

            // System element compile entities skip the faulty and extra filter checks. For them, a
            // Faulty make level does not exclude the block.
            if (!(blockInfo.CompileEntity is ISystemElementCompileEntity))
            {
                if (makeLevel.Has(MakeLevel.Faulty) || !m_AdditionalFilter(blockInfo))
                {
                    return false;
                }
            }

            if (m_BuildParameter.RebuildAll)
            {
                return true;
            }

            // Example: without RebuildAll, a block at MakeLevel.Body is relevant and one at
            // MakeLevel.None is not. With RebuildAll both are relevant, provided they passed the
            // checks above.
            return makeLevel != MakeLevel.None;
        }
    }
}
