using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Exposes a collection of formattable elements with a maximum bitlength of 32.
    /// This is used for visualization of signature parts. A user friendly view of the data
    /// used for calculating this signature part.
    /// </summary>
    public interface IPartValueElementsContainer
    {
        /// <summary>
        /// Gets all part value elements
        /// </summary>
        IEnumerable<IVisualizationFormatterConsumer> GetValueElements(IFBlock block);
    }
}
