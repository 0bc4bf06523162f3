/*
 * Produces value DB member suppliers. Three methods return existing supplier collections, and
 * FromCodedValueSuppliers returns an ICollection, so its count is available. Two methods create a
 * new plain or coded supplier for a value selection and a handled algorithm type.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Common
{
    internal interface ICommonValuePackagesFactory
    {
        IEnumerable<IValueDbMemberSupplierBase> FromValueSuppliers();

        IValueDbMemberSupplier CreateNewMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgorithm);

        IValueDbMemberSupplier CreateNewCodedMemberSupplier(IValueSelection valueSelection, FailsafeLibraryPlusBlockParamType handledAlgorithm);

        ICollection<IValueDbMemberSupplierBase> FromCodedValueSuppliers();

        IEnumerable<IValueDbMemberSupplierBase> FromPlainValueSuppliers();
    }
}
