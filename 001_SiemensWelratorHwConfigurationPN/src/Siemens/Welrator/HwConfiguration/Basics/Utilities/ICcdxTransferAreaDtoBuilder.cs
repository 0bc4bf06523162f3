using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface ICcdxTransferAreaDtoBuilder
    {
        ICcdxTransferAreaDTO CreateDtoWithPartners(ICoreObject transferArea);
    }
}
