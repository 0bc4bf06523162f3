/*
 * Declares a source of ShsEntry items for an F-CPU and cover criteria; the method name states the
 * sequence is ordered by position.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource
{
    internal interface IShsCalculationsDataSource
    {
        IEnumerable<ShsEntry> GetShsEntriesOrderedByPosition(IFCpu fCpu, ICoverCriteria coverCriteria);
    }
}
