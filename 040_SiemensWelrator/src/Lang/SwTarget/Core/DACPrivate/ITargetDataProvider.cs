/*
 * Supplies the name/id pairs of the software targets known now.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.SwTarget.Core.DACPrivate
{
    internal interface ITargetDataProvider
    {
        IEnumerable<TargetData> GetTargetData();
    }
}
