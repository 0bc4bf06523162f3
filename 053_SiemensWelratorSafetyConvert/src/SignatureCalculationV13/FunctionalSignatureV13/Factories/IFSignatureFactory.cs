/*
 * Declares what signature calculation needs for building signatures: providers, signatures and
 * containers for functional elements, signature values, CRC objects, type-group mappings and
 * compensation value providers. Its three value members repeat IFSignatureValueFactory's
 * signatures without inheriting that interface. The bit width property lets callers see which
 * signature width the products use.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    internal interface IFSignatureFactory
    {
        IFSignatureProvider CreateForReferenceObjectToLocalSignature(
            IFunctionalElement fElement,
            FSignatureType sigType);

        IFSignature CreateForConcreteElementFSignature(
            IFunctionalElement fElement,
            FSignatureType sigType);

        IFSignature CreateForCalleesParameterReference(
            IFunctionalElement fElement,
            string sectionName,
            uint sectionPos);

        /// <summary>
        /// validSignatures is an int passed with the element; the container is created for that one
        /// element.
        /// </summary>
        IFSignatureContainer CreateFSignatureContainer(
            IFunctionalElement fElement,
            int validSignatures);

        FSignatureBitWidth BitWidth { get; }

        IFSignatureValue GetEmptySignatureValue();

        /// <summary>
        /// The int and uint overloads are chosen by the argument's static type, so an int literal
        /// binds here and a uint variable binds to the next overload.
        /// </summary>
        IFSignatureValue CreateFSignatureValue(int value);

        IFSignatureValue CreateFSignatureValue(uint value);

        IFSignatureCrc CreateFSignatureCrc(FSignatureTypeGroup fSignatureTypeGroup);

        /// <summary>
        /// Because orderAlgorithm has a default, calling CreateFSignatureCrc with no argument binds
        /// to this overload with OrderInvariant; the other overload picks by type group instead.
        /// </summary>
        IFSignatureCrc CreateFSignatureCrc(FSignatureOrderAlgorithm orderAlgorithm = FSignatureOrderAlgorithm.OrderInvariant);

        IFSignatureTypeGroupMappings FSignatureTypeGroupMappings { get; }

        IFSignatureCompensationValueProvider GetFSignatureCompensationValueProvider();

        IInterfaceCompensationValueProvider GetInterfaceCompensationValueProvider();
    }
}
