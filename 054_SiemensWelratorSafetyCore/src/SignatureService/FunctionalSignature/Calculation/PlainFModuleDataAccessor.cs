/*
 * Supplies module signature values from the object model: the delayed flag from the module
 * information, and the cycle time from the runtime group's safety main caller.
 */
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class PlainFModuleDataAccessor : BaseFModuleDataAccessor
    {
        private readonly IFRuntimegroup m_Runtimegroup;

        public PlainFModuleDataAccessor(IFModule fModule, IFRuntimegroup runtimegroup, IDataMemberResolver dataMemberResolver)
            : base(fModule, dataMemberResolver)
        {
            m_Runtimegroup = runtimegroup;
        }

        public override bool BaseIdDelayed => m_Module.ModuleInformationExtension.IsBaseIdDelayed;

        /// <summary>
        /// Throws InvalidCastException if the caller is not an IFOrganisationBlock. The value is
        /// divided by 1000 and the fraction is dropped, so 100500 gives 100.
        /// </summary>
        public override uint DesignatedCycleTime => (uint)(((IFOrganisationBlock)m_Runtimegroup.MainBlocks.SafetyMainCaller).CycleTime / 1000);
    }
}
