/*
 * Supplies a module-attribute parameter built from the module's
 * ChanneldriverDatablockOffsetPVDIntOut offset. Missing module information only sets IsIgnore.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating CDV_OFFSET_PV_DINT_OUT-PAD-Parameters
    /// </summary>
    internal class CdvOffsetPVDIntOutProvider : ModuleAttributeProviderBase
    {
        public CdvOffsetPVDIntOutProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
            : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute
        {
            get
            {
                // The output-side DINT offset is converted by BuildPointer on each read. BgObj is
                // dereferenced without a check, so it must be set before this is read.
                return BuildPointer(BgObj.ChanneldriverDatablockOffsetPVDIntOut);
            }
        }
        protected override void HandleMissingModuleInfo()
        {
            IsIgnore = true;
        }
    }
}
