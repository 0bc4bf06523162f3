/*
 * Defines a subclass of CalledBlockFunctionalElement that declares no members of its own, so its
 * behaviour comes from the base class.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class CalledLibBlockFunctionalElement : CalledBlockFunctionalElement
    {
        /// <summary>
        /// Passes all four arguments unchanged to the base constructor and adds no setup of its
        /// own.
        /// </summary>
        public CalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parentElement, IFunctionalElement declaringElement, IIdentDataAccess identDataAccess, IFSignatureFactory fSignatureFactory)
                : base(parentElement, declaringElement, identDataAccess, fSignatureFactory)
        {
        }
    }
}
