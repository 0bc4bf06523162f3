/*
 * Presents one F-module's init data as a functional element by reading the delayed base-id flag
 * and the designated cycle time from the module data accessor. Debug information comes from the
 * same accessor.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class FModuleInitDataFuntionalElement : BaseFunctionalElement, IFModuleInitDataFunctionalElement
    {
        private readonly IFModuleDataAccessor m_ModuleDataAccessor;

        public FModuleInitDataFuntionalElement(IContainerFunctionalElement parentElement,
            IFSignatureFactory fSignatureFactory, IFModuleDataAccessor moduleDataAccessor) : base(parentElement, fSignatureFactory)
        {
            // Throws ArgumentNullException at construction, so every later property read can rely
            // on a non-null accessor.
            m_ModuleDataAccessor = moduleDataAccessor ?? throw new ArgumentNullException(nameof(moduleDataAccessor));
        }

        public bool BaseIdDelayed => m_ModuleDataAccessor.BaseIdDelayed;

        public uint DesignatedCycleTime => m_ModuleDataAccessor.DesignatedCycleTime;

        /// <summary>
        /// Always true, whatever the accessor is.
        /// </summary>
        public bool HasDebugInfo => true;

        /// <summary>
        /// Gets the debug information data.
        /// </summary>
        public IDebugInfoData GetDebugInfo()
        {
            // Uses an as cast, so the result is null when the accessor does not also implement
            // IDebugInfoData.
            return m_ModuleDataAccessor as IDebugInfoData;
        }
    }
}
