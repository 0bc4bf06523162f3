namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
	using Siemens.Automation.DomainServices.StructureProvider;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Lang.CrossReference.DOLExternal;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
	using Siemens.Welrator.PlcLanguages.Extensions;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
	using Siemens.Welrator.PlcLanguages.VatService;
	using System;
	using System.Collections.Generic;
    using System.Text;
	using System.Xml;
	using Siemens.Welrator.PlcLanguages;
	using Siemens.Welrator.Lang.VatService.Businesslogic.InputParser;
	using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

	/// <summary>
	/// This class is the interface from the AldeDor to the IdentManager
	/// All idents that are to create must be created with IdentAccess.CreateIdent and then be stored with IdentAccess.StoreIdent.
	/// The result is a reference id that must be stored with the AldeDor parse result.
	///	The ident itself must not be stored.
	/// </summary>
	internal class IdentAccess : IIdentAccess, IDisposable, IAccessRealIdentManager, IAccessInputParser
	{
		#region VAT Internal

		/// <summary>
		/// The IdentManagerCookie for the real IdentManager
		/// </summary>
		private IIdentManagerCookie m_IdentManagerRegisterCookie;

		/// <summary>
		/// The real ident manager
		/// </summary>
		private IIdentManagerExternal IdentManager
		{
			get
			{
				return (IIdentManagerExternal)m_IdentManagerRegisterCookie.IdentManager;
			}
		}

		/// <summary>
		/// The XmlExportImport interface
		/// </summary>
		private IIdentManagerExportImport IdentXml { get { return this.IdentManager.XmlExportImport; } }

		/// <summary>
		/// The ident factory
		/// </summary>
		private IIdentFactory IdentFactory { get { return this.IdentManager.IdentFactory; } }

		private IVatInputParser m_InputParser;

		private IVatInputParser InputParser { get { return this.m_InputParser; } }

		private IIdentAccessNotifications m_Notifications;
		public IIdentAccessNotifications IdentAccessNotifications
		{
			get { return this.m_Notifications; }
		}

		#endregion VAT Internal

		/// <summary>
		/// Constructor
		/// </summary>
		public IdentAccess(IIdentManagerCookie identManagerRegisterCookie, IVatInputParser inputParser, IIdentAccessNotifications notifications)
		{
			if (identManagerRegisterCookie == null)
			{
				throw new ArgumentNullException("identManagerRegisterCookie");
			}

			if (inputParser == null)
			{
				throw new ArgumentNullException("inputParser");
			}

			this.m_IdentManagerRegisterCookie = identManagerRegisterCookie;
			this.m_InputParser = inputParser;
			// The parser gets the same real ident manager, so idents parsed from text belong to
			// the manager that IsResponsibleFor compares against.
			this.m_InputParser.IdentManager = this.IdentManager;
			this.m_Notifications = notifications;
		}

		/// <summary>
		/// Returns null if there is no ident with this id
		/// </summary>
		/// <param name="refId"></param>
		/// <returns></returns>
		public virtual IIdent Get(int refId)
		{
			// Lookup goes through the base manager interface. A refId that is not known gives null
			// rather than an exception.
			return (this.IdentManager as IBaseIdentManager).Get(refId);
		}

		/// <summary>
		/// Creates an ident for an existing ident
		/// </summary>
		/// <param name="ident"></param>
		/// <returns>Reference in the IdentManager</returns>
		public virtual IIdent CreateIdent(IIdent ident, CrossRefLocation? xRefLocation = null)
		{
			// A null ident gives null here, while the structure item overload throws on null.
			if (ident == null)
			{
				return null;
			}

			return this.IdentFactory.CreateIdent(xRefLocation, ident);
		}

		/// <summary>
		/// Creates an ident for the specified operand. If the operand must not be parsed null is returned.
		/// </summary>
		/// <param name="inputString">The string to parse</param>
		/// <returns>Reference in the IdentManager</returns>
		public virtual IIdent CreateIdent(string inputString, CrossRefLocation? xRefLocation)
		{
			// Null or empty text gives null without calling the parser. Any other text gives
			// whatever the parser puts into result.
			if (string.IsNullOrEmpty(inputString))
			{
				return null;
			}

			IIdent result;

			this.InputParser.ParseAddress(inputString, out result, xRefLocation);
			return result;
		}

		/// <summary>
		/// Creates an ident for the specified StructureItem.
		/// </summary>
		/// <param name="structureItem"></param>
		/// <returns></returns>
		public virtual IIdent CreateIdent(IStructureItem structureItem, CrossRefLocation? xRefLocation = null)
		{
			if (structureItem == null)
			{
				throw new ArgumentNullException("structureItem");
			}

			// The structure item creates the ident itself and needs the internal manager
			// interface. The explicit cast throws InvalidCastException if the real manager does
			// not implement it.
			return structureItem.CreateIdent((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)this.IdentManager, xRefLocation);
		}

		/// <summary>
		/// Creates an constant ident for the specified string. If the string is not a constant, null is returned.
		/// </summary>
		/// <param name="inputString">The string to parse</param>
		/// <param name="xRefLocation">The cross ref location</param>
		/// <returns>Reference in the IdentManager</returns>
		public virtual IConstant CreateConstant(string inputString, Format format, TypeClass operandType, CrossRefLocation? xRefLocation)
		{
			// Null or empty text gives null without calling the parser, and format and operandType
			// are not looked at.
			if (string.IsNullOrEmpty(inputString))
			{
				return null;
			}

			IConstant result;

			this.InputParser.ParseValue(inputString, format, operandType, out result, xRefLocation);
			return result;
		}

		/// <summary>
		/// Creates an ident for an existing operand.
		/// </summary>
		/// <param name="range">The operand range</param>
		/// <param name="address">The operand address</param>
		/// <param name="width">The width</param>
		/// <param name="modifier">The modifier</param>
		/// <param name="xRefLocation">The cross ref location</param>
		/// <returns></returns>
		public virtual ISimpleAccess CreateSimpleAccess(OperandRange range, uint address, OperandWidth width, SimpleAccessModifier modifier, CrossRefLocation? xRefLocation = null)
		{
			// No argument checks are done here. The factory receives range, address, width and
			// modifier exactly as passed.
			return this.IdentFactory.CreateSimpleAccess(xRefLocation, range, address, width, modifier);
		}

		/// <summary>
		/// Creates a global ident for a data block and its member
		/// </summary>
		public virtual IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, CrossRefLocation xRefLocation)
		{
			return this.IdentFactory.CreateGlobalAccess(xRefLocation, dbNumber, absOffset, width);
		}

		/// <summary>
		/// Creates a global ident for a data block and its member
		/// </summary>
		/// <param name="dataBlock">The data block</param>
		/// <param name="member">The member within <paramref name="dataBlock"/></param>
		/// <param name="xRefLocation"></param>
		/// <returns></returns>
		public virtual IGlobalAccess CreateGlobalAccess(ICoreObject dataBlock, IMember member, CrossRefLocation? xRefLocation = null)
		{
			if (dataBlock == null)
			{
				throw new ArgumentNullException("dataBlock");
			}

			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			return this.IdentFactory.CreateGlobalAccess(xRefLocation, dataBlock, member);
		}

		/// <summary>
		/// Deletes an reference,
		/// </summary>
		/// <param name="refId"></param>
		public virtual void DeleteReference(int refId, CrossRefLocation? xRefLocation)
		{
			// With a location, only that location is removed from refId. Without one, the whole
			// reference is deleted.
			if (xRefLocation != null)
			{
				this.IdentManager.DeleteLocation(xRefLocation.Value, refId);
			}
			else
			{
				(this.IdentManager as IBaseIdentManager).DeleteReference(refId);
			}
		}

		/// <summary>
		/// Checks all idents in the ident manager for mismatched idents.
		/// </summary>
		/// <returns>List of check results</returns>
		public virtual IList<IdentCheckResult> CheckIdents()
		{
			return this.IdentManager.CheckIdents();
		}
		/// <summary>
		/// Adapts mismatching idents
		/// </summary>
		/// <returns>Adapted operands</returns>
		public virtual IDictionary<int, List<OperandUpdateInfo>> AdaptIdents(IList<IdentCheckResult> identsToAdapt)
		{
			// A null list gives null, not an empty dictionary.
			if (identsToAdapt == null)
				return null;

			return this.IdentManager.AdaptIdents(identsToAdapt);
		}
		#region Import / Export

		/// <summary>
		/// Returns the xml code for all operands for the specified list of refIds.
		/// The order is the same as in the list.
		/// </summary>
		public virtual string GetXmlForIdents(List<int> refIds)
		{
			// An empty list is rejected with the same ArgumentNullException as a null list.
			if (refIds == null || refIds.Count == 0)
			{
				throw new ArgumentNullException("refIds");
			}

			StringBuilder result = new StringBuilder();

			// The writer must be disposed before the builder is read, because disposing flushes
			// its buffered output. Reading inside the using block can return incomplete XML.
			using (XmlWriter xmlWriter = XmlWriter.Create(result))
			{
				this.IdentXml.GetXmlForIdents(xmlWriter, refIds);
			}

			return result.ToString();
		}

		/// <summary>
		/// Returns the number of predicted identifers for the externalXml.
		/// </summary>
		public virtual int GetNumberofIdentsForXml(string externalXml)
		{
			// Empty input counts as zero idents and the importer is not called.
			if (string.IsNullOrEmpty(externalXml))
			{
				return 0;
			}

			return this.IdentXml.GetNumberofIdentsForXml(externalXml);
		}

		/// <summary>
		/// Creates all operands from the specified xml and returns the list of reference ids.
		/// The order is the same as in the xml.
		/// </summary>
		public virtual IList<int> GetIdentsForXml(string externalXml, ImportExportFlags flags = ImportExportFlags.CreateXrefs)
		{
			// Empty input gives null without calling the importer, while the online variant
			// returns an empty list.
			if (string.IsNullOrEmpty(externalXml))
			{
				return null;
			}

			return this.IdentXml.GetIdentsForXml(externalXml, flags);
		}
		#endregion Import / Export

		#region Import / Export for Online
		// Don't forget to change the interface documentation when changing the behavior here

		/// <summary>
		/// Creates all operands from the specified xml containing online entries and
		/// returns a list of structures containing the reference ids, decoded names, comment and symbol string.
		/// </summary>
		public virtual IList<OperandUpdateInfo> GetIdentsForXmlOnline(string externalXml)
		{
			// Empty input gives an empty list rather than null, unlike GetIdentsForXml.
			if (string.IsNullOrEmpty(externalXml))
			{
				return new List<OperandUpdateInfo>();
			}

			IList<OperandUpdateInfo> result;
			// The Online flag is always used here. In GetIdentsForXml the caller chooses the
			// flags, and CreateXrefs is the default.
			this.IdentXml.GetIdentsForXmlOnline(externalXml, out result, ImportExportFlags.Online);

			// Fix OperandUpdateInfo
			this.IdentManager.AdaptFromOnline((t, i) => { return null; });

			return result;
		}

		/// <summary>
		/// Returns the xml code for all operands containing the operands in the
		/// online state.
		/// </summary>
		public virtual void GetXmlForIdentsOnline(System.Xml.XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			this.IdentXml.GetXmlForIdentsOnline(writer);
		}


		#endregion

		#region IVatInputString Interface

		/// <summary>
		/// See interface for documentation
		/// </summary>
		/// <param name="ident">The ident</param>
		/// <returns>The symbol string</returns>
		public string GetSymbolStringForIdent(IIdent ident)
		{
			if (ident == null)
				throw new ArgumentNullException("ident");

			return this.InputParser.GetSymbolStringForIdent(ident);
		}

		/// <summary>
		/// See interface for documentation
		/// </summary>
		/// <returns>The input string</returns>
		public IVatInputString InputStringUtilities { get { return this.InputParser; } }

		#endregion IVatInputString Interface

		#region External methods
		/// <summary>
		/// Returns true if the ident manager of the ident ident is the same the ident manager that is held by this ident access.
		/// Use this MI to find foreign idents that should be reorganized.
		/// </summary>
		/// <param name="ident">The ident</param>
		/// <returns></returns>
		public bool IsResponsibleFor(IIdent ident)
		{
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}

			// This compares references, so it is true only when the ident belongs to the same
			// manager instance held by this object.
			if (ident.IdentManager == this.IdentManager)
			{
				return true;
			}

			return false;
		}

		#endregion External methods

		#region IDisposable Members

		/// <summary cref="IDisposable.Dispose">
		/// IDisposable for VATContext
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		internal virtual void Dispose(bool cleanManagedResources)
		{
			if (cleanManagedResources)
			{
				// Both notification subscriptions are removed first, and then the cookie and the
				// parser are disposed. Each field is set to null so that later access fails
				// instead of reaching a disposed object.
				if (this.m_Notifications != null)
				{
					this.m_Notifications.UnsubscribeIdentWriteNotifications();
					this.m_Notifications.UnsubscribeIdentUpdateBLNotifications();
				}
				this.m_Notifications = null;
				((IDisposable)this.m_IdentManagerRegisterCookie).Dispose();
				this.m_IdentManagerRegisterCookie = null;
				((IDisposable)this.m_InputParser).Dispose();
				this.m_InputParser = null;
			}
		}

		#endregion

		#region Nested type: IAccessRealIdentManager
		/// <summary>
		/// See interface for documentation
		/// </summary>
		IIdentManagerExternal IAccessRealIdentManager.RealIdentManager { get { return this.IdentManager; } }
		#endregion

		#region Nested type: IAccessInputParser
		/// <summary>
		/// See interface for documentation
		/// </summary>
		IVatInputParser IAccessInputParser.InputParser { get { return this.InputParser; } }
		#endregion
	}
}
