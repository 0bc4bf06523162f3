/*
 * Acts as a DLC that stands in for another DLC, which it loads by name through the working
 * context's DlcManager and forwards lifecycle calls and properties to. Attach must run first: it
 * stores the context and loads the base DLC, and the other IDlc members dereference that base.
 * When a service is requested, it asks the base DLC and, if the result is a documentation content
 * extractor, returns it wrapped in DocumentationContentExtractor. Any other result yields null.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Printing.Client;
using Siemens.Automation.CommonServices.Printing.Content;

namespace Siemens.Welrator.RSE.Logic.Printing
{
    #region Interfaces

    public class PrintingPLBlock : IDlc, IServiceProvider
    {
        /// <summary>
        /// Looks in GetService if object is of type IDocumentationContentExtractor.
        /// If yes, wrap the interface in a new IDocumentationContentExtractor
        /// because it has to know the MakeFacturer, so it can handle the
        /// IDocumentationContentExtractor of RSE.
        ///  </summary>
        /// <param name="serviceType">The Object.</param>
        /// <returns>An object of serviceType</returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            // returns the content provider that knows the RSE makeResponsibility
            var serviceProvider = m_BaseDlc as IServiceProvider;
            // This is null when the base DLC is not an IServiceProvider, or when it returns
            // nothing or something other than an extractor.
            var documentationContentExtractor = (serviceProvider == null
                    ? null
                    : serviceProvider.GetService(serviceType) as IDocumentationContentExtractor);

            // A new wrapper is created on every call and is not cached.
            return documentationContentExtractor == null
                    ? null
                    : new DocumentationContentExtractor(documentationContentExtractor);
        }
        #endregion

        #region DLLs

        private IWorkingContext m_WorkingContext;
        private IDlc m_BaseDlc;
        /// <summary>
        /// The name passed to DlcManager.Load to get the DLC that this class forwards to.
        /// </summary>
        private readonly string m_BaseDLCName = "Siemens.Welrator.PlcLanguages.Printing.PrintingPLBlock";

        private IDlc BaseDLC
        {
            get
            {
                // Without a context or DlcManager the base cannot be loaded, so Attach throws here
                // and leaves m_BaseDlc unset.
                if ((m_WorkingContext == null) || (m_WorkingContext.DlcManager == null))
                {
                    throw new NotImplementedException();
                }
                // If the loaded object is not an IDlc, the as cast yields null, and Attach stores
                // that null.
                return m_WorkingContext.DlcManager.Load(m_BaseDLCName) as IDlc;
            }
        }

        #endregion

        #region IDlc Member

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            // The base is loaded only here; the other members use this cached field, not the
            // BaseDLC property.
            m_BaseDlc = BaseDLC;

            return true;
        }

        PreDetachResults IDlc.CanUnload
        {
            // This forwards to the base DLC, so it throws before Attach or after Detach, when
            // m_BaseDlc is null.
            get { return m_BaseDlc.CanUnload; }
        }

        string IDlc.ClassName
        {
            get { return m_BaseDlc.ClassName; }
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            // The result is whatever the base DLC produces, not a PrintingPLBlock, so a clone's
            // GetService does not add the extractor wrapper.
            return m_BaseDlc.Clone(workingContext);
        }

        void IDlc.Detach()
        {
            // The base is detached before the references are cleared; clearing first would leave
            // nothing to detach.
            m_BaseDlc.Detach();
            m_WorkingContext = null;
            m_BaseDlc = null;
        }

        void IDlc.PostAttach()
        {
            m_BaseDlc.PostAttach();
        }

        void IDlc.PreDetach()
        {
            m_BaseDlc.PreDetach();
        }

        IWorkingContext IDlc.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        #endregion
    }
}
