/*
 * A placeholder calculation context that reports neutral defaults until SetDetermined supplies a
 * real context. The defaults are 0 for the direction, value and sum, null for the parent, no
 * contexts, and the "Still undetermined" text. After that, every member forwards to the supplied
 * context on each read. Holders of the placeholder therefore see the routed values without having
 * to swap references.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    class UndeterminedRoutedCalculationContext : IUndeterminedCalculationContext
    {
        private const string StillUndeterminedString = "Still undetermined";
        private ICalculationContext m_DeterminedCalculationContext;

        /// <summary>
        /// Before determination this yields the enum value with underlying value 0.
        /// </summary>
        public global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextDirectionType DirectionType => IsDetermined ? m_DeterminedCalculationContext.DirectionType : 0;
        public ICalculationContext Parent => IsDetermined ? m_DeterminedCalculationContext.Parent : null;
        public bool HasParent => IsDetermined && m_DeterminedCalculationContext.HasParent;
        public IEnumerable<ICalculationContext> Contexts => IsDetermined ? m_DeterminedCalculationContext.Contexts : Enumerable.Empty<ICalculationContext>();
        public string Debug => IsDetermined ? "Routed -->" + m_DeterminedCalculationContext.Debug : StillUndeterminedString;
        public long Value => IsDetermined ? m_DeterminedCalculationContext.Value : 0;
        public long Sum => IsDetermined ? m_DeterminedCalculationContext.Sum : 0;

        /// <summary>
        /// A later call replaces the target, so forwarded values follow the most recent context.
        /// Null is rejected.
        /// </summary>
        public void SetDetermined(ICalculationContext calculationContext)
        {
            if (calculationContext == null)
            {
                throw new ArgumentNullException(nameof(calculationContext));
            }
            m_DeterminedCalculationContext = calculationContext;
            IsDetermined = true;
        }

        public bool IsDetermined { get; private set; }
    }
}
