/*
 * Wraps signature parts in decorators for visualization and hands out the builder for debug
 * descriptions of interface members. CreateViewFor accepts only IFSignaturePart instances and
 * rejects any other object. Callers therefore get either a
 * VisualizableFSignaturePartBlockInterface or an exception.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13.PartDecorators
{
    /// <summary>
    /// Creates visualizable views for signature parts and builders for debug descriptions of interface members.
    /// </summary>
    internal class FunctionalSignatureElementViewProvider : AbstractDlc,  IFunctionalSignatureElementViewProvider
    {
        /// <summary>
        /// The constructor is private, so no other class can create an instance with new.
        /// </summary>
        private FunctionalSignatureElementViewProvider()
        {
        }

        #region Implementation of IFunctionalSignatureElementViewProvider

        public object CreateViewFor(object decoratedElement)
        {
            if (decoratedElement == null)
            {
                throw new ArgumentNullException(nameof(decoratedElement));
            }
            if (decoratedElement is IFSignaturePart castedFObject)
            {
                return new VisualizableFSignaturePartBlockInterface(castedFObject);
            }
            // Non-null objects that are not signature parts end here. The message carries the
            // runtime type's full name so the rejected element can be identified.
            throw new InvalidOperationException("cannot decorate this element " + decoratedElement.GetType().FullName);
        }

        public IInterfaceMemberDescriptionBuild CreateInterfaceMemberDebugDescriptionBuild()
        {
            return new DebuggableInterfaceMemberDescriptionVisualization();
        }

        #endregion
    }
}
