using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply
{
    /// <summary>
    /// Interface for getting particular information from a data member
    /// </summary>
    internal interface IValueDbMemberSupplier : IValueDbMemberSupplierBase, IMemberSupplierBase<FailsafeLibraryPlusBlockParamType>
    {
        /// <summary>
        /// Return requested value
        /// </summary>
        long GetValue(ValueDbMemberSupply memberSupply);
    }
}
