namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System.Linq;
    using FunctionalSignature.Entities.Components;
    using Entities;
    using FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using ISourceElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ISourceElement;

    /// <summary>
    /// Base functional element detection based on instruction information
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BaseFunctionalElementDetection" />
    internal class FInstructionBasedFunctionalElementDetection : BaseFunctionalElementDetection
    {
        /// <summary>
        /// Detects an input contact
        /// </summary>
        /// <param name="sourceElement">source element to check</param>
        /// <returns>detect type</returns>
        protected override FunctionalElementType DetectConcreteInputContact(ISourceElement sourceElement)
        {
            IFInstructionInfo instructionInfo = (IFInstructionInfo) sourceElement;

            if(instructionInfo.HasInputParamterWithIdent)
            {
                Interface.Common.Idents.IIdentWrapper ident = instructionInfo.Connections.Inputs.ElementAt(0).Value.AssociatedUserPin.PlainIdentWrapper;

                if (IsLocalAccess(ident))
                {
                    return FunctionalElementType.InputLocal;
                }
                if (IsGlobalDBAccess(ident))
                {
                    return FunctionalElementType.DBReadAccess;
                }
            }

            return FunctionalElementType.InputRef;
        }

        /// <summary>
        /// Detects an input contact
        /// </summary>
        /// <param name="sourceElement">source element to check</param>
        /// <returns>
        /// detect type
        /// </returns>
        protected override FunctionalElementType DetectConcreteOutputContact(ISourceElement sourceElement)
        {
            IFInstructionInfo instructionInfo = (IFInstructionInfo) sourceElement;

            if (instructionInfo.HasOutputParamterWithIdent)
            {
                Interface.Common.Idents.IIdentWrapper ident = instructionInfo.Connections.Outputs.ElementAt(0).Value.AssociatedUserPin.PlainIdentWrapper;
                if (ident.IsAnyKindContaining(Interface.Common.Idents.IdentKind.Operand,
                    Interface.Common.Idents.IdentKind.QualifiedSymbol ))
                {
                    if (IsLocalAccess(ident))
                    {
                        return FunctionalElementType.OutputLocal;
                    }
                    if (IsGlobalDBAccess(ident))
                    {
                        return FunctionalElementType.DBState;
                    }
            
                    return FunctionalElementType.OutputRef;
                }
            }

            // can be parameter tag or nested data block: don't add this address as functional element
            return FunctionalElementType.Undefined;
        }

        private bool IsLocalAccess(Interface.Common.Idents.IIdentWrapper ident)
        {
            return 
                ident.IsAnyKindContaining(Interface.Common.Idents.IdentKind.DataAccess) && 
                !ident.IsAnyKindContaining(Interface.Common.Idents.IdentKind.DBBlockAccess, Interface.Common.Idents.IdentKind.QualifiedSymbol);
        }

        /// <summary>
        /// A global, multi-instance or DB block access, as the base's IsGlobalDBAccess tells it from the ident data access.
        /// </summary>
        private bool IsGlobalDBAccess(Interface.Common.Idents.IIdentWrapper ident)
        {
            return ident.IsAnyKindContaining(Interface.Common.Idents.IdentKind.GlobalAccess,
                Interface.Common.Idents.IdentKind.MultiInstanceAccess, Interface.Common.Idents.IdentKind.DBBlockAccess);
        }
    }
}
