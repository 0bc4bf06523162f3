using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer
{
    /// <summary>
    /// Orders the nodes of the UDT table as FailsafeUdtList.Sort describes: folders first, then
    /// UDTs, each by name in natural order.
    /// </summary>
    public class FailsafeUdtComparer : FailsafeBlockComparer, IComparer<IFailsafeBlockListNode>
    {
    }
}
