/*
 * Do-nothing implementation of the offset calculation: every step is empty and Lines yields
 * nothing. NoOpInstance is one shared instance of it, and subclasses override only the steps they
 * need.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    internal class OffsetCalculatorBase : INewOffsetCalculation
    {
        public static INewOffsetCalculation NoOpInstance = new OffsetCalculatorBase();

        public virtual void Prepare()
        {
        }

        public virtual void HandleLine(ILine line)
        {
        }

        public virtual void FinalizeAndStoreOffsets()
        {
        }

        public void ResetRootCalculator()
        {
        }

        public virtual IEnumerable<ILine> Lines
        {
            get
            {
                yield break;
            }
        }
    }
}
