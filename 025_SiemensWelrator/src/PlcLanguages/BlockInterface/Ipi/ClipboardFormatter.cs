/*
 * Wraps a browsable member so it can be put on the clipboard as XML. Render writes an IECPLMember
 * element whose text is the member's common object id. The id is found through the member's
 * working context, the common object id service and the member's structure item. ObjectResolver
 * and Type pair the formatter with ClipboardFormatObjectResolver, whose check accepts exactly this
 * Type string. The working context is looked up on the first Render and kept for later calls.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    public class ClipboardFormatter : IClipboardFormattable
    {
        /// <summary>
        /// May be null; such a formatter never finds a working context, so its Render writes
        /// nothing.
        /// </summary>
        private readonly IBrowsable m_Member;
        private IWorkingContext m_WorkingContext;
        private const string s_CommonObjectIdServiceDlcId = "Siemens.Automation.CommonServices.CommonObjectIdService";

        public ClipboardFormatter(IBrowsable member)
        {
            m_Member = member;
        }

        public IBrowsable Member
        {
            get { return m_Member; }
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
            // Only Render sets it, from the member's services.
            private set { m_WorkingContext = value; }
        }

        string IClipboardFormattable.ObjectResolver
        {
            get { return typeof(ClipboardFormatObjectResolver).FullName; }
        }

        void IClipboardFormattable.Render(XmlWriter clipboardXmlWriter)
        {
            // The context is looked up once, first as the member's IWorkingContext service and
            // then through an IWorkingContextProvider service; if neither gives one, Render
            // returns without writing anything.
            if (WorkingContext == null)
            {
                if (m_Member != null)
                {
                    WorkingContext = m_Member.GetService<IWorkingContext>();
                    if (WorkingContext == null)
                    {
                        IWorkingContextProvider wcProvider = m_Member.GetService<IWorkingContextProvider>();
                        WorkingContext = wcProvider != null ? wcProvider.WorkingContext : null;
                    }
                }

                if (WorkingContext == null)
                {
                    // This return comes before the writer null check, so a null writer raises no
                    // exception when no context is found.
                    return;
                }
            }

            if (clipboardXmlWriter == null)
            {
                throw new ArgumentNullException("clipboardXmlWriter");
            }

            clipboardXmlWriter.WriteStartElement("IECPLMember");

            // A deleted member leaves the element empty, as a null member would.
            if (m_Member != null && !m_Member.IsDeleted)
            {
                // Loads the common object id service by its id string through the context's DLC
                // manager; the cast requires that the loaded object implements
                // ICommonObjectIdService.
                Siemens.Automation.CommonServices.CommonObjectIdService.ICommonObjectIdService commonObjectIdSvc = (Siemens.Automation.CommonServices.CommonObjectIdService.ICommonObjectIdService)WorkingContext.DlcManager.Load(s_CommonObjectIdServiceDlcId, true);
                Siemens.Automation.DomainServices.StructureProvider.IStructureItem structureItem = BasicsExtensions.GetService<Siemens.Automation.DomainServices.StructureProvider.IStructureItem>((object)m_Member);
                // The id format combines the StrongCommonObjectId, NoAuxiliary, Weak and
                // ForceUnencoded flags; the id's string form becomes the element's text.
                Siemens.Automation.CommonServices.CommonObjectIdService.CommonObjectId cbId = commonObjectIdSvc.GetCommonObjectId(structureItem,
                    CommonObjectIdFormat.StrongCommonObjectId | CommonObjectIdFormat.NoAuxiliary | CommonObjectIdFormat.Weak | CommonObjectIdFormat.ForceUnencoded);
                clipboardXmlWriter.WriteString(cbId.ToString());
            }

            clipboardXmlWriter.WriteEndElement();
        }

        string IClipboardFormattable.Type
        {
            // Must equal the string that ClipboardFormatObjectResolver's descriptor check compares
            // against, or the resolver rejects the type.
            get { return "Siemens.Simatic.Lang.BlockInterface.IECPLCopyMember"; }
        }
    }
}
