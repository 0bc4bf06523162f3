/*
 * Decides whether a set of library objects contains anything failsafe. Core objects are first
 * turned into IFObject views by the factory. The IFObject overload then walks them, descends into
 * folders recursively and stops at the first hit. A hit is any IFModule, a UDT whose
 * FailsafeCompliant domain property is true, or an object that the classifier places in the
 * domain. When the classifier says no, the optional additional classifier is asked as well.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    internal class MasterCopyFailsafeDeterminer : IMasterCopyFailsafeDeterminer
    {
        protected IClassifier Classifier { get; }
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }
        private readonly IInternalClassifier m_AdditionalClassifier;

        public MasterCopyFailsafeDeterminer(IClassifier classifier, IFailsafeObjectFactory failsafeObjectFactory, IInternalClassifier additionalClassifier = null)
        {
            Classifier = classifier ?? throw new ArgumentNullException(nameof(classifier));
            // Unlike the classifier, the factory may be null; only the ICoreObject overload needs
            // it.
            FailsafeObjectFactory = failsafeObjectFactory;
            m_AdditionalClassifier = additionalClassifier;
        }

        public bool ContainsFailsafeObject(IEnumerable<ICoreObject> coreObjects)
        {
            var converted = FailsafeObjectFactory.TryCreateList<IFObject>(coreObjects);
            return ContainsFailsafeObject(converted);
        }

        public bool ContainsFailsafeObject(IEnumerable<IFObject> coreElements)
        {
            if (coreElements == null)
            {
                throw new ArgumentNullException(nameof(coreElements));
            }

            foreach (var coreElement in coreElements)
            {
                if (coreElement is IFolder)
                {
                    // A folder with no failsafe content does not end the loop; the scan goes on
                    // with the next element.
                    if (ContainsFailsafeObject(((IFolder)coreElement).GetAggregatedElements<IFObject>(false)))
                    {
                        return true;
                    }
                }
                else if (coreElement is IFModule)
                {
                    return true;
                }
                else if (IsFailsafeType(coreElement))
                {
                    return true;
                }
            }

            // An empty sequence, or one with no hits at all, gives false.
            return false;
        }

        private bool IsFUdt(ICoreObject coreObject)
        {
            // The && short-circuits, so the property value is read and cast only when the
            // classifier says the property exists.
            return Classifier.HasDomainProperty(coreObject, "FailsafeCompliant") ==
                   ClassifierResult.Is && (bool)Classifier.GetDomainPropertyValue(
                       coreObject, "FailsafeCompliant");
        }

        private bool IsFailsafeType(IFObject element)
        {
            var isInDomain = false;
            try
            {
                var coreObject = element.ExtractEncapsulatedCoreObject();
                if (element is IUdt)
                {
                    isInDomain = IsFUdt(coreObject);
                }
                else
                {
                    isInDomain = Classifier.IsInDomain(coreObject) ==
                                 ClassifierResult.Is;
                }

                // The additional classifier is only a fallback: it is asked only when the first
                // check said no.
                if (!isInDomain && m_AdditionalClassifier != null)
                {
                    isInDomain = m_AdditionalClassifier.IsInDomain(coreObject) ==
                                 ClassifierResult.Is;
                }
            }
            catch (FomFailsafeObjectCreationException)
            {
                // Currently not in supported format
            }

            return isInDomain;
        }
    }
}
