/*
 * Converts a Reference element between Openness XML, this object, and identifier data. The element
 * carries an optional UId attribute and an Access child. Fill builds it from ident data, Export
 * writes the Reference element with its attributes and access, and Import reads the attributes and
 * then the Access using logic chosen by schema version. Create turns it back into an IIdentDataEOM
 * through the dependency's ident data factory.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	/// <summary>
	/// Reference class
	/// </summary>
	public class ReferenceOpns
	{
		/// <summary>
		/// Access property
		/// </summary>
		public AccessOpns Access { get; set; }

		/// <summary>
		/// indicates whether Access property is defined
		/// </summary>
		public bool IsAccessDefined { get; set; }

		/// <summary>
		/// Reference attributes 
		/// </summary>
		public ReferenceAttributesOpns Attributes { get; set; }

		internal static ReferenceOpns Fill(
			CreateDependency dependency,
			int identUid,
			ref int current,
			IIdentDataEOM identData)
		{

			var referenceOpns = new ReferenceOpns();

			// An identUid of 0 leaves the UId undefined, as ReferenceAttributesOpns.Fill treats
			// zero as absent.
			referenceOpns.Attributes = ReferenceAttributesOpns.Fill(identUid);

			// current is passed by reference to AccessOpns.Fill. IsAccessDefined is set only when
			// that call returns an object.
			referenceOpns.Access = AccessOpns.Fill(dependency, 0, identData, ref current, null);
			if (referenceOpns.Access != null )
			{
				referenceOpns.IsAccessDefined = true;
			}

			return referenceOpns;
		}

		public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, ReferenceOpns referenceOpns, ProgrammingLanguage language)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			xmlWriter.WriteStartElement("Reference");

			ReferenceAttributesOpns.Export(xmlWriter, referenceOpns, language);

			if (referenceOpns.IsAccessDefined)
			{
				// Before export, the Access's language is overwritten with the language being
				// exported.
				referenceOpns.Access.Language = language;
				referenceOpns.Access.Export(xmlWriter, flags);
			}

			xmlWriter.WriteEndElement();
		}

		public static ReferenceOpns Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId , int accessCount)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			var referenceOpns = new ReferenceOpns();

			referenceOpns.Attributes = ReferenceAttributesOpns.Import(xmlReader, parentUId);
			// After the attributes are read, Read moves to the first child, where the Access is
			// built.
			xmlReader.Read();

			ICalculateInterface impl = new OtherLanguageAccessLogicV15();
			// The V15 access logic is the default, and V14SP1 logic is used when IsSchemaVersionV1
			// reports the old schema.
			if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
				impl = new OtherLanguageAccessLogicV14SP1();

			if (referenceOpns.Attributes.IsUIdDefined)
			{
				// A defined UId replaces parentUId for the Access, so a reference with UId 21
				// passes "21" down instead of the caller's id.
				parentUId = referenceOpns.Attributes.UId.ToString(); 
			}

			referenceOpns.Access = new AccessOpns(impl, xmlReader, language, parentUId, accessCount);
			// A constructor result is never null, so after Import IsAccessDefined is always true.
			if (referenceOpns.Access != null)
			{
				referenceOpns.IsAccessDefined = true;
			}

			return referenceOpns;
		}

		internal static IIdentDataEOM Create(ReferenceOpns referenceOpns, CreateParameters createParams, ProgrammingLanguage language)
		{
			// For STL, a UId on the reference is rejected with a NotSupportedTagOrAttribute
			// message naming "UId" and the UId value. For other languages, the UId becomes both
			// Uid and ParentUid of createParams.
			if (referenceOpns.Attributes.IsUIdDefined)
			{
				if (language == ProgrammingLanguage.STL)
				{		
					createParams.ParentUid = referenceOpns.Attributes.UId.ToString();
					throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTagOrAttribute", (MultilingualText)"UId", (MultilingualText)createParams.ParentUid);
				}			
				createParams.Uid = referenceOpns.Attributes.UId;
				createParams.ParentUid = createParams.Uid.ToString();
			}

			if (referenceOpns.IsAccessDefined)
			{
				IIdentDataEOM identDataEom = null;
				var createParam = new CreateParameters();
				createParam.Dependency = createParams.Dependency;
				createParam.IsIndexCreating = createParams.IsIndexCreating;
				createParam.IsSetOperandType = createParams.IsSetOperandType;
				createParam.ActPosition = createParams.ActPosition;
				createParam.CommentList = createParams.CommentList;
				createParam.ParentUid = createParams.ParentUid;

				if (language == ProgrammingLanguage.STL)
				{
					// For STL, the Access's own UId is marked undefined and dropped instead of
					// being rejected like the reference's UId.
					referenceOpns.Access.Attributes.IsUIdDefined = false;
				}

				var eomRepresentation = AccessOpns.Create(referenceOpns.Access, createParams, language);
				// If the factory cannot build reference data from the created access, a
				// NothingIsImported feedback is raised with the current ParentUid.
				if (!createParams.Dependency.FactoryForIdentData.TryCreateReferenceData(eomRepresentation, out identDataEom))
				{
					throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", (MultilingualText)string.Empty, (MultilingualText)createParams.ParentUid);
				}
				return identDataEom;
			}
			// A reference without an Access yields null.
			return null;
		}
	}
}
