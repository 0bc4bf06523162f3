/*
 * Supplies a module-attribute parameter from the module's CountBoolByteIn1v1 count. When module
 * information is missing it only sets IsIgnore and assigns no value.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating BO-PARxm-PAD-Parameters
    /// </summary>
    internal class BoByIfInProvider : ModuleAttributeProviderBase
    {
        public BoByIfInProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
            : base(paramDescr, bgObj, isComplem)
        {
        }

        /// <summary>
        /// The count is read from BgObj on every access and cast to uint unchanged.
        /// </summary>
        protected override uint Attribute => (uint)BgObj.CountBoolByteIn1v1;

        protected override void HandleMissingModuleInfo()
        {
            IsIgnore = true;
        }
    }
}
