/*
 * Leaf element for a system code block; it carries a required ident data access for ident-based
 * signature calculation and uses its Name as its access key.
 */
using System;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class SystemCodeBlockFunctionalElement: BaseFunctionalElement, IIdentBasedFSignatureCalculationDataProvider
    {
        private readonly IIdentDataAccess m_IdentDataAccess;

        public override object AccessKey
        {
            get
            {
                // The access key is the element name, so two system code blocks with the same name
                // produce equal keys.
                return Name;
            }
        }

        public SystemCodeBlockFunctionalElement(IContainerFunctionalElement parent, IIdentDataAccess identDataAccess, IFSignatureFactory fSignatureFactory) : base(parent, fSignatureFactory)
        {
            // Required because GetIdentDataAccess returns the field without checking it.
            if (identDataAccess == null)
                throw new ArgumentNullException("identDataAccess");

            this.m_IdentDataAccess = identDataAccess;
        }

        IIdentDataAccess IIdentBasedFSignatureCalculationDataProvider.GetIdentDataAccess()
        {
            return m_IdentDataAccess;
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast selects the visualizer overload for base functional elements, as
            // SystemBlocks does.
            visualizer.Visualize((BaseFunctionalElement)this, level);
        }
    }
}
