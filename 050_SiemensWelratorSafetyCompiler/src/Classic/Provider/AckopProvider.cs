/*
 * Supplies a module-attribute parameter whose value is fixed at 0 whatever the module data, and
 * whose missing-module handling only sets IsIgnore.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating ACKOP-PAD-Parameters
    /// </summary>
    internal class AckopProvider : ModuleAttributeProviderBase
    {
        public AckopProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
            : base(paramDescr, bgObj, isComplem)
        {
        }

        /// <summary>
        /// BgObj is never read here, so every module yields the same 0.
        /// </summary>
        protected override uint Attribute => 0;

        protected override void HandleMissingModuleInfo()
        {
            IsIgnore = true;
        }
    }
}
