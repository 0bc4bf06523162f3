/*
 * Public contract listing, for one F-block, the value elements that can be passed to a
 * visualization formatter.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    public interface IPartValueElementsContainer
    {
        IEnumerable<IVisualizationFormatterConsumer> GetValueElements(IFBlock block);
    }
}
