using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IReferenceHandler
    {
        /// <summary>
        /// Position of the element with the given identifier in this handler's list.
        /// </summary>
        int GetEntryPosition(string identifier);

        IEnumerable<IFunctionalElement> ReferencedElements { get; }

        /// <summary>
        /// returns true if element is newly added, false if element is known
        /// </summary>
        bool AddReferencedElement(IFunctionalElement element);

        /// <summary>
        /// Handlers form a chain, so lookups can go on to the enclosing scope.
        /// </summary>
        IReferenceHandler ParentReferenceHandler { get; }
    }
}
