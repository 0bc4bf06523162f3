/*
 * Declares an operation container that adds nothing to its base. Its children are stored in an
 * OrderedKeyDictionary keyed by object, and the estimated child count goes to the base.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Plain container of operation parts, keyed by object and kept in insertion order.
    /// </summary>
    internal class OperationFunctionalElement : BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFunctionalElement>, object, IFunctionalElement>
    {
        /// <summary>
        /// The estimatedChildrenCount parameter defaults to 3 and is only passed on to the base
        /// constructor.
        /// </summary>
        public OperationFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, int estimatedChildrenCount = 3)
            : base(parent, fSignatureFactory, estimatedChildrenCount)
        {
        }
    }
}
