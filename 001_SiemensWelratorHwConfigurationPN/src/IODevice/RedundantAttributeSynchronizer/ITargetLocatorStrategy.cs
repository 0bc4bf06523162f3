/*
 * Given a source config object, yields the config objects that are targeted from it.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer
{
    internal interface ITargetLocatorStrategy
    {
        IEnumerable<IConfigObject> GetTargets(IConfigObject source);
    }
}
