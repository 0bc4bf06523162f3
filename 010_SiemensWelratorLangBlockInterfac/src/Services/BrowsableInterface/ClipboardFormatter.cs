/*
 * Wraps a browsable member for the clipboard, naming a clipboard type and a resolver id that
 * ClipboardFormatObjectResolver accepts. When rendered, it writes a single BrowsableMember element
 * whose text is the common object id of the member's structure item, so the member can be
 * identified again from its id.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.BlockInterface.LangTypesV17;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface
{
	internal class ClipboardFormatter : IClipboardFormattable
	{
		private readonly UnifiedBrowsable m_BrowsableMember;

		private const string s_CommonObjectIdServiceDlcId = "Siemens.Automation.CommonServices.CommonObjectIdService";

		/// <summary>
		/// ClipboardFormatObjectResolver returns this member when it resolves a formatter.
		/// </summary>
		public UnifiedBrowsable Member => m_BrowsableMember;

		string IClipboardFormattable.ObjectResolver => "Siemens.Welrator.Lang.BlockInterface.Browsable.ClipboardFormatObjectResolver";

		string IClipboardFormattable.Type => "Clipboard::Siemens.Welrator.Lang.BlockInterface.BrowsableMember";

		public ClipboardFormatter(UnifiedBrowsable browsableMember)
		{
			m_BrowsableMember = browsableMember;
		}

		void IClipboardFormattable.Render(XmlWriter clipboardXmlWriter)
		{
			if (clipboardXmlWriter == null)
			{
				throw new ArgumentNullException("clipboardXmlWriter");
			}
			// The working context comes from the member's unified view, so the member must still
			// be reachable through it at render time.
			IWorkingContext workingContext = m_BrowsableMember.Member.UnifiedMemberView.WorkingContext;
			ICommonObjectIdService commonObjectIdService = (ICommonObjectIdService)workingContext.DlcManager.Load(s_CommonObjectIdServiceDlcId, true);
			// The id is built from the member's IStructureItem service in base64 string form with
			// prefix.
			CommonObjectId commonObjectId = commonObjectIdService.GetCommonObjectId(m_BrowsableMember.GetService(typeof(IStructureItem)), CommonObjectIdFormat.BinaryBase64StringWithPrefix);
			clipboardXmlWriter.WriteStartElement("BrowsableMember");
			clipboardXmlWriter.WriteString(commonObjectId.ToString());
			clipboardXmlWriter.WriteEndElement();
		}
	}
}
