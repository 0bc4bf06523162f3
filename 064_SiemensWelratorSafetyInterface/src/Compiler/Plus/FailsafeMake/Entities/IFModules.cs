/*
 * Enumerates UsedFModule entries; channels are added with absolute offset, direction, module and
 * qualifier-range flag, then looked up by unsigned overall bit address and direction.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;

internal interface IFModules : IEnumerable<UsedFModule>
{
    ICoverChannel GetUsedChannelFor(uint overallBitAddress, Direction direction);

    void Add(ICoverChannel channel, uint absOffset, Direction direction, IFModule fModule,
        bool inQualifierRange);

    void Add(IFModule fModule);
    void Clear();
}
