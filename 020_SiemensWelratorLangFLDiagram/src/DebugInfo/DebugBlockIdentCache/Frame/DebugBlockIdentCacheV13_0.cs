/*
 * Keeps a per-code-block cache that maps integer reference ids to IIdent objects for debug
 * information, and writes that cache to and reads it from an Idents XML document. Register takes
 * an ident-manager cookie on first use, creates a fresh ident depository through Reset and loads
 * any ident XML already stored in the block's debug information; Unregister releases everything
 * once the last cookie is returned. GetRefIdForIdent finds an existing entry by content or caches
 * a new one under the next negative refId, while the explicit GetIdentFromRefId sends positive
 * refIds to the ident manager and negative ones to the local dictionary. Each ident kind is read,
 * written, compared and cached by its own lazily created IIdentHelper, all built from the current
 * manager and depository, so Reset discards them whenever the depository is replaced.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Frame
{
	using System.Xml;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
	using Siemens.Welrator.Lang.Blocks.DOLExternal;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
	using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
	using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
	using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;

	/// <summary>
	/// Cookie counting drives the lifetime: the request hash, dictionaries and cookies are set up
	/// by Register and dropped again when the last cookie is unregistered, so most members need an
	/// active registration.
	/// </summary>
	internal sealed class DebugBlockIdentCacheV13_0: IDebugBlockIdentCacheInternal, IDebugBlockIdentCacheForIdentHelper
	{
		/// <summary>
		/// Root element name, version attribute name and the expected version value;
		/// SetIdentXmlVersionInfo compares the attribute with the invariant culture and ignores
		/// case.
		/// </summary>
		internal class xmlTags
		{
			public const string xmlIdents = "Idents";
			public const string xmlVersion = "Version";
			public const string xmlVersionInfo = "13.0.0.3";
		}

		private readonly ICodeBlock m_CodeBlock;
		private readonly IIdentHelperFactory m_IdentHelperFactory;

		private Siemens.Automation.Basics.IWorkingContext m_WorkingContext;
		private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;
		private IIdentInfo m_IdentInfo;

		private IIdentManagerCookie m_IdentManagerCookie;
		private IIdentManagerCookie m_IdentDepositoryCookie;
		/// <summary>
		/// Main cache from refId to ident. Ids assigned here come from GetNextFreeRefId and are
		/// negative; ids read from XML keep the value the document carries. Null until Register or
		/// SetIdentXml creates it, and null again after Reset or the last Unregister.
		/// </summary>
		private IDictionary<int, IIdent> m_refIdHT;
		/// <summary>
		/// Allocated and released together with m_refIdHT; this class only exposes it through
		/// AssociatedIdents.
		/// </summary>
		private IDictionary<int, object> m_AssociatedIdents;
		/// <summary>
		/// Holds, per requested ident object, the refId handed out for it, so a repeated request in
		/// GetRefIdForIdent can avoid the linear content scan. Rebuilt by Reset and set to null by
		/// the last Unregister.
		/// </summary>
		private PEDictionary<IIdent, int> m_GetRefIdFromIdentRequestHash;
		/// <summary>
		/// Next refId for a newly cached ident. It counts down from -1, so local ids stay apart
		/// from the positive ids that the explicit GetIdentFromRefId resolves through the ident
		/// manager. SetIdentXml moves it below the loaded ids.
		/// </summary>
		private int m_NextFreeRefId = -1;

		/// <summary>
		/// Non-null while the cache is registered; its Count decides the release in Unregister and
		/// the guard in the IdentXml setter.
		/// </summary>
		private DebugBlockIdentCacheCookieProvider m_CookieProvider;

		// Ident Helper
		private IIdentHelper m_NativeIdentHelper;
		/// <summary>
		/// Each helper field is filled on first use by its getter and cleared by Reset, because a
		/// helper is built with the ident manager and depository that are current when it is
		/// created.
		/// </summary>
		private IIdentHelper m_NativeIndirectHelper;
		private IIdentHelper m_NativeRegisterHelper;
		private IIdentHelper m_InterfaceAccessHelper;
		private IIdentHelper m_ConstantHelper;
		private IIdentHelper m_AufDBBlockHelper;
		private IIdentHelper m_GlobalAccessHelper;
		private IIdentHelper m_SimpleAccessHelper;
		private IIdentHelper m_OperandTempHelper;
		private IIdentHelper m_AlarmHelper;
		private IIdentHelper m_AddressHelper;
		private IIdentHelper m_NativeAreaAccessHelper;
		private IIdentHelper m_VirtualIdentHelper;

		/// <summary>
		/// Only stores the block and the factory; no cookie or dictionary exists until Register. A
		/// block whose kind is Deleted is rejected at once.
		/// </summary>
		public DebugBlockIdentCacheV13_0(ICodeBlock codeBlock, IIdentHelperFactory identHelperFactory)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}

			if (codeBlock.Kind == BlockKind.Deleted)
			{
				throw new ArgumentException("The code block is already deleted", "codeBlock");
			}

			if (identHelperFactory == null)
			{
				throw new ArgumentNullException("identHelperFactory");
			}

			m_CodeBlock = codeBlock;
			m_IdentHelperFactory = identHelperFactory;
		}

		private IIdentHelperFactory IdentHelperFactory
		{
			get
			{
				return m_IdentHelperFactory;
			}
		}

		public IDictionary<int, object> AssociatedIdents
		{
			get
			{
				return m_AssociatedIdents;
			}
		}

		/// <summary>
		/// Returns the live dictionary, not a copy. A caller holding it keeps the old instance
		/// after Reset or SetIdentXml replaces the field.
		/// </summary>
		internal IDictionary<int, IIdent> RefIdHT
		{
			get
			{
				return m_refIdHT;
			}
		}

		/// <summary>
		/// Resolved once from the block's DlcLocater and then cached. It throws
		/// DebugInformationException instead of returning null, so callers can use the result
		/// directly.
		/// </summary>
		internal IWorkingContext WorkingContext
		{
			get
			{
				if (m_WorkingContext == null)
				{
					m_WorkingContext = m_CodeBlock.DlcLocater().WorkingContext;
					if (m_WorkingContext == null)
					{
						throw new DebugInformationException("The property WorkingContext did not get the IWorkingContext.");	// don't localize
					}
				}
				return m_WorkingContext;
			}
		}

		/// <summary>
		/// Valid only between Register and the last Unregister; outside that window there is no
		/// cookie and this throws DebugBlockIdentCacheException.
		/// </summary>
		internal IIdentManager IdentManager
		{
			get
			{
				if (m_IdentManagerCookie == null)
				{
					throw new DebugBlockIdentCacheException("IdentManager is not registered.");
				}
				return (IIdentManager)m_IdentManagerCookie.IdentManager;
			}
		}

		/// <summary>
		/// The cookie behind this is disposed and replaced on every Reset, and disposed on the last
		/// Unregister.
		/// </summary>
		internal IIdentDepository IdentDepository
		{
			get
			{
				if (m_IdentDepositoryCookie == null)
				{
					throw new DebugBlockIdentCacheException("IdentDepository is not registered.");
				}
				return (IIdentDepository)m_IdentDepositoryCookie.IdentManager;
			}
		}

		/// <summary>
		/// Resolved lazily through the working context's DlcResolver. It also feeds IdentInfo.
		/// </summary>
		internal IBlockLogicExtractionInterface BlockLogicExtractionInterface
		{
			get
			{
				if (m_BlockLogicExtractionInterface == null)
				{
					m_BlockLogicExtractionInterface = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>();
				}
				return m_BlockLogicExtractionInterface;
			}
		}

		/// <summary>
		/// Created on first use from the extraction interface; CompareBinaryCoding uses it to find
		/// the top section of an interface access.
		/// </summary>
		internal IIdentInfo IdentInfo
		{
			get
			{
				return m_IdentInfo ?? (m_IdentInfo = BlockLogicExtractionInterface.CreateIdentInfo());
			}
		}

		/// <summary>
		/// All helper getters follow this lazy pattern and pass this cache to the factory as the
		/// last argument. Creating a helper reads IdentManager and IdentDepository, so a first call
		/// before Register throws.
		/// </summary>
		private IIdentHelper GetNativeIdentHelper()
		{
			if (m_NativeIdentHelper == null)
			{
				m_NativeIdentHelper = IdentHelperFactory.GetNewNativeIdentHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_NativeIdentHelper;
		}

		private IIdentHelper GetVirtualIdentHelper()
		{
			if (m_VirtualIdentHelper == null)
			{
				m_VirtualIdentHelper = IdentHelperFactory.GetNewVirtualIdentHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_VirtualIdentHelper;
		}

		/// <summary>
		/// Public, unlike the other getters, but it creates and caches the helper the same way.
		/// </summary>
		public IIdentHelper GetConstantHelper()
		{
			if (m_ConstantHelper == null)
			{
				m_ConstantHelper = IdentHelperFactory.GetNewConstantHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_ConstantHelper;
		}

		private IIdentHelper GetAufDBBlockHelper()
		{
			if (m_AufDBBlockHelper == null)
			{
				m_AufDBBlockHelper = IdentHelperFactory.GetNewAufDBBlockHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_AufDBBlockHelper;
		}

		private IIdentHelper GetOperandTempHelper()
		{
			if (m_OperandTempHelper == null)
			{
				m_OperandTempHelper = IdentHelperFactory.GetNewOperandTempHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_OperandTempHelper;
		}

		/// <summary>
		/// Despite its name, this returns the cached alarm helper after the first call instead of a
		/// new one each time.
		/// </summary>
		private IIdentHelper GetNewAlarm()
		{
			if (m_AlarmHelper == null)
			{
				m_AlarmHelper = IdentHelperFactory.GetNewAlarmHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_AlarmHelper;
		}

		private IIdentHelper GetNativeRegisterHelper()
		{
			if (m_NativeRegisterHelper == null)
			{
				m_NativeRegisterHelper = IdentHelperFactory.GetNewNativeRegisterHelper(IdentManager, IdentDepository, WorkingContext, this);
			}
			return m_NativeRegisterHelper;
		}

		private IIdentHelper GetSimpleAccessHelper()
		{
			if (m_SimpleAccessHelper == null)
			{
				m_SimpleAccessHelper = IdentHelperFactory.GetNewSimpleAccessHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_SimpleAccessHelper;
		}

		private IIdentHelper GetGlobalAccessHelper()
		{
			if (m_GlobalAccessHelper == null)
			{
				m_GlobalAccessHelper = IdentHelperFactory.GetNewGlobalAccessHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_GlobalAccessHelper;
		}

		private IIdentHelper GetNativeIndirectHelper()
		{
			if (m_NativeIndirectHelper == null)
			{
				m_NativeIndirectHelper = IdentHelperFactory.GetNewNativeIndirectHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_NativeIndirectHelper;
		}


		private IIdentHelper GetInterfaceAccessHelper()
		{
			if (m_InterfaceAccessHelper == null)
			{
				m_InterfaceAccessHelper = IdentHelperFactory.GetNewInterfaceAccessHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_InterfaceAccessHelper;
		}

		private IIdentHelper GetAddressHelper()
		{
			if (m_AddressHelper == null)
			{
				m_AddressHelper = IdentHelperFactory.GetNewAddressHelper(IdentManager, IdentDepository, WorkingContext, this);
			}
			return m_AddressHelper;
		}

		private IIdentHelper GetNativeAreaAccessHelper()
		{
			if (m_NativeAreaAccessHelper == null)
			{
				m_NativeAreaAccessHelper = IdentHelperFactory.GetNewNativeAreaAccessHelper(IdentManager, IdentDepository, WorkingContext, this);
			}

			return m_NativeAreaAccessHelper;
		}

		/// <summary>
		/// Loads a new depository through the DLC manager and registers it for the block's
		/// controller target. The returned cookie backs IdentDepository until the next Reset or the
		/// last Unregister disposes it.
		/// </summary>
		private void CreateNewIdentDepository()
		{
			var identDepository = (IIdentDepository)WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.IdentDepository");

			if (identDepository == null)
			{
				throw new DebugInformationException("IIdentDepository creation was not possible.");
			}

			m_IdentDepositoryCookie = identDepository.Register(((ITargetInfoProvider)m_CodeBlock).ControllerTarget);
		}

		/// <summary>
		/// Does work only while no dictionary exists, which is the state Register leaves right
		/// after calling Reset.
		/// </summary>
		private void InitializeIdentDictionaries()
		{
			if (m_refIdHT == null && (m_CodeBlock != null))
			{
				// retrieve ident information from debug information
				try
				{
					// Reads the ident XML stored in the block's debug information. A null or empty
					// string leaves the dictionaries to the fallback below.
					string identXml = m_CodeBlock.DebugBlockInformation.GetDebugBlockSupplier().GetIdentXml();
					if (!string.IsNullOrEmpty(identXml))
					{
						SetIdentXml(identXml);
					}
				}
				catch (DebugBlockIdentCacheException)
				{
					// ident not found in debug information make sure that member are not null
					DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage(m_CodeBlock);
				}
				// Guarantees empty, non-null dictionaries when nothing could be loaded, so later
				// lookups and CacheIdent find a dictionary. Exceptions other than
				// DebugBlockIdentCacheException, such as NotImplementedException for an unknown
				// element, are not caught here and propagate out of Register.
				if (m_refIdHT == null)
				{
					m_refIdHT = new PEDictionary<int, IIdent>(initCap: 0);
					m_AssociatedIdents = new PEDictionary<int, object>(initCap: 0);
				}
			}
		}

		/// <summary>
		/// Returns null instead of a document when the cache is missing or empty. On the reading
		/// side, SetIdentXml treats null or empty text as a plain Reset.
		/// </summary>
		private string GetIdentXml()
		{
			string xmlString = null;
			if (m_refIdHT != null && m_refIdHT.Count > 0)
			{
				using (var sw = new StringWriter())
				{
					using (var xw = new XmlTextWriter(sw))
					{
						// Writes indented output with two spaces per level.
						xw.Formatting = Formatting.Indented;
						xw.Indentation = 2; // just to be sure 

						GetIdentsXml(xw);
						xw.Flush();
						// The flush has to come before reading the StringWriter, or output still
						// buffered in the XmlTextWriter would be missing from the string.
						xmlString = sw.ToString();
					}
				}
			}
			return xmlString;
		}

		private void GetIdentsXml(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if (m_refIdHT != null && m_refIdHT.Count > 0)
			{
				writer.WriteStartElement(xmlTags.xmlIdents);
				GetIdentsXmlVersionInfo(writer);

				// add all ident dictionary entries to a temporary kvp-list, so that the list can be reducing during write process
				List<KeyValuePair<int, IIdent>> identList = new List<KeyValuePair<int, IIdent>>(m_refIdHT.Count);
				foreach (var kvp in m_refIdHT)
				{
					identList.Add(kvp);
				}

				// write all idents
				for (int i = identList.Count; i > 0 && identList.Count > 0; i--)
				{
					var kvp = identList[0]; // take the first kvp from the list; after the idents was written, the list will be reduce through the method CheckAssociatedIdentIsAlreadyWritten
					// A helper may write associated idents first and remove them from identList,
					// so one pass can shrink the list by more than one entry; i only caps the
					// passes at the original count. Example: with three entries where the first
					// pulls in the third, pass one writes and removes two entries, pass two writes
					// the last one, and the loop stops because the list is empty.
					WriteIdentXml(identList, writer, kvp.Key, kvp.Value);
					identList.Remove(kvp); // remove the writen ident from the list
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Adds the attribute to the element just opened, so it has to run before any child is
		/// written.
		/// </summary>
		private void GetIdentsXmlVersionInfo(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			writer.WriteAttributeString(xmlTags.xmlVersion, xmlTags.xmlVersionInfo);
		}

		/// <summary>
		/// Replaces the whole cache with what the reader holds: Reset drops the old entries, the
		/// request hash and the depository, and then new dictionaries are filled one entry at a
		/// time.
		/// </summary>
		private void SetIdentXml(XmlReader reader)
		{
			Reset();

			m_refIdHT = new PEDictionary<int, IIdent>();
			m_AssociatedIdents = new PEDictionary<int, object>();

			// Receives the refId that each helper reads from its element.
			int refId = 0;

			// MoveToContent skips a declaration, whitespace or comments, so the root check below
			// sees the first element.
			if (reader.EOF == false)
			{
				reader.MoveToContent();
			}
			// A document with any other root leaves the new dictionaries empty.
			if (reader.EOF == false && reader.NodeType == XmlNodeType.Element && reader.Name == xmlTags.xmlIdents)
			{
				if (SetIdentXmlVersionInfo(reader))
				{
					// Steps from the Idents start tag to its first child. For a self-closing root
					// the next node is not an element, so the loop below does not run.
					reader.Read();	// read the first ident xml node
					reader.MoveToContent();

					// Each case gives the reader to the helper for that element name, stores the
					// returned ident under the refId the helper read, and then advances to the
					// next content node. The loop ends at the first node that is not an element,
					// normally the closing Idents tag.
					while (reader.EOF == false && reader.NodeType == XmlNodeType.Element)
					{
						var nodeName = reader.Name;

						switch (nodeName)
						{
							case "NativeAreaAccess":
								var nativeAreaAccessIdent = GetNativeAreaAccessHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, nativeAreaAccessIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "AufDBBlock":
								var aufDBBlockIdent = GetAufDBBlockHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, aufDBBlockIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "NativeRegister":
								var nativeRegisterIdent = GetNativeRegisterHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, nativeRegisterIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "SimpleAccess":
								var simpleAccessIdent = GetSimpleAccessHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, simpleAccessIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "GlobalAccess":
								var globalAccessIdent = GetGlobalAccessHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, globalAccessIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "NativeIdent":
								var nativeIdentIdent = GetNativeIdentHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, nativeIdentIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "VirtualIdent":
								var virtualIdentIdent =  GetVirtualIdentHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, virtualIdentIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "NativeIndirect":
								var nativeIndirectIdent = GetNativeIndirectHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, nativeIndirectIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "InterfaceAccessSymbolic":
							// Both element names are read by the interface-access helper.
							case "InterfaceEvtaLinbsolute":
								var interfaceAccessIdent = GetInterfaceAccessHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, interfaceAccessIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "Operand":
								var operandIdent = GetOperandTempHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, operandIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "Alarm":
								var alarmIdent = GetNewAlarm().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, alarmIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "Address":
								var addressIdent = GetAddressHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, addressIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							case "Constant":
								var constantIdent = GetConstantHelper().ReadIdentXml(reader, out refId);
								m_refIdHT.Add(refId, constantIdent);
								reader.Read();
								reader.MoveToContent();
								break;
							// Any other element name stops loading with NotImplementedException;
							// entries read before it remain in m_refIdHT.
							default:
								throw new NotImplementedException();
						}
					}
				}
				else
				{
					// On a version mismatch the whole Idents element is skipped, so the cache
					// stays empty; SetIdentXmlVersionInfo has already reported the mismatch.
					reader.Skip();
					reader.Read();
					reader.MoveToContent();
				}
				// Moves m_NextFreeRefId below every loaded refId at or below it, so new local ids
				// cannot reuse a loaded one. Example: Reset left -1, and loaded keys 3, -1, -2 and
				// -5 give -6, because each key k not above the current value sets it to k - 1, and
				// positive keys never qualify.
				foreach (int refIdOfExistingIdent in m_refIdHT.Keys)
				{
					if (refIdOfExistingIdent <= m_NextFreeRefId)
					{
						m_NextFreeRefId = refIdOfExistingIdent - 1;
					}
				}

				// Consumes the closing Idents tag, so reading continues after the element.
				if (reader.EOF == false && reader.NodeType == XmlNodeType.EndElement && reader.Name == xmlTags.xmlIdents)
				{
					reader.Read();
					reader.MoveToContent();
				}
			}
		}

		/// <summary>
		/// A missing attribute makes GetAttribute return null, which never compares equal, so a
		/// missing version is reported and rejected the same way as a different one.
		/// </summary>
		private bool SetIdentXmlVersionInfo(XmlReader reader)
		{
			bool setIdentXmlVersionInfo = true;

			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (string.Compare(reader.GetAttribute(xmlTags.xmlVersion), xmlTags.xmlVersionInfo, true, CultureInfo.InvariantCulture) != 0)
			{
				setIdentXmlVersionInfo = false;
				DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage(m_CodeBlock);
			}
			return setIdentXmlVersionInfo;
		}

		/// <summary>
		/// Null or empty text only resets the cache; any other text is parsed with DTD processing
		/// set to ignore.
		/// </summary>
		private void SetIdentXml(string xml)
		{
			if (string.IsNullOrEmpty(xml) == false)
			{
				using (var sr = new StringReader(xml))
				{
					using (var xr = new XmlTextReader(sr))
					{
						xr.DtdProcessing = DtdProcessing.Ignore;
						SetIdentXml(xr);
					}
				}
			}
			else
			{
				Reset();
			}
			// Reset leaves m_refIdHT null, so after the empty-text path this creates empty
			// dictionaries.
			if (m_refIdHT == null)
			{
				m_refIdHT = new PEDictionary<int, IIdent>(initCap: 0);
				m_AssociatedIdents = new PEDictionary<int, object>(initCap: 0);
			}
		}
		/// <summary>
		/// Post-decrement: returns the current value and then moves the counter down, for example
		/// -1, then -2, then -3 on successive calls.
		/// </summary>
		private int GetNextFreeRefId()
		{
			return m_NextFreeRefId--;
		}

		/// <summary>
		/// Linear scan in dictionary order. It returns the first entry whose content matches, with
		/// its key, or null and refId 0 when none does. GetRefIdForIdent calls this only when its
		/// request-hash lookup fails.
		/// </summary>
		private IIdent FindIdentInCache(IIdent ident, out int refIdOfCachedIdent)
		{
			refIdOfCachedIdent = 0;
			IIdent cachedIdent = null;
			foreach (KeyValuePair<int, IIdent> kvp in m_refIdHT)
			{
				if (IdentHasSameContent(ident, kvp.Value))
				{
					cachedIdent = kvp.Value;
					refIdOfCachedIdent = kvp.Key;
					break;
				}
			}
			return cachedIdent;
		}

		/// <summary>
		/// Null and identity cases come first: exactly one null gives false, and both null or the
		/// same object gives true. After that the kind of ident selects the helper. cachedIdent is
		/// cast with as, so a cached entry of another kind reaches the helper as null. Kinds
		/// outside the tree below throw NotImplementedException, which FindIdentInCache does not
		/// catch.
		/// </summary>
		public bool IdentHasSameContent(IIdent ident, IIdent cachedIdent)
		{
			if ((ident == null) ^ (cachedIdent == null))
			{
				return false;
			}
			if (ident == null && cachedIdent == null)
			{
				return true;
			}
			if (ReferenceEquals(ident, cachedIdent))
			{
				return true;
			}

			// OperandTemp and INativeAreaAccess are tested before the IOperand tree, so they take
			// precedence when an ident also fits a branch below.
			if (ident is OperandTemp)
			{
				return GetOperandTempHelper().HasSameContent(ident as OperandTemp, cachedIdent as OperandTemp);
			}

			if (ident is INativeAreaAccess)
			{
				return GetNativeAreaAccessHelper().HasSameContent(ident as INativeAreaAccess, cachedIdent as INativeAreaAccess);
			}

			if (ident is IOperand)
			{
				if (ident is ITypeOperand)
				{
					// Among type operands, only IAufDBBlock has a comparison; every other DB block
					// or type operand throws.
					if (ident is IDBBlock)
					{
						if (ident is IAufDBBlock)
						{
							return GetAufDBBlockHelper().HasSameContent(ident as IAufDBBlock, cachedIdent as IAufDBBlock);
						}

						throw new NotImplementedException(string.Format("Ident compare not implemented for type {0}.", ident.GetType().ToString()));	// don't localize
					}

					throw new NotImplementedException(string.Format("Ident compare not implemented for type {0}.", ident.GetType().ToString()));	// don't localize
				}
				
				// IAlarm and IAddress are tested before the general constant helper, so the order
				// decides the helper when an ident implements more than one of these interfaces.
				if (ident is IConstant)
				{
					if (ident is IAlarm)
					{
						return GetNewAlarm().HasSameContent(ident as IAlarm, cachedIdent as IAlarm);
					}

					if (ident is IAddress)
					{
						return GetAddressHelper().HasSameContent(ident as IAddress, cachedIdent as IAddress);
					}

					return GetConstantHelper().HasSameContent(ident as IConstant, cachedIdent as IConstant);
				}
				
				if (ident is IStorage)
				{
					if (ident is ISimaticStorage)
					{
						if (ident is ISimpleAccess)
						{
							return GetSimpleAccessHelper().HasSameContent(ident as ISimpleAccess, cachedIdent as ISimpleAccess);
						}

						if (ident is IGlobalAccess)
						{
							return GetGlobalAccessHelper().HasSameContent(ident as IGlobalAccess, cachedIdent as IGlobalAccess);
						}

						if (ident is IInterfaceAccess)
						{
							return GetInterfaceAccessHelper().HasSameContent(ident as IInterfaceAccess, cachedIdent as IInterfaceAccess);
						}

						throw new NotImplementedException(string.Format("Ident compare not implemented for type {0}.", ident.GetType().ToString()));	// don't localize
					}
					
					if (ident is INativeRegister)
					{
						return GetNativeRegisterHelper().HasSameContent(ident as INativeRegister, cachedIdent as INativeRegister);
					}

					// Virtual resources and native indirects are tested before the plain
					// native-ident helper, for the same reason of interface overlap.
					if (ident is INativeIdent)
					{
						if (ident is IVirtualResource)
						{
							return GetVirtualIdentHelper().HasSameContent(ident as IVirtualResource, cachedIdent as IVirtualResource);
						}

						if (ident is INativeIndirect)
						{
							return GetNativeIndirectHelper().HasSameContent(ident as INativeIndirect, cachedIdent as INativeIndirect);
						}

						return GetNativeIdentHelper().HasSameContent(ident as INativeIdent, cachedIdent as INativeIdent);
					}

					throw new NotImplementedException(string.Format("Ident compare not implemented for type {0}.", ident.GetType().ToString()));	// don't localize
				}

				throw new NotImplementedException(string.Format("Ident compare not implemented for type {0}.", ident.GetType().ToString()));	// don't localize
			}

			throw new NotImplementedException(string.Format("Ident compare not implemented for type {0}.", ident.GetType().ToString()));	// don't localize
		}

		/// <summary>
		/// Takes the next negative refId, lets the helper for the ident's kind build the entry to
		/// store, and adds that entry under the id. The order of the if-chain decides the helper
		/// when an ident implements several interfaces: INativeIndirect and IVirtualResource come
		/// before INativeIdent, and IAlarm and IAddress come before IConstant.
		/// </summary>
		private IIdent CacheIdent(IIdent ident, out int refIdOfCachedIdent)
		{
			IIdent cachedIdent = null;

			refIdOfCachedIdent = GetNextFreeRefId();

			if (ident is INativeAreaAccess)
			{
				cachedIdent = GetNativeAreaAccessHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is IAufDBBlock)
			{
				cachedIdent = GetAufDBBlockHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is INativeRegister)
			{
				cachedIdent = GetNativeRegisterHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is ISimpleAccess)
			{
				cachedIdent = GetSimpleAccessHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is IGlobalAccess)
			{
				cachedIdent = GetGlobalAccessHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is INativeIndirect)
			{
				cachedIdent = GetNativeIndirectHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is IVirtualResource)
			{
				cachedIdent = GetVirtualIdentHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is INativeIdent)
			{
				cachedIdent = GetNativeIdentHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is IInterfaceAccess)
			{
				cachedIdent = GetInterfaceAccessHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is IAlarm)
			{
				throw new NotImplementedException();
			}
			else if (ident is IAddress)
			{
				cachedIdent = GetAddressHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is IConstant)
			{
				cachedIdent = GetConstantHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else if (ident is OperandTemp)
			{
				cachedIdent = GetOperandTempHelper().CacheIdent(refIdOfCachedIdent, ident);
			}
			else
			{
				throw new NotImplementedException();
			}

			// Some assertions

			if (refIdOfCachedIdent == 0)
			{
				// Zero is reserved: the explicit GetIdentFromRefId maps it to null, and
				// GetRefIdForIdent treats it as no result.
				throw new DebugBlockIdentCacheException("The refid of a new cached ident can not be zero.");	// don't localize
			}

			if (cachedIdent == null)
			{
				throw new DebugBlockIdentCacheException("The cached ident can not be null.");	// don't localize
			}

			// The stored object is the helper's return value, which need not be the ident that was
			// passed in.
			m_refIdHT.Add(refIdOfCachedIdent, cachedIdent);
			return cachedIdent;
		}

		/// <summary>
		/// If both idents are null the method returns at once; if exactly one is null it throws
		/// ArgumentNullException naming that argument.
		/// </summary>
		public void CompareBinaryCoding(IIdent ident, IIdent cachedIdent)
		{
			if (ident == null && cachedIdent == null)
			{
				return;
			}
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}
			if (cachedIdent == null)
			{
				throw new ArgumentNullException("cachedIdent");
			}

			if (ident is IGlobalAccess || ident is IInterfaceAccess)
			{
				if (!(ident is IInterfaceAccess) || (IdentInfo.TopSection((IInterfaceAccess)ident) != Section.Temp && IdentInfo.TopSection((IInterfaceAccess)ident) != Section.Parameter))
				{
					if (!(ident is IInterfaceAccess) || ((IInterfaceAccess)ident).AccessObjects != null && ((IInterfaceAccess)ident).AccessObjects.Length != 0)
					{
						if (!(ident is IGlobalAccess) || ((IGlobalAccess)ident).AccessObjects != null && ((IGlobalAccess)ident).AccessObjects.Length != 0)
						{
							var member = ((ISimaticStorage)ident).GetMember();
							if (member == null)
							{
								return;
							}
							if (!member.MemoryLayout.HasOffsets)
							{
								return;
							}
						}
					}
				}
			}

			if (ident is ISimaticStorage && ((ISimaticStorage)ident).HasIndex == HasIndex.Variable)
			{
				return;
			}

			if (ident is IConstant)
			{
				switch (((IConstant)ident).Type.TypeClass)
				{
					case TypeClass.Dt:
					case TypeClass.DTL:
					case TypeClass.Date:
					case TypeClass.Time:
					case TypeClass.TOD:
					case TypeClass.String:
					case TypeClass.WString:
					case TypeClass.Timer:
						return;
				}
			}
		}

		/// <summary>
		/// Writes an associated ident at the current position when its refId is still pending in
		/// identsToWrite, then removes it so the main loop in GetIdentsXml does not write it a
		/// second time. If the refId is not pending, because it was already written or is not in
		/// the cache, nothing happens. Writing can recurse through WriteIdentXml.
		/// </summary>
		public void CheckAssociatedIdentIsAlreadyWritten(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId)
		{
			if (identsToWrite == null)
			{
				throw new ArgumentNullException("identsToWrite");
			}

			foreach (KeyValuePair<int, IIdent> kvp in identsToWrite)
			{
				if (kvp.Key == refId)
				{
					WriteIdentXml(identsToWrite, writer, kvp.Key, kvp.Value);
					identsToWrite.Remove(kvp);
					// The loop must stop right after Remove, because continuing to enumerate a
					// List that was modified throws InvalidOperationException.
					break;
				}
			}
		}

		/// <summary>
		/// Sends the ident to the helper for its kind, which emits the element for this refId and
		/// may call back into CheckAssociatedIdentIsAlreadyWritten. The order follows CacheIdent.
		/// An IMultInstAccess throws before the IInterfaceAccess branch can take it, and any
		/// remaining IOperand goes to the operand helper.
		/// </summary>
		private void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}

			if (ident is INativeAreaAccess)
			{
				GetNativeAreaAccessHelper().WriteIdentXml(identsToWrite, writer, refId, ident as INativeAreaAccess);
			}
			else if (ident is IAufDBBlock)
			{
				GetAufDBBlockHelper().WriteIdentXml(identsToWrite, writer, refId, ident as IAufDBBlock);
			}
			else if (ident is INativeRegister)
			{
				GetNativeRegisterHelper().WriteIdentXml(identsToWrite, writer, refId, ident as INativeRegister);
			}
			else if (ident is ISimpleAccess)
			{
				GetSimpleAccessHelper().WriteIdentXml(identsToWrite, writer, refId, ident);
			}
			else if (ident is IGlobalAccess)
			{
				GetGlobalAccessHelper().WriteIdentXml(identsToWrite, writer, refId, ident as IGlobalAccess);
			}
			else if (ident is INativeIndirect)
			{
				GetNativeIndirectHelper().WriteIdentXml(identsToWrite, writer, refId, ident as INativeIndirect);
			}
			else if (ident is IVirtualResource)
			{
				GetVirtualIdentHelper().WriteIdentXml(identsToWrite, writer, refId, ident as IVirtualResource);
			}
			else if (ident is INativeIdent)
			{
				GetNativeIdentHelper().WriteIdentXml(identsToWrite, writer, refId, ident as INativeIdent);
			}
			else if (ident is IMultInstAccess)
			{
				throw new NotImplementedException();
			}
			else if (ident is IInterfaceAccess)
			{
				GetInterfaceAccessHelper().WriteIdentXml(identsToWrite, writer, refId, ident as IInterfaceAccess);
			}
			else if (ident is IAlarm)
			{
				GetNewAlarm().WriteIdentXml(identsToWrite, writer, refId, ident as IAlarm);
			}
			else if (ident is IAddress)
			{
				GetAddressHelper().WriteIdentXml(identsToWrite, writer, refId, ident as IAddress);
			}
			else if (ident is IConstant)
			{
				GetConstantHelper().WriteIdentXml(identsToWrite, writer, refId, ident as IConstant);
			}
			else if (ident is IOperand)
			{
				GetOperandTempHelper().WriteIdentXml(identsToWrite, writer, refId, ident as IOperand);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Three lookups, cheapest first. The refId handed out earlier for this same object is
		/// checked again by content, and a mismatch falls through. Next comes a content scan of the
		/// whole cache, and last the ident is cached as a new entry. Example: the first request
		/// caches an ident as -1 and records it; a second request for the same object finds -1 in
		/// the request hash; a different object with equal content is found by the scan and also
		/// gets -1. Needs Register, which creates the request hash.
		/// </summary>
		public int GetRefIdForIdent(IIdent ident, out IIdent savedIdent)
		{
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}

			savedIdent = null;
			int refIdOfCachedIdent = 0;

			IIdent cachedIdent = null;

			if (m_GetRefIdFromIdentRequestHash.ContainsKey(ident))
			{
				int cachedRefId = m_GetRefIdFromIdentRequestHash[ident];
				IIdent compareIdent = m_refIdHT[cachedRefId];
				if (IdentHasSameContent(compareIdent, ident))
				{
					// ident already exists, return the refid of ident
					cachedIdent = compareIdent;
					refIdOfCachedIdent = cachedRefId;
				}
			}
			
			if (cachedIdent == null)
			{
				// check if ident already exists with a different ref id
				cachedIdent = FindIdentInCache(ident, out refIdOfCachedIdent);
            }

			if (cachedIdent == null)
			{
				// ident Objekt is new, add it to the ident dictionary
				cachedIdent = CacheIdent(ident, out refIdOfCachedIdent);
			}

			// Records the mapping only for a key not seen before, so the first refId recorded for
			// an object stays even when a later lookup returns a different one.
			if (cachedIdent != null && refIdOfCachedIdent != 0)
			{
				if (!m_GetRefIdFromIdentRequestHash.ContainsKey(ident))
				{
					m_GetRefIdFromIdentRequestHash.Add(ident, refIdOfCachedIdent);
				}
			}

			return refIdOfCachedIdent;
		}

		/// <summary>
		/// Same lookup, with the saved ident discarded.
		/// </summary>
		public int GetRefIdForIdent(IIdent ident)
		{
			return GetRefIdForIdent(ident, out _);
		}

		/// <summary>
		/// Looks only in the local dictionary, so positive refIds owned by the ident manager, and
		/// unknown ids, return null here; the explicit IDebugBlockIdentCache version resolves
		/// positive ids.
		/// </summary>
		public IIdent GetIdentFromRefId(int refId)
		{
			IIdent returnValue = null;
			if (m_refIdHT.ContainsKey(refId))
			{
				returnValue = m_refIdHT[refId];
			}
			return returnValue;
		}

		/// <summary>
		/// Drops all cached idents and the request hash, restarts local refIds at -1 and replaces
		/// the depository. Helpers are cleared because each was built with the old depository.
		/// m_refIdHT stays null until SetIdentXml or InitializeIdentDictionaries creates it. Needs
		/// the working context, because a new depository is loaded at the end.
		/// </summary>
		public void Reset()
		{
			m_refIdHT = null;
			m_AssociatedIdents = null;
			m_NextFreeRefId = -1;
			m_GetRefIdFromIdentRequestHash = new PEDictionary<IIdent, int>();
			if (m_IdentDepositoryCookie != null)
			{
				m_IdentDepositoryCookie.Dispose();
				m_IdentDepositoryCookie = null;
			}
			m_AddressHelper = null;
			m_AlarmHelper = null;
			m_AufDBBlockHelper = null;
			m_ConstantHelper = null;
			m_GlobalAccessHelper = null;
			m_InterfaceAccessHelper = null;
			m_NativeAreaAccessHelper = null;
			m_NativeIdentHelper = null;
			m_NativeIndirectHelper = null;
			m_NativeRegisterHelper = null;
			m_OperandTempHelper = null;
			m_SimpleAccessHelper = null;
			m_VirtualIdentHelper = null;
			CreateNewIdentDepository();
		}

		#region IDebugBlockIdentCacheInternal Members

		/// <summary>
		/// Returns the cookie to the provider and passes on the provider's result; with no
		/// provider, as before Register or after the last Unregister, it returns false. When the
		/// count reaches zero, both cookies are disposed and all cached data is dropped, so the
		/// next Register starts again from the debug information.
		/// </summary>
		public bool Unregister(IDebugBlockIdentCacheCookie cookie)
		{
			var result = false;
			if (m_CookieProvider != null)
			{
				result = m_CookieProvider.ReturnCookie(cookie);
				if (m_CookieProvider.Count == 0)
				{
					m_IdentManagerCookie.Dispose();
					m_IdentManagerCookie = null;
					m_IdentDepositoryCookie.Dispose();
					m_IdentDepositoryCookie = null;
					m_CookieProvider = null;

					// Freigabe aller Daten
					m_refIdHT = null;
					m_AssociatedIdents = null;
					m_GetRefIdFromIdentRequestHash = null;
				}
			}

			return result;
		}

		/// <summary>
		/// Only the first registration does the setup; later calls just hand out another cookie
		/// from the same provider. Cookies that still exist while there is no provider count as an
		/// inconsistent state and cause an exception.
		/// </summary>
		public IDebugBlockIdentCacheCookie Register()
		{
			if (m_CookieProvider == null)
			{
				// Register DebugBlockIdentCache (for the first time)
				if (m_IdentManagerCookie != null)
				{
					throw new DebugBlockIdentCacheException("wrong internal state, ident manager cookie still exists");	// don't localize
				}

				if (m_IdentDepositoryCookie != null)
				{
					throw new DebugBlockIdentCacheException("wrong internal state, ident depository cookie still exists");	// don't localize
				}

				var identManager = (IIdentManager)m_CodeBlock.IdentManager;

				if (identManager == null)
				{
					throw new DebugBlockIdentCacheException("did not get the ident manager from the block");	// don't localize
				}

				// register to ident manager 
				m_IdentManagerCookie = identManager.Register(IdentManagerRegisterMode.UseInstructionInfo);

				// If OB PlusEngine Do PreCompileProcedures()
				if (((ITargetInfoProvider)m_CodeBlock).PLC.IsPlusPLC && !identManager.InsideCompileProcedures)
				{
					identManager.DoPreCompileProcedures();
				}

				// Order matters: Reset creates the depository, and the helpers used while loading
				// XML need both that depository and the ident-manager cookie taken above.
				Reset();

				InitializeIdentDictionaries();

				// Creating the provider marks the cache as registered for Unregister and for the
				// IdentXml setter.
				m_CookieProvider = new DebugBlockIdentCacheCookieProvider(this);
			}

			return m_CookieProvider.GetNewCookie();
		}

		/// <summary>
		/// Splits the refId space by sign: 0 returns null, positive ids are resolved by the ident
		/// manager, and negative ids come from the local cache. An unknown negative id, or no
		/// dictionary at all, gives null.
		/// </summary>
		IIdent IDebugBlockIdentCache.GetIdentFromRefId(int refId)
		{
			if (refId == 0)
			{
				return null;
			}
			if (refId > 0)
			{
				// IdentManager throws when no ident-manager cookie is held instead of returning
				// null, so resolving a positive refId needs an active registration.
				if (IdentManager != null)
				{
					return IdentManager.Get(refId);
				}
			}
			else if (refId < 0)
			{
				if (m_refIdHT != null && m_refIdHT.ContainsKey(refId))
				{
					return m_refIdHT[refId];
				}
			}
			return null;
		}

		int IDebugBlockIdentCache.GetRefIdForIdent(IIdent ident)
		{
			return GetRefIdForIdent(ident);
		}

		/// <summary>
		/// The getter returns null for an empty cache. The setter requires at least one outstanding
		/// cookie and replaces the whole cache; null or empty text resets the cache to empty
		/// dictionaries.
		/// </summary>
		string IDebugBlockIdentCache.IdentXml
		{
			get
			{
				return GetIdentXml();
			}
			set
			{
				if (m_CookieProvider == null || m_CookieProvider.Count == 0)
				{
					throw new DebugBlockIdentCacheException("Register to IDebugBlockIdentCache befor use.");
				}
				SetIdentXml(value);
			}
		}

		/// <summary>
		/// Leaves m_refIdHT null, unlike setting IdentXml to an empty string, which also creates
		/// empty dictionaries.
		/// </summary>
		void IDebugBlockIdentCache.Reset()
		{
			Reset();
		}

		#endregion
	}
}
