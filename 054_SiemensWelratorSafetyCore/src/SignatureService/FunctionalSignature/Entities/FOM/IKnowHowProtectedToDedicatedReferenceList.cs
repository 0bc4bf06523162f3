/*
 * Declares the entries and the list that hold a know-how-protected block's dedicated references.
 * Each entry carries a name, an identity value, a system identity value and an FE type name, all
 * settable. The list exposes its entries read-only, so new ones come in through
 * AddFunctionalSignature, whose four arguments match an entry's properties.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM
{
    using System;
    using System.Collections.Generic;

    public interface IKnowHowProtectedFunctionalSignatureElement : IEquatable<IKnowHowProtectedFunctionalSignatureElement>
    {
        string Name { get; set; }

        uint IdentityValue { get; set; }

        uint SystemIdentityValue { get; set; }

        /// <summary>
        /// Name of the functional element type.
        /// </summary>
        string FunctionalElementType { get; set; }
    }


    public interface IKnowHowProtectedFunctionalSignatureElementList : IEquatable<IKnowHowProtectedFunctionalSignatureElementList>
    {
        uint CheckSum { get; set; }

        IEnumerable<IKnowHowProtectedFunctionalSignatureElement> FunctionalSignatures { get; }

        /// <summary>
        /// adds functional signature, if it was not present before
        /// </summary>
        void AddFunctionalSignature(string name, uint identifyValue, uint systemIdentifyValue, string functionalElementType);
    }
}
