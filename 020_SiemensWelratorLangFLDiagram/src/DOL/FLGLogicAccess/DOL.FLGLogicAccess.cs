/*
 * Builds a graphic-editor logic object for one compile unit and fills it from a net object or an
 * XML string. It then writes the resulting XML back to the compile unit, returns it as a string,
 * or hands the live logic to the caller. Every public entry point goes through one creation
 * routine. That routine loads the logic through the DLC manager and sets identification, language
 * services and the element subset. Only then does it read content between
 * BeginContentInitialization and EndContentInitialization.
 */
using System;
using System.IO;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.Dlc;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FLGLogicAccess
{
	internal class FLGLogicAdapter
	{
		private readonly ICompileUnit m_CompileUnit;
		private readonly IIdentManager m_IdentManager;
		private readonly IWorkingContext m_WorkingContext;
		private readonly string m_TargetContext;

		public FLGLogicAdapter(ICompileUnit compileUnit, IIdentManager identManager, IWorkingContext workingContext, string targetContext = null)
		{
			if (compileUnit == null)
				throw new ArgumentNullException("compileUnit");
			if (identManager == null)
				throw new ArgumentNullException("identManager");
			if (workingContext == null)
				throw new ArgumentNullException("workingContext");

			m_CompileUnit = compileUnit;
			m_IdentManager = identManager;
			m_WorkingContext = workingContext;
			// A null, empty or whitespace-only argument falls back to the parent's target context,
			// so passing "  " behaves like passing nothing.
			m_TargetContext = string.IsNullOrWhiteSpace(targetContext) ? compileUnit.Parent.TargetContext : targetContext;
		}

		private IDisposable CreateFLGLogicForCompileUnit(IFLDNet source, out IContent flgLogic)
		{
			return CreateFLGLogicForCompileUnit(a => source.Serialization.CopyToFLGContent((IFLGContent)a), out flgLogic);
		}

		private IDisposable CreateFLGLogicForCompileUnit(XmlReader xmlSource, out IContent flgLogic)
		{
			return CreateFLGLogicForCompileUnit(a => a.SetXml(xmlSource), out flgLogic);
		}

		/// <summary>
		/// Shared creation path, where only the callback differs between net and XML sources. The
		/// setup calls run before content initialization starts, so they are in place when the
		/// callback reads the content. If anything inside the try fails, the half-built logic is
		/// disposed and the exception rethrown. On success the caller receives the same logic both
		/// as the out parameter and as the returned IDisposable.
		/// </summary>
		private IDisposable CreateFLGLogicForCompileUnit(Action<IContent> setXMLCallback, out IContent flgLogic)
		{
			if (setXMLCallback == null)
			{
				throw new ArgumentNullException("setXMLCallback");
			}

			//Create flg logic core, used by font end element data item
			flgLogic = (IContent)m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.FLGraphicEditor.Logic.FLGLogic", true);

			//Set interfaces on flg logic core, then create element set and feature set on flg logic.
			SetIdentification((IIdentification)flgLogic);
			SetUseLanguageServices((IUseLanguageServices)flgLogic);
			CreateElementSubSet((IFLGLogic)flgLogic);

			try
			{
				flgLogic.BeginContentInitialization(false);

				//Read xml into FLGLogic and sync BCC
				setXMLCallback(flgLogic);

				//Get additional data from compile unit, and set it on FLG logic, it is used by PLC extensions
				LoadAdditonalData(flgLogic);

				flgLogic.EndContentInitialization();
			}
			catch
			{
				((IDisposable)flgLogic).Dispose();
				throw;
			}
			return (IDisposable)flgLogic;
		}

		/// <summary>
		/// Picks the element subset from the compile unit's language: the four fail-safe languages
		/// (F_LAD, F_FBD, FLGraphicF, F_FBD_LIB) get "Failsafe", all others an empty subset name.
		/// </summary>
		private void CreateElementSubSet(IFLGLogic flgLogic)
		{
			string subsetName;
			switch (m_CompileUnit.ProgrammingLanguage)
			{
				case ProgrammingLanguage.F_LAD:
				case ProgrammingLanguage.F_FBD:
				case ProgrammingLanguage.FLGraphicF:
				case ProgrammingLanguage.F_FBD_LIB:
					subsetName = "Failsafe";
					break;
				default:
					subsetName = string.Empty;
					break;
			}

			flgLogic.CreateElementSubSet(
				"Simatic",
				subsetName,
				m_TargetContext);

			//Set programing mode for LAD/FBD. FBD will not have mnemonic
			flgLogic.ProgrammingLanguage = m_CompileUnit.ProgrammingLanguage;
			flgLogic.MnemonicMode = m_WorkingContext.DlcResolver.Get<IParserUtilities>().CurrentMnemonic;
		}

		/// <summary>
		/// The compile unit is asked for data only when the logic reports an additional-data name,
		/// and whatever comes back under that name is handed to the logic as is.
		/// </summary>
		private void LoadAdditonalData(IContent flgLogic)
		{
			var dataName = flgLogic.AdditionalDataName;
			if (!string.IsNullOrEmpty(dataName))
			{
				string additionalData;
				m_CompileUnit.GetAdditionalData(dataName, out additionalData);
				flgLogic.SetAdditionalData(additionalData);
			}
		}

		private void SetUseLanguageServices(IUseLanguageServices flgLogic)
		{
			flgLogic.LanguageServiceProvider = GetNewLanguageServiceContainer(m_CompileUnit);
			flgLogic.ServicesInitialized();
		}

		private void SetIdentification(IIdentification flgLogic)
		{
			ICompileUnit compileUnit = m_CompileUnit;
			flgLogic.ComponentIdentifier = compileUnit.CoreObject.Id;
			flgLogic.ControlIdentifier = compileUnit.CoreObject.Id;
			flgLogic.ContextIdentifier = ((IBusinessLogicObject)compileUnit.Parent).CoreObject.Id;
			flgLogic.DataTag = compileUnit;
		}

		/// <summary>
		/// Builds a fresh service container for each logic. The native serializer comes from a DLC
		/// load that may yield null, in which case the IFLGNetSerializer service is registered with
		/// a null value rather than left out. The serializer arguments use the parent's ident
		/// manager, while the network template handler uses the one passed to the constructor.
		/// </summary>
		private ILanguageServiceContainer GetNewLanguageServiceContainer(ICompileUnit compileUnit)
		{
			FLGLanguageServiceContainer container = new FLGLanguageServiceContainer(compileUnit);

			NameObjectCollection arguments = new NameObjectCollection();
			arguments.Add("ICompileUnit", compileUnit);
			arguments.Add("IIdentManager", compileUnit.Parent.IdentManager);
			IFLGNetSerializerDlc dlc = (IFLGNetSerializerDlc)m_WorkingContext.DlcManager.LoadByDlcId<IDlc>(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc, false);
			IFLGNetSerializer nativeSerializer = dlc == null ? null : dlc.GetNewFLGNetSerializer(arguments);

			//Build the service container objects, make sure it is the right types for the serialization logic reads
			container.AddService(typeof(ICommandProcessor), m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor"));
			container.AddService(typeof(IFeedbackContext), compileUnit.Parent.FeedbackContext);

			//Set IsOnlineBlock service
			container.AddService("Siemens.Simatic.PlcLanguages.PLFrame.IsOnlineBlock", compileUnit.Parent is IOnlineBlock);

			container.AddService(typeof(IFLGFeatureSet), compileUnit.Parent.PLC.GetFeatureSet<IFLGFeatureSet>());
			container.AddService(typeof(ITypeConverter), compileUnit.Parent.GetLanguageService(typeof(ITypeConverter)));
			container.AddService(typeof(IFLGNetSerializer), nativeSerializer);
			container.AddService(typeof(INetworkTemplateValueHandler), new NetworkTemplateValueHandler(m_IdentManager, compileUnit.RefID));
			container.AddService(typeof(IFLDServicesForFLGDlc), new FLDServiceProviderDlc());

			return container;
		}

		private void WriteXmlToCompileUnit(IContent flgLogic)
		{
			XmlWriter writer = m_CompileUnit.XmlWriter;
			flgLogic.GetXml(writer);
			m_CompileUnit.XmlWriter = writer;
		}

		/// <summary>
		/// Round-trips a net object through the logic into the compile unit's XML; the logic is
		/// disposed once writing finishes.
		/// </summary>
		public void ReadAndWriteCompileUnitXML(IFLDNet xmlSource)
		{
			if (xmlSource == null)
			{
				throw new ArgumentNullException("xmlSource");
			}

			IContent flgLogic;
			using (CreateFLGLogicForCompileUnit(xmlSource, out flgLogic))
			{
				WriteXmlToCompileUnit(flgLogic);
			}
		}

		/// <summary>
		/// Same round trip for an XML string, but the regenerated XML is returned instead of
		/// stored; both the reader and the logic are disposed before the method returns.
		/// </summary>
		public string ReadAndWriteXML(string xmlSource)
		{
			using (XmlReader reader = XmlReader.Create(new StringReader(xmlSource)))
			{
				IContent flgLogic;
				using (CreateFLGLogicForCompileUnit(reader, out flgLogic))
				{
					return flgLogic.GetXml();
				}
			}
		}

		/// <summary>
		/// The created logic is not disposed here; ownership of this IDisposable object passes to
		/// the caller.
		/// </summary>
		public IFLGLogic CreateLogicAndReadXml(IFLDNet xmlSource)
		{
			if (xmlSource == null)
			{
				throw new ArgumentNullException("xmlSource");
			}

			IContent flgLogic;
			CreateFLGLogicForCompileUnit(xmlSource, out flgLogic);
			return (IFLGLogic)flgLogic;
		}

		public IFLGLogic CreateLogicAndReadXml(string xmlSource)
		{
			if (xmlSource == null)
			{
				throw new ArgumentNullException("xmlSource");
			}

			// The reader is disposed on return, after the logic has already read the content
			// during creation; the logic itself stays undisposed and belongs to the caller.
			using (XmlReader reader = XmlReader.Create(new StringReader(xmlSource)))
			{
				IContent flgLogic;
				CreateFLGLogicForCompileUnit(reader, out flgLogic);
				return (IFLGLogic)flgLogic;
			}
		}
	}
}
