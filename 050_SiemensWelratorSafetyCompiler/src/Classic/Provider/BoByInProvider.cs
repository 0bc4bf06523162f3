/*
 * Supplies a module-attribute parameter holding the module's AnzBoolByteIn count cast to uint.
 * Missing module information only sets IsIgnore.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating BO-PARxm-PAD-Parameters
    /// </summary>
    internal class BoByInProvider : ModuleAttributeProviderBase
    {
        public BoByInProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
            : base(paramDescr, bgObj, isComplem)
        {
        }

        /// <summary>
        /// Reads AnzBoolByteIn rather than CountBoolByteIn1v1, so this provider and the 1v1 one can
        /// yield different values for the same module.
        /// </summary>
        protected override uint Attribute => (uint)BgObj.AnzBoolByteIn;

        protected override void HandleMissingModuleInfo()
        {
            IsIgnore = true;
        }
    }
}
