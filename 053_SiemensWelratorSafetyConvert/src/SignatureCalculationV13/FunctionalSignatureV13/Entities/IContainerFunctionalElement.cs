/*
 * Functional element that holds children. AddChildElement returns a uint, and children can be
 * found by an identifier typed as object.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IContainerFunctionalElement:IFunctionalElement
    {
        IEnumerable<IFunctionalElement> Children { get; }

        uint AddChildElement(IFunctionalElement child);

        /// <summary>
        /// The identifier is typed as object to match AccessKey, which may be something other than
        /// a string name.
        /// </summary>
        bool HasChildElement(object identifier);

        IFunctionalElement GetChildElementByIdentifier(object identifier);
    }
}
