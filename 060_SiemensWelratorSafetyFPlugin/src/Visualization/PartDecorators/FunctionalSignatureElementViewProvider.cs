/*
 * Supplies visualization helpers for functional-signature parts. CreateViewFor wraps an
 * IFSignaturePart in a VisualizableFSignaturePartBlockInterface.
 * CreateInterfaceMemberDebugDescriptionBuild returns a fresh description builder on every call.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.StaticInterface;

namespace Siemens.Welrator.Safety.FPlugin.Visualization.PartDecorators
{
    internal class FunctionalSignatureElementViewProvider
        : AbstractDlc, IFunctionalSignatureElementViewProvider
    {
        #region Methods

        private FunctionalSignatureElementViewProvider()
        {
        }

        /// <summary>
        /// Null input raises ArgumentNullException. Any object that is not an IFSignaturePart
        /// raises InvalidOperationException naming its full type, so this method never returns
        /// null.
        /// </summary>
        public object CreateViewFor(object decoratedElement)
        {
            if (decoratedElement == null)
            {
                throw new ArgumentNullException("decoratedElement");
            }

            IFSignaturePart fSignaturePartSource = decoratedElement as IFSignaturePart;
            if (fSignaturePartSource != null)
            {
                return new VisualizableFSignaturePartBlockInterface(fSignaturePartSource);
            }
            
            throw new InvalidOperationException(
                        "cannot decorate this element " + decoratedElement.GetType().FullName);
        }

        public IInterfaceMemberDescriptionBuild CreateInterfaceMemberDebugDescriptionBuild()
        {
            return new
                DebuggableInterfaceMemberDescriptionVisualization();
        }

        #endregion
    }
}
