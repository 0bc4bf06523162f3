/*
 * Base for quick compare elements. The public Compare validates and narrows the argument pair,
 * passes it to the derived protected Compare and stores that outcome in Result. Until the first
 * comparison, Result holds a FailsafeCompareResult with default values.
 */
using System;

namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Base Class for all Quick Compare Elements
    /// </summary>
    internal abstract class QuickCompareElementBase : IQuickCompareElement
    {
        /// <summary>
        /// Compares the offline cpu with the online cpu.
        /// </summary>
        protected abstract FailsafeCompareResult Compare(ICpuBase cpu, IUnspecificOnlineCpu onlineCpu);
        protected Interface.IFOnlineDlc FOnlineDlc { get; }

        protected QuickCompareElementBase(Interface.IFOnlineDlc fOnlineDlc)
        {
            FOnlineDlc = fOnlineDlc ?? throw new ArgumentNullException(nameof(fOnlineDlc));
            Result = new FailsafeCompareResult();
        }
        public void Compare(ICpuBase leftObject, ICpuBase rightObject)
        {
            if (leftObject == null)
            {
                throw new ArgumentNullException(nameof(leftObject));
            }
            // A null or non-online right object fails the as-cast and raises
            // InvalidOperationException, while a null left object raises ArgumentNullException.
            var onlineCpu = rightObject as IUnspecificOnlineCpu;
            if (onlineCpu == null)
            {
                throw new InvalidOperationException("Online cpu is not of type IUnspecificOnlineCpu");
            }

            Result = Compare(leftObject, onlineCpu);
        }
        public FailsafeCompareResult Result { get; private set; }
    }

}
