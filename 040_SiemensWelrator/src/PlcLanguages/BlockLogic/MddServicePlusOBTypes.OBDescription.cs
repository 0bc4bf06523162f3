using System;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class MddServicePlusOBTypes : MDDServiceBase, IMDDServiceOBTypes
	{
		#region fields

		/// <summary>
		/// Stays null until ReadProperties has run, so every lookup below throws a
		/// NullReferenceException if it is called first.
		/// </summary>
		private MddServiceOBTypes m_MddServiceObTypes;

		#endregion fields

		#region c-tor

		/// <summary>
		/// c-tor
		/// </summary>
		/// <param name="mddProperties">hands over the MDD cache of class MddPersistentCache which implements the IMddProperties interface. MddProperties are properties or attributes that are stored in the MDD.blk file.</param>
		internal MddServicePlusOBTypes(MddPersistentCache.IMddProperties mddProperties)
			: base(mddProperties, null)
		{
			//nothing to do ...
		} //MddServicePlusOBTypes

		#endregion c-tor

		#region IMDDServiceOBTypes implementation

		public List<string> Typenames
		{
			get
			{
				return m_MddServiceObTypes.Typenames;
			}
		}

		/// <summary>
		/// Get Ob-Type self
		/// </summary>
		/// <param name="typename">OB-Type name</param>
		/// <returns>Ob-Type</returns>
		public IOBType this[string typename]
		{
			get
			{
				return m_MddServiceObTypes[typename];
			}
		}

		/// <summary>
		/// Returns the libraries (CPU types) no. in which the OB type is defined
		/// </summary>
		public int GetSystemLibrarynumber(IOBType matchingObType, string interfaceType)
		{
			return m_MddServiceObTypes.GetSystemLibrarynumber(matchingObType, interfaceType);
		}

		/// <summary>
		/// Yields the display names of all OB-Types for HMI purposes 
		/// </summary>
		public IEnumerable<string> DisplayNames
		{
			get
			{
				return m_MddServiceObTypes.DisplayNames;
			}
		}

		/// <summary>
		/// Returns OB-Type for given display name
		/// </summary>
		public IOBType GetOBTypeByDisplayName(string displayName)
		{
			return m_MddServiceObTypes.GetOBTypeByDisplayName(displayName);
		}

		#endregion IMDDServiceOBTypes implementation

		#region IMDDService overrides

		public override void ReadProperties()
		{
			// The base class reads its own properties before this class reads the block type
			// description.
			base.ReadProperties();

			// ObTypes per CPU
			string obTypeDescription = GetMddPropertyOrThrow<string>("IecplOBDescription");
			// Code page 65001 is UTF-8, so the description text is handed to the parser as UTF-8
			// bytes.
			using (System.IO.Stream stream = new System.IO.MemoryStream(
				System.Text.Encoding.GetEncoding(65001).GetBytes(obTypeDescription)))
			{
				// The stream is disposed when the using block ends, so the parser has to read
				// everything it needs inside Parse. Each call replaces the whole catalogue.
				m_MddServiceObTypes = (new PlusObTypesXmlParser()).Parse(stream);
			}
		} //ReadProperties

		#endregion IMDDService overrides
	} //class MDDServicePlusOBTypes
} //namespace
