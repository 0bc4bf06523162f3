/*
 * Declares a factory that lists value-DB member suppliers for driver covers and builds a call
 * value supply for one F-CPU.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal interface ICoverCallWiringFactory
    {
        ICollection<IValueDbMemberSupplierBase> GetValueDbMemberSuppliersForDriverCovers();

        ICallValueSupply CreateCallWiringValuesSupply(IFCpu fCpu);
    }
}
