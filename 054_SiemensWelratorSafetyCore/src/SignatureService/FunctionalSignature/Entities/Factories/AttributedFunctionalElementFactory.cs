/*
 * Turns a source element into a functional element. The type of TSource picks one of three
 * detectors, and that detector names a FunctionalElementType. A switch then asks the BL factory
 * for the matching element. The new element is initialized from the source with its detected type
 * and signature validity mask. The detector table is filled once in the constructor and is only
 * read afterwards, so every call relies on it being complete.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

    internal class AttributedFunctionalElementFactory : BaseFunctionalElementFactory
    {
        #region Private Members

        /// <summary>
        /// Maps the exact source interface type (node, instruction or parameter info) to the
        /// detector that classifies sources of that kind; lookups match the exact type, not a base
        /// or implemented type.
        /// </summary>
        private IDictionary<Type, IFunctionalElementDetection> m_TypeDetections = null;

        #endregion Private Members

        #region Constructor

        public AttributedFunctionalElementFactory(IFunctionalSignatureBlFactory blFactory)
          : base(blFactory)
        {
            // Builds the detector table during construction, so TryGetFunctionalElement can look
            // detectors up without further setup.
            InitalizeTypeDetections();
        }
        #endregion Constructor

        #region IFunctionalElementFactory

        /// <summary>
        /// Returns true with a created and initialized element, or false with null when the source
        /// is classified as Undefined.
        /// </summary>
        public override bool TryGetFunctionalElement<TSource>(ICodeBlockFunctionalElement parentFElement, TSource sourceInstruction, out IFunctionalElement functionalElement)
        {
            functionalElement = null;
            FunctionalElementType functionalElementType = this.DetectFunctionalElementType<TSource>(sourceInstruction);
            // The validity mask is fetched for the detected type before the switch and is passed
            // on unchanged to InitializeFromSource.
            SignatureValidity validMask = m_ValidSignatures.GetSignatureMaskByType(functionalElementType);

            switch (functionalElementType)
            {
                case FunctionalElementType.InvokeBlock:
                    functionalElement = this.BLFactory.GetUserCallFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.InvokeLib:
                case FunctionalElementType.InvokeLibCommBlock:
                    functionalElement = this.BLFactory.GetLibCallFunctionalElement<TSource>(parentFElement);
                    break;

                // Paired cases share one element kind: local and reference inputs both become
                // local data elements, just as local and reference outputs below both become
                // output data elements.
                case FunctionalElementType.InputLocal:
                case FunctionalElementType.InputRef:
                    functionalElement = this.BLFactory.GetLocalDataFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.DBReadAccess:
                    functionalElement = this.BLFactory.GetDBReadAccessFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.DBState:
                    functionalElement = this.BLFactory.GetDBStateFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.Macro:
                    functionalElement = this.BLFactory.GetMacroFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.ProxyObject:
                    functionalElement = this.BLFactory.GetProxyFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.TabOperand:
                    functionalElement = this.BLFactory.GetTabOperandFunctionalElement<TSource>(parentFElement);
                    break;
 
                case FunctionalElementType.OutputLocal:
                case FunctionalElementType.OutputRef:
                    functionalElement = this.BLFactory.GetOutputDataFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.Jump:
                    functionalElement = this.BLFactory.GetJumpFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.Label:
                    functionalElement = this.BLFactory.GetLabelFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.Neutral:
                    functionalElement = this.BLFactory.GetNeutralFunctionalElement<TSource>(parentFElement);
                    break;

                case FunctionalElementType.InvokeSystemBlock:
                    functionalElement = this.BLFactory.GetCodedCallFunctionalElement<TSource>(parentFElement);
                    break;

                // Undefined is the only case that creates nothing, which makes the method return
                // false.
                case FunctionalElementType.Undefined:
                    break;

                case FunctionalElementType.Flow:
                case FunctionalElementType.ImpactData:
                case FunctionalElementType.DBStateImpact:
                case FunctionalElementType.ReferenceObject:
                case FunctionalElementType.DBStateReferenceObject:
                case FunctionalElementType.CalledBlock:
                case FunctionalElementType.CompileSignatureCodeBlock:
                // The structural and reference types listed here, and any type not named in the
                // switch, all fall back to the default element.
                default:
                    functionalElement = this.BLFactory.GetDefaultFunctionalElement<TSource>(parentFElement);
                    break;
            }

            // Initialization runs after the factory call, so the element receives its detected
            // type, mask and source only once it exists; a null element skips this step.
            if (functionalElement != null)
            {
                (functionalElement as AttributedBaseFunctionalElement<TSource>).InitializeFromSource(functionalElementType, validMask, sourceInstruction);
            }

            return functionalElement != null;
        }

        #endregion FEF Members

        #region Private Methods

        private FunctionalElementType DetectFunctionalElementType<TSource>(ISourceElement sourceElement)
        {
            // TSource only chooses the detector; the source itself is passed on as ISourceElement.
            return GetTypeDetection<TSource>().DetectFunctionalElementType(sourceElement);
        }


        private void InitalizeTypeDetections()
        {
            // The capacity of three matches the three detectors added below.
            m_TypeDetections = new Dictionary<Type, IFunctionalElementDetection>(3);
            m_TypeDetections.Add(typeof(Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFNodeInfo), BLFactory.GetNodeBasedFunctionalElementDetection());
            m_TypeDetections.Add(typeof(Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFInstructionInfo), BLFactory.GetInstructionBasedFunctionalElementDetection());
            m_TypeDetections.Add(typeof(Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFParameterInfo), BLFactory.GetParameterBasedFunctionalElementDetection());
        }

        private IFunctionalElementDetection GetTypeDetection<TSource>()
        {
            // The indexer throws KeyNotFoundException when TSource is not exactly one of the three
            // registered interfaces; for example, a concrete class that implements IFNodeInfo will
            // not match.
            return m_TypeDetections[typeof(TSource)];
        }
        #endregion Private Methods
    }
}
