/*
 * Supplies a module-attribute parameter built from the module's
 * ChanneldriverDatablockOffsetPVIntOut offset. Missing module information only sets IsIgnore.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating CDV_OFFSET_PV_INT_OUT-PAD-Parameters
    /// </summary>
    internal class CdvOffsetPVIntOutProvider : ModuleAttributeProviderBase
    {
        public CdvOffsetPVIntOutProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
            : base(paramDescr, bgObj, isComplem)
        {
        }

        /// <summary>
        /// On every read, the INT output offset from BgObj is converted by BuildPointer rather than
        /// cast to uint.
        /// </summary>
        protected override uint Attribute => BuildPointer(BgObj.ChanneldriverDatablockOffsetPVIntOut);

        protected override void HandleMissingModuleInfo()
        {
            IsIgnore = true;
        }
    }
}
