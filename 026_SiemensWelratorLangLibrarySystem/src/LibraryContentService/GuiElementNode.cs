using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	#region Using Directives


	#endregion

	/// <summary>
	/// Implementation of IGuiElementNode, a library content
	/// </summary>
	/// <seealso cref="IGuiElementNode">.</seealso>
	internal sealed class GuiElementNode : GuiNode, IGuiElementNode, IFilterElement
	{
		#region Constructors

		/// <summary>
		/// Creates a new argument Gui Element Node instance.
		/// </summary>
		/// <param name="internalElementNode">
		/// The represented library element node.
		/// </param>
		public GuiElementNode(InternalElementNode internalElementNode, InternalElementPLCSpezifica internalElementPLCSpezifica, InternalElementLangSpezifica internalElementLangSpezifica)
			: base(internalElementNode)
		{
			m_InternalElementPLCSpezifica = internalElementPLCSpezifica;
			m_InternalElementLangSpezifica = internalElementLangSpezifica;
		}
		#endregion

		#region IGuiElementNode Members

		/// <summary>
		/// Gets an array with type information.
		/// </summary>
		public string[,] AdditionalArguments
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).AdditionalArguments;
			}
		}

		/// <summary>
		/// Gets the type name of an element.
		/// </summary>
		public string Type
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).Type;
			}
		}

		/// <summary>
		/// Gets the service id of an element.
		/// </summary>
		public string DLCServiceID
		{
			get { return ((InternalElementNode)InternalNodeProperty).DlcServiceID; }
		}

		/// <summary>
		/// Initializes or gets the displaystate of an element. ::LCSFilterResults object.
		/// </summary>
		public LCSFilterResults DisplayState
		{
			get{ return m_DisplayState; }
			set{ m_DisplayState = value;}
		}

		public IFilterElement FilterElement
		{
			get { return this; }
		}

		/// <summary>
		/// Gets the version of an element.
		/// </summary>
		public string Version
		{
			get
			{
				// A version is reported only for library types and library basic types; other
				// elements return null.
				if ("LibType" == ((InternalElementNode)InternalNodeProperty).IsLibraryElement ||
					"LibBasicType" == ((InternalElementNode)InternalNodeProperty).IsLibraryElement)
				{
					return ((InternalElementNode)InternalNodeProperty).Version;
				}

				return null;
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).Version = value;
			}
		}

		/// <summary>
		///  Gets the list of compatible library versions
		/// </summary>
		public string[] LibraryVersions
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).LibraryVersions;
			}
		}

		/// <summary>
		/// Gets the helpid of an element.
		/// </summary>
		public int HelpId
		{
			get
			{
				return m_InternalElementLangSpezifica.HelpId;
			}
		}

		/// <summary>
		/// Gets the tool tip string resource id of an element.
		/// </summary>
		public override string ToolTipResId
		{
			get
			{
				return m_InternalElementLangSpezifica.ToolTipResId;
			}
		}

		/// <summary>
		/// Gets the description of the element.
		/// </summary>
		public string Description
		{
			get
			{
				return m_InternalElementLangSpezifica.Description;
			}
		}

		/// <summary>
		/// Gets programming languages for which the element is available.
		/// </summary>
		public string[] ProgrammingLanguages
		{
			get
			{
				List<string> plsList = new List<string>();
				// Collects every language key whose entry is this exact language object, compared
				// by reference, so languages sharing the object are all listed.
				foreach (string pl in m_InternalElementPLCSpezifica.LangSpezificaHt.Keys)
				{
					if ((object)m_InternalElementPLCSpezifica.LangSpezificaHt[pl] == (object)m_InternalElementLangSpezifica)
					{
						plsList.Add(pl);
					}
				}
				// Empty when no language entry refers to this element's language data.
				return plsList.ToArray();
			}
		}

		/// <summary>
		/// Gets a list of compatibility keys for this Element
		/// </summary>
		public string[,] CompatibilityKeys
		{
			get
			{
				return m_InternalElementPLCSpezifica.CompatibilityKeys;
			}
		}

		/// <summary>
		/// Gets the Helpfile
		/// </summary>
		public string HelpFile
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).HelpFile;
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).HelpFile = value;
			}
		}

		/// <summary>
		/// Gets the DefaultFavourite
		/// </summary>
		public short DefaultFavourite
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).DefaultFavourite;
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).DefaultFavourite = value;
			}
		}

		/// <summary>
		/// Gets the ArgumentValue
		/// </summary>
		public string ArgumentValue
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).ArgumentValue;
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).ArgumentValue = value;
			}
		}

		/// <summary>
		/// Gets the Guid
		/// </summary>
		public string TypeGuid
		{
			get
			{
				// Guid strings are returned in upper case so they compare the same whatever casing
				// was stored.
				return ((InternalElementNode)InternalNodeProperty).TypeGuid.ToString().ToUpperInvariant();
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).TypeGuid = new Guid(value);
			}
		}

		/// <summary>
		/// Gets the VersionGuid of an element
		/// </summary>
		public string VersionGuid
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).VersionGuid.ToString().ToUpperInvariant();
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).VersionGuid = new PlcLibElementVersionId(value);
			}
		}

		/// <summary>
		/// Gets the LibGUID of an element
		/// </summary>
		public string LibGuid
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).LibGuid.ToString().ToUpperInvariant();
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).LibGuid = new Guid(value);
			}
		}

		/// <summary>
		/// Gets the TypeGuid of an element
		/// </summary>
		public Guid TypeGUID
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).TypeGuid;
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).TypeGuid = value;
			}
		}

		/// <summary>
		/// Gets the VersionGUID of an element
		/// </summary>
		public Guid VersionGUID
		{
			get
			{
				// The version id is cast to a Guid; the string form above uses its own ToString
				// instead.
				return (Guid)((InternalElementNode)InternalNodeProperty).VersionGuid;
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).VersionGuid = new PlcLibElementVersionId(value);
			}
		}

		/// <summary>
		/// Gets the LibGUID of an element
		/// </summary>
		public Guid LibGUID
		{
			get
			{
				return ((InternalElementNode)InternalNodeProperty).LibGuid;
			}
			internal set
			{
				((InternalElementNode)InternalNodeProperty).LibGuid = value;
			}
		}

		/// <summary>
		/// Get Is an Element of type instruction. <value>boolean</value>
		/// </summary>
		public bool IsInstruction
		{
			get
			{
				// Instructions and library types are told apart by the IsLibraryElement text, so
				// the same element is never both.
				return "Instruction" == ((InternalElementNode)InternalNodeProperty).IsLibraryElement;
			}
		}

		/// <summary>
		/// Get Is an Element of type Library Element. <value>boolean</value>
		/// </summary>
		public bool IsLibraryInstruction
		{
			get
			{
				return "LibType" == ((InternalElementNode)InternalNodeProperty).IsLibraryElement;
			}
		}

		public override string ToString()
		{
			return "Element=" + this.GetDisplayName().ToString();
		}
		#endregion

		#region Private Fields

		private readonly InternalElementPLCSpezifica m_InternalElementPLCSpezifica;
		private readonly InternalElementLangSpezifica m_InternalElementLangSpezifica;
		private LCSFilterResults m_DisplayState;  //Display state during filtering

		#endregion
	}
}
