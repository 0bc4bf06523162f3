/*
 * Picks the signature strategy for a core object. Offline objects that are instance data blocks,
 * and online objects whose signature mode is Derived, get the derived strategy. Every other object
 * gets the base strategy.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    class MemoryLayoutSignatureStrategySelector : IMemoryLayoutSignatureStrategySelector
    {
        private IMemoryLayoutSignatureServiceUtil m_SignatureServiceUtil;

        public MemoryLayoutSignatureStrategySelector(IMemoryLayoutSignatureServiceUtil signatureServiceUtil)
        {
            if(signatureServiceUtil is null)
                throw new ArgumentNullException(nameof(signatureServiceUtil));

            m_SignatureServiceUtil = signatureServiceUtil;
        }
        
        public MemoryLayoutSignatureStrategy GetStrategy(ICoreObject coreObject, IServiceProvider serviceProvider, Predicate<MemoryLayoutSignatureMode> isSignatureEnabledPredicate)
        {
            var isOnlineObject = coreObject.IsOnlineObject();

            // && binds tighter than ||, so the two halves are independent. For example, an online
            // instance DB in Standard mode gets the base strategy.
            if(!isOnlineObject && m_SignatureServiceUtil.IsInstanceDataBlock(coreObject)
                || isOnlineObject && m_SignatureServiceUtil.GetSignatureMode(coreObject) == MemoryLayoutSignatureMode.Derived)
            {
                return new DerivedFromMemoryLayoutSignatureStrategy(serviceProvider, isSignatureEnabledPredicate);
            }

            return new MemoryLayoutSignatureStrategy(serviceProvider, isSignatureEnabledPredicate);
        }
    }
}
