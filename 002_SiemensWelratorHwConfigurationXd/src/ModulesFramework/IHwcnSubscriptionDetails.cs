/*
 * The handle Subscribe returns: a subscription's id and the service name it was made for.
 */
using System.Collections.Generic;
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework
{
    internal interface IHwcnSubscriptionDetails
    {
        int SubcriptionId { get;}

        string ServiceName { get;}
    }
}
