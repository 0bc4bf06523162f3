/*
 * Collects the named global constants that the fail-safe blocks of an F-CPU refer to, each paired
 * with its tag table. The public entry point checks the CPU and walks its failsafe program's used
 * F-blocks. For each block it registers an ident manager and wraps each matching constant ident as
 * ConstantData. The per-block results are chained together and passed through Distinct, so
 * ConstantData equality decides which entries count as duplicates. The injected factory is used
 * only to wrap each constant's tag table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Printing
{
    public class ConstantsLocator
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public ConstantsLocator(IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        public IEnumerable<ConstantData> LocateUsedConstantsInFCpu(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            return LocateConstantsUsedInFailsafeProgram(fCpu.FailsafeProgram.UsedFBlocks);
        }

        private IEnumerable<ConstantData> LocateConstantsUsedInFailsafeProgram(IEnumerable<IOfflineBlockBase> blocks)
        {
            IEnumerable<ConstantData> constants = new List<ConstantData>();

            foreach (IOfflineBlockBase block in blocks)
            {
                IEnumerable<ConstantData> constantsOfBlocks = LocateConstantsUsedInBlock(block);
                // Each block's list is built right away, but Concat and the later Distinct are
                // deferred, so duplicates are removed only when the caller enumerates the result.
                constants = constants.Concat(constantsOfBlocks);
            }

            constants = constants.Distinct();

            return constants;
        }
        
        private IEnumerable<ConstantData> LocateConstantsUsedInBlock(IOfflineBlockBase block)
        {
            IList<ConstantData> constants = new List<ConstantData>();
            // The ident manager is disposed at the end of this block, so the lazy query below must
            // be fully enumerated inside it and its results copied into the list.
            using (IFailsafeIdentManager identManager = block.RegisterIdentManager())
            {
                // Keeps constant idents with a non-empty name, then drops any that are not global
                // constants.
                IEnumerable<IGlobalConstant> globalConstants = identManager.IdentManager
                    .GetIdentsByType(typeof(IConstant)).Where(t => string.IsNullOrEmpty(t.Name) == false)
                    .OfType<IGlobalConstant>();
                
                if (globalConstants.Any())
                {
                    foreach (IGlobalConstant globalConstant in globalConstants)
                    {
                        ITagtable tagtable = GetTagtable(globalConstant);
                        var failsafeConstInfo = new ConstantData(globalConstant, tagtable: tagtable);
                        constants.Add(failsafeConstInfo);
                    }
                }
            }

            return constants;
        }

        private ITagtable GetTagtable(IGlobalConstant globalConstant)
        {
            // The constant's tag table comes from its tag constant, and the factory wraps it as an
            // ITagtable.
            return m_FailsafeObjectFactory.Create<ITagtable>(globalConstant.GetTagConstant().TagTable);
        }
    }
}
