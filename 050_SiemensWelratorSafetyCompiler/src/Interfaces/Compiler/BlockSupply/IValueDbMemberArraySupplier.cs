/*
 * Array counterpart of the value-DB member supplier: for a requested member supply it returns a
 * long array instead of a single long value.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply
{
    internal interface IValueDbMemberArraySupplier : IValueDbMemberSupplierBase, IMemberSupplierBase<FailsafeLibraryPlusBlockParamType>
    {
        /// <summary>
        /// Return requested values
        /// </summary>
        long[] GetValues(ValueDbMemberSupply memberSupply);
    }
}
