/*
 * Resolves an interface submodule's redundant partner submodule through HSystemBasics after
 * rejecting a null argument. Because it sits behind IRedundantNavigator, R1TargetNodeQuery can be
 * given another implementation.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal class RedundantNavigator : IRedundantNavigator
    {
        public ICoreObject GetRedundantPartnerInterface(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            return HSystemBasics.GetRedundantPartnerSubmodule(interfaceSubmodule);
        }
    }
}
