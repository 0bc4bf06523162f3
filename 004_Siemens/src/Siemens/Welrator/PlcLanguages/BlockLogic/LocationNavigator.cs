/*
 * Builds the location heading for a PLC block or one of its networks once, in the constructor, and
 * keeps it for the LocationText property. Block headings combine the block name with its type and
 * number. Network headings use the 1-based position of the network's compile unit. Instances sort
 * by SortId.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public class LocationNavigator : ILocationNavigator, IComparable
	{
		/// <summary>
		/// This default is used by the network constructor, which never assigns the field; the
		/// protected constructor replaces it before the text is built.
		/// </summary>
		private readonly string m_ResourceId = "HeadingNetworkLocationText";

		private MultiLanguageString m_ResourceString;

		private readonly MultiLanguageString m_LocationText;

		/// <summary>
		/// A value of -1 marks a block-level navigator; only the four-argument constructor sets
		/// real ids.
		/// </summary>
		private readonly int m_UId = -1;

		private readonly int m_NetId = -1;

		private readonly int m_SortId = -1;

		internal int NetId => m_NetId;

		internal int UId => m_UId;

		internal int SortId => m_SortId;

		protected LocationNavigator(IIECPLObject iecplObject, string resourceId)
		{
			// This assignment must come before CreateLocationText, which branches on m_ResourceId.
			m_ResourceId = resourceId;
			m_LocationText = CreateLocationText(iecplObject);
		}

		public LocationNavigator(IIECPLObject iecplObject)
			: this(iecplObject, "HeadingBlockLocationText")
		{
		}

		public LocationNavigator(IIECPLObject iecplObject, int netId, int uid, int sortId)
		{
			m_NetId = netId;
			m_UId = uid;
			m_SortId = sortId;
			m_LocationText = CreateLocationText(iecplObject);
		}

		private MultiLanguageString CreateLocationText(IIECPLObject iecplObject)
		{
			if (m_ResourceString != null)
			{
				return (MultiLanguageString)m_ResourceString.ToString();
			}
			if (iecplObject != null)
			{
				ICorePersistence persistence = iecplObject.CoreObject?.Persistence;
				// A missing or closed persistence yields empty text that is not cached in
				// m_ResourceString.
				if (persistence == null || !persistence.IsOpen)
				{
					return new MultiLanguageString(string.Empty);
				}
				if (m_ResourceId == "HeadingBlockLocationText")
				{
					// DB blocks get no number suffix, so a DB shows only its type, while a non-DB
					// block numbered 10 gets its type name followed by "10".
					string @string = ((iecplObject.Blocktype == BlockClass.DB) ? string.Empty : iecplObject.Number.ToString());
					return m_ResourceString = new MultiLanguageString(m_ResourceId, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", iecplObject.Name, iecplObject.Blocktype.ToString() + @string);
				}
				// Networks of STL blocks, and objects that are not code blocks, fall through to
				// the cached empty text.
				if (iecplObject is ICodeBlock codeBlock && codeBlock.Language != ProgrammingLanguage.STL)
				{
					int parameter = 0;
					if (NetId != -1)
					{
						ICompileUnitCollection compileUnits = codeBlock.CompileUnits;
						ICompileUnit compileUnit = compileUnits.TryGetCompileUnit(NetId);
						if (compileUnit != null)
						{
							// Network numbers are 1-based positions: a compile unit at index 2
							// gives 3, and an unknown NetId or -1 leaves 0.
							parameter = compileUnits.IndexOf(compileUnit) + 1;
						}
					}
					return m_ResourceString = new MultiLanguageString(m_ResourceId, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", parameter);
				}
			}
			return m_ResourceString = new MultiLanguageString(string.Empty);
		}

		bool ILocationNavigator.CanGoto(IWorkingContext wc)
		{
			return true;
		}

		void ILocationNavigator.Goto(IWorkingContext wc, IMessageCell info)
		{
		}

		/// <summary>
		/// Subscriptions are discarded, and this navigator never raises Changed.
		/// </summary>
		public event EventHandler Changed
		{
			add
			{
			}
			remove
			{
			}
		}

		MultiLanguageString ILocationNavigator.LocationText => m_LocationText;

		public int CompareTo(object obj)
		{
			if (!(obj is LocationNavigator locationNavigator))
			{
				// Any other object, including null, is rejected rather than ordered.
				throw new ArgumentException("object is not LocationNavigator");
			}
			return SortId.CompareTo(locationNavigator.SortId);
		}
	}
}
