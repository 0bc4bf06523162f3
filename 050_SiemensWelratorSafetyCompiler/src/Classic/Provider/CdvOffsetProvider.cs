/*
 * Supplies a module-attribute parameter holding the module's ChanneldriverDatablockOffset as a
 * plain uint. Missing module information only sets IsIgnore.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating CDV_OFFSET-PAD-Parameters
    /// </summary>
    internal class CdvOffsetProvider : ModuleAttributeProviderBase
    {
        public CdvOffsetProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
            : base(paramDescr, bgObj, isComplem)
        {
        }

        /// <summary>
        /// Unlike the PV and QBAD offset providers, the offset is cast directly and not passed
        /// through BuildPointer.
        /// </summary>
        protected override uint Attribute => (uint)BgObj.ChanneldriverDatablockOffset;

        protected override void HandleMissingModuleInfo()
        {
            IsIgnore = true;
        }
    }
}
