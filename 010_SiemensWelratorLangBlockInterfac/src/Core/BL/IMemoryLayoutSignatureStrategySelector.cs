/*
 * Picks a memory layout signature strategy for a core object, using a service provider and a
 * predicate that says which signature modes are enabled.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    internal interface IMemoryLayoutSignatureStrategySelector
    {
        MemoryLayoutSignatureStrategy GetStrategy(ICoreObject coreObject, IServiceProvider serviceProvider, Predicate<MemoryLayoutSignatureMode> isSignatureEnabledPredicate);
    }
}
