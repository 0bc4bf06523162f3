/*
 * Gives derived value suppliers the fail-safe module that the coded tree's cover cache links to
 * the data block being supplied, looked up again on each read of Module.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using Interface.FOM;

    using Plus.CodedProtection.ValueSupplier;
    using IFModule = global::Siemens.Welrator.Safety.Interface.FOM.IFModule;

    /// <summary>
    /// Base class for module no wiring values.
    /// </summary>
    internal abstract class ModuleValueSupplierBase : CoverValueSupplierBase
    {
        protected IFModule Module => 
            this.MemberSupply.CodedTree.CoverCache.GetCoverModelNavigationCache(this.MemberSupply.DataBlock).FModule;
    }
}
