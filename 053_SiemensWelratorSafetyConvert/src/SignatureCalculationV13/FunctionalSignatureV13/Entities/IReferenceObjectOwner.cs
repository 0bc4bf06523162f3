/*
 * Element that owns a settable referenced object. It exposes the object's data type id, global and
 * relevance flags, and a method that names the functional element type for that object.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IReferenceObjectOwner
    {
        bool IsGlobal { get; }

        uint ReferencedDataType { get; }

        IFunctionalElement ReferencedObject { get; set; }

        bool IsFunctionalRelevant { get; }


        FunctionalElementType GetReferenceObjectType();
    }
}
