/*
 * Holds the description of one interface parameter of a library element, built either from a raw
 * LibParameter record or by copying another ILibraryParameterInfoInternal. The record-based
 * constructor converts flags, section and type and derives IsConnectable, IsEdgeDriven, IsRequired
 * and IsVisibleInEditor, while the copy constructor takes those derived values as they stand.
 * Comment resolves the parameter's comment text on demand through the owning instruction: it picks
 * an online or offline lookup of the project library type, indexes that type's linked comment
 * collection by UiCommentId and reads the context's default language. WriteXml emits the parameter
 * as a single Parameter element.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using Model = Siemens.Welrator.Lang.Model;
using InterfaceFlags = Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	///<summary>
	///Contains all necessary information of an interface parameter of a library element.
	///</summary>
	public class LibraryParameterInfo : ILibraryParameterInfoPrivate, ILibraryParameterInfoInternal, ILibraryParameterInfo
	{
		/// <summary>
		/// Owning instruction; Comment and both library type lookups reach the ident manager, the
		/// linked library proxy and the library element services through it.
		/// </summary>
		readonly IInstructionPrivate m_Instruction;

		internal LibraryParameterInfo(LibParameter libParaInfoDat, IInstructionPrivate instruction)
		{
			InterfaceFlags                 = libParaInfoDat.Flags.ToInterfaceFlags();
			Name                           = libParaInfoDat.Name;
			Section                        = libParaInfoDat.Section.ToInterfaceSection();
			TemplateReferenceCardinality   = libParaInfoDat.Cardinality;
			TemplateReferenceType          = libParaInfoDat.TemplateReference;
			Type                           = SplTypes.GetCompatibilityWrapperFactory().CreateType(libParaInfoDat.Type.ToTypeClass(),(uint) libParaInfoDat.UsedRID,libParaInfoDat.TypeName);
			UiCommentId                    = libParaInfoDat.UICommentId;
			PayLoadBools                   = libParaInfoDat.UsedPayLoadBool;
			PayLoadInts                    = libParaInfoDat.UsedPayLoadInt;
			PayLoadStrings                 = libParaInfoDat.UsedPayLoadString;
			m_Instruction                  = instruction;

			// Derived flags are computed from the already converted values: every section other
			// than Static can be connected, and a parameter counts as edge driven when either the
			// falling or the rising edge flag is set.
			IsConnectable                  = Section != Section.Static;
			IsEdgeDriven                   = InterfaceFlags.HasFlag(InterfaceFlags.EdgeFalling) || InterfaceFlags.HasFlag(InterfaceFlags.EdgeRising);
			IsRequired                     = InterfaceFlags.HasFlag(InterfaceFlags.IsMandatory);
			IsVisibleInEditor              = InterfaceFlags.HasFlag(InterfaceFlags.IsVisibleInEditor);
		}

		/// <summary>
		/// The derived booleans are copied from the source rather than recomputed from its flags
		/// and section, so they keep whatever the source reported.
		/// </summary>
		internal LibraryParameterInfo(ILibraryParameterInfoInternal libraryParameterInfo, IInstructionPrivate instruction)
		{
			if (libraryParameterInfo == null)
				throw new ArgumentNullException("libraryParameterInfo");

			InterfaceFlags                 = libraryParameterInfo.InterfaceFlags;
			Name                           = libraryParameterInfo.Name;
			Section                        = libraryParameterInfo.Section;
			TemplateReferenceCardinality   = libraryParameterInfo.TemplateReferenceCardinality;
			TemplateReferenceType          = libraryParameterInfo.TemplateReferenceType;
			Type                           = libraryParameterInfo.Type;
			// UiCommentId exists only on the private interface; a source that does not implement
			// it yields 0, not -1, so Comment still attempts a lookup for such a copy.
			UiCommentId                    = (libraryParameterInfo as ILibraryParameterInfoPrivate)?.UiCommentId ?? 0;
			PayLoadBools                   = libraryParameterInfo.PayLoadBools;
			PayLoadInts                    = libraryParameterInfo.PayLoadInts;
			PayLoadStrings                 = libraryParameterInfo.PayLoadStrings;

			IsConnectable                  = libraryParameterInfo.IsConnectable;
			IsEdgeDriven                   = libraryParameterInfo.IsEdgeDriven;
			IsRequired                     = libraryParameterInfo.IsRequired;
			IsVisibleInEditor              = libraryParameterInfo.IsVisibleInEditor;

			m_Instruction                  = instruction;
		}

		#region ILibraryParameterInfoInternal Members

		public InterfaceFlags            InterfaceFlags               { get; }
		public bool                      IsConnectable                { get; }
		public bool                      IsEdgeDriven                 { get; }
		public bool                      IsRequired                   { get; }
		public bool                      IsVisibleInEditor            { get; }
		/// <summary>
		/// Name, the template reference data and Type have internal setters so code in this
		/// assembly can adjust them after construction; the remaining members are fixed by the
		/// constructor.
		/// </summary>
		public string                    Name                         { get; internal set; }
		public Section                   Section                      { get; }
		public string                    TemplateReferenceCardinality { get; internal set; }

		public string                    TemplateReferenceType        { get; internal set; }

		public ISplSwType                Type                         { get; internal set; }

		/// <summary>
		/// Computed on every read, with no caching.
		/// </summary>
		public string                    Comment
		{
			get
			{
				// -1 marks a parameter without a comment and gives null, whereas a failed library
				// type lookup below gives an empty string, so callers can tell the two cases
				// apart.
				if (UiCommentId == -1)
					return null;

				ICoreObject projectLibraryType;
				// Online the type comes from the library element services, offline from the
				// library proxy linked to the instruction.
				if (m_Instruction.BaseIdentManagerPrivate.HasOnlineParent)
				{
					if (!TryGetProjectLibraryTypeOnline(out projectLibraryType))
						return string.Empty;
				}
				else
				{
					if (!TryGetProjectLibraryTypeOffline(out projectLibraryType))
						return string.Empty;
				}
				// The entry is taken from the linked comments collection by UiCommentId before the
				// collection is disposed; its text is then read in the external context's default
				// language, and a missing translation gives an empty string.
				var commentsCollection = projectLibraryType.GetLinkedObjects(Lang.Model.Blocks.IECPLInstructionData.GenericInterfaceComments);
				var commentReference = (ICoreText)commentsCollection[UiCommentId];
				commentsCollection.Dispose();
				return commentReference[m_Instruction.BaseIdentManagerPrivate.ExternalContext.ContextObject.Context.DefaultLanguage] ??
				       string.Empty;
			}
		}

		/// <summary>
		/// Succeeds only when the instruction has a linked library proxy that is not a TRef and is
		/// neither deleted nor being deleted; the type is then the first object the proxy is
		/// derived from.
		/// </summary>
		internal bool TryGetProjectLibraryTypeOffline(out ICoreObject projectLibraryType)
		{
			projectLibraryType = null;
			var projectLibraryTypeProxy = m_Instruction.GetLinkedLibraryProxy();

			if (projectLibraryTypeProxy == null ||
			    projectLibraryTypeProxy.IsTRef || projectLibraryTypeProxy.IsDeleted || projectLibraryTypeProxy.IsDeleting)
				return false;

			using (var typeCollection = projectLibraryTypeProxy.GetLinkedObjects("Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom",
				GetLinkedObjectsFlags.DependencyPropertyReference))
			{
				// A usable proxy without any derived-from link throws instead of returning false,
				// unlike the missing or deleted proxy cases above.
				if (typeCollection == null || typeCollection.Count == 0)
					throw new InvalidOperationException("projectLibraryTargetProxys linked projectLibraryType could't be found");

				projectLibraryType = typeCollection[0];
			}

			return true;
		}

		/// <summary>
		/// Fails only when the library element services report no PLC type; otherwise that
		/// element's core object is handed out.
		/// </summary>
		bool TryGetProjectLibraryTypeOnline(out ICoreObject projectLibraryType)
		{
			var lpiLibElement = m_Instruction.LibElementServices.GetPlcType();
			if (lpiLibElement == null)
			{
				projectLibraryType = null;
				return false;
			}

			projectLibraryType = lpiLibElement.CoreObject;
			return true;
		}

		public void GetStartIndex(out string realName, out int startIndex)
		{
			PLCLibraryUtilities.GetStartIndex(Name, out realName, out startIndex);
		}

		#endregion

		/// <summary>
		/// Writes one Parameter element with Name, Section, the type class and InterfaceFlags;
		/// TemplateReference is added only for user-defined types and TemplateCardinality only when
		/// it is non-empty, so a reader must treat both as optional.
		/// </summary>
		internal void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Parameter");
			writer.WriteAttributeString("Name", Name);
			writer.WriteAttributeString("Section", Section.ToString());
			writer.WriteAttributeString("Type", Type.TypeClass.ToString());

			if(Type.TypeClass == TypeClass.UserDefined)
				writer.WriteAttributeString("TemplateReference", TemplateReferenceType);

			if (!TemplateReferenceCardinality.IsNullOrEmpty())
				writer.WriteAttributeString("TemplateCardinality", TemplateReferenceCardinality);

			writer.WriteAttributeString("InterfaceFlags", InterfaceFlags.ToString());
			writer.WriteEndElement();
		}

		#region ILibraryParameterInfoPrivate Members

		/// <summary>
		/// Payload arrays are passed through unchanged from the source record or parameter info.
		/// </summary>
		public ArrayOfPayLoadBool   PayLoadBools    { get; }
		public ArrayOfPayLoadInt    PayLoadInts     { get; }
		public ArrayOfPayLoadString PayLoadStrings  { get; }	
		public int                  UiCommentId     { get; }

		#endregion
	}
}
