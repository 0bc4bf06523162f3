/*
 * Implements IMemoryLayoutSignature by passing all three properties to a strategy. The selector
 * picks that strategy on first access, and the service keeps it for its lifetime.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    class MemoryLayoutSignatureService : IMemoryLayoutSignature
    {
        private MemoryLayoutSignatureStrategy m_Strategy;
        
        private readonly ICoreObject m_CoreObject;
        private readonly IServiceProvider m_ServiceProvider;
        private readonly Predicate<MemoryLayoutSignatureMode> m_IsSignatureEnabledPredicate;
        private readonly IMemoryLayoutSignatureStrategySelector m_Selector;

        private MemoryLayoutSignatureStrategy Strategy
        {
            // The selector runs only once, on first access. If the object later goes online or its
            // signature mode changes, the same strategy is still used.
            get { return m_Strategy ?? (m_Strategy = m_Selector.GetStrategy(m_CoreObject, m_ServiceProvider, m_IsSignatureEnabledPredicate)); }
        }

        public MemoryLayoutSignatureService(
            ICoreObject coreObject, 
            IServiceProvider serviceProvider, 
            Predicate<MemoryLayoutSignatureMode> isSignatureEnabledPredicate,
            IMemoryLayoutSignatureStrategySelector selector)
        {
            m_CoreObject              = coreObject              ?? throw new ArgumentNullException(nameof(coreObject));
            m_ServiceProvider         = serviceProvider         ?? throw new ArgumentNullException(nameof(serviceProvider));
            // Stored as given and passed to whichever strategy the selector creates; that strategy
            // invokes it when computing signatures.
            m_IsSignatureEnabledPredicate = isSignatureEnabledPredicate;
            m_Selector                = selector                ?? throw new ArgumentNullException(nameof(selector));
        }

        public IMemoryLayoutSignatureDescription CallerSignature => Strategy.CallerSignature;
        public IMemoryLayoutSignatureDescription StructureSignature => Strategy.StructureSignature;
        public MemoryLayoutSignatureMode Mode => Strategy.Mode;
    }
}
