/*
 * Supplies a module-attribute parameter built from the module's
 * ChanneldriverDatablockOffsetPVDIntIn offset. Missing module information only sets IsIgnore.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating CDV_OFFSET_PV_DINT_IN-PAD-Parameters
    /// </summary>
    internal class CdvOffsetPVDIntInProvider : ModuleAttributeProviderBase
    {
        public CdvOffsetPVDIntInProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
            : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute
        {
            get
            {
                // Computed anew on each read from the DINT input offset and converted by
                // BuildPointer rather than cast. BgObj is dereferenced without a check, so it must
                // be non-null whenever this is read.
                return BuildPointer(BgObj.ChanneldriverDatablockOffsetPVDIntIn);
            }
        }

        protected override void HandleMissingModuleInfo()
        {
            IsIgnore = true;
        }
    }
}
