/*
 * Declares a query for Udt core objects under a CPU core, where onlyFUdts narrows the result.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IUdtQueries
    {
        IEnumerable<ICoreObject> GetQueryForAllUdts(ICoreObject cpuCore, bool onlyFUdts);
    }
}
