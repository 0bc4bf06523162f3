/*
 * Supplier whose handled algorithm is a FailsafeLibraryPlusBlockParamType; NeedsSupply decides per
 * member supply.
 */
namespace Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

internal interface IValueDbMemberSupplierBase
    : IMemberSupplierBase<FailsafeLibraryPlusBlockParamType>
{
    bool NeedsSupply(ValueDbMemberSupply memberSupply);
}
