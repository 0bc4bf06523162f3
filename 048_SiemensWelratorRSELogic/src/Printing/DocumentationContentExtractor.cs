/*
 * Wraps another documentation content extractor and suppresses content output for objects whose
 * make responsibility is "RSE", while passing all other calls through. GetContent reads the
 * object's MakeResponsibility first and delegates only when it is not "RSE". GetSubstructure
 * always delegates, so RSE objects still have their substructure walked.
 */
using Siemens.Automation.CommonServices.Printing.Client;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.RSE.Logic.Printing
{
    /// <summary>
    /// Wrapper for the document content extractor. Overwrites the methods "GetContent" and
    /// "GetSubstructure" of the back object.
    /// </summary>
    internal class DocumentationContentExtractor : IDocumentationContentExtractor
    {
        /// <summary>
        /// The wrapped extractor that receives every forwarded call; it is set once in the
        /// constructor.
        /// </summary>
        private readonly IDocumentationContentExtractor m_DocumentationContentExtractor;

        /// <summary>
        /// The argument is stored without a null check, so a null wrapped extractor only fails when
        /// a call is forwarded to it.
        /// </summary>
        internal DocumentationContentExtractor(IDocumentationContentExtractor documentationContentExtractor)
        {
            m_DocumentationContentExtractor = documentationContentExtractor;
        }

        private bool IsMakeResponsibilityRSE(object contentProvidingObject)
        {
            string makeResponsibility = GetMakeResponsibility(contentProvidingObject);
            return DnnModule.EqualWithInvariantCulture("RSE", makeResponsibility);
        }

        private static string GetMakeResponsibility(object contentProvidingObject)
        {
            var irseCoreObject = contentProvidingObject as IRSECoreObject;
            // Objects that are not IRSECoreObject, including null, give an empty string, so the
            // comparison gets a string instead of failing on a cast.
            var makeResponsibility = irseCoreObject == null ? "" : irseCoreObject.MakeResponsibility;
            return makeResponsibility;
        }

        void IDocumentationContentExtractor.GetContent(object contentProvidingObject, IClientContentDocument contentDocument, IDocumentationEventLogger eventLogger)
        {
            // For RSE objects nothing is written, and contentDocument is left unchanged.
            if (!IsMakeResponsibilityRSE(contentProvidingObject))
            {
                m_DocumentationContentExtractor.GetContent(contentProvidingObject, contentDocument, eventLogger);
            }
        }

        object[] IDocumentationContentExtractor.GetSubstructure(object contentProvidingObject, IDocumentationAttributes documentationAttributes)
        {
            return m_DocumentationContentExtractor.GetSubstructure(contentProvidingObject, documentationAttributes);
        }
    }
}
