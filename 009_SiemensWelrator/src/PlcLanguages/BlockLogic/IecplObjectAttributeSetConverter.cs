/*
 * Translates between three views of an IecplObject change: attribute-set id plus attribute name,
 * relation id, and IecplProperty. The constructor resolves each attribute-set and relation id once
 * from the meta info. ConvertToProperty then classifies an incoming attribute change, and
 * ConvertToChangeType and RelationsAsProperties classify relation changes. ConvertToProperties and
 * ConvertToRelations work the other way, turning requested properties or change flags into the
 * attribute names and relation ids to subscribe to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	// Provides conversions for IecplObject specific attribute sets, relations and "properties" (="group of changes")
	internal class IecplObjectAttributeSetConverter
	{
		#region Fields
		/// <summary>
		/// Attribute-set ids resolved once in the constructor and fixed for the converter's life;
		/// ConvertToProperty compares incoming change set ids with them, and ConvertToProperties
		/// uses them as dictionary keys.
		/// </summary>
		private readonly int m_ICoreAttributesTypeId;

		private readonly int m_ITimestampDataTypeId;
		private readonly int m_IGeneralBlockSourceDataTypeId;
		private readonly int m_IFailSafeTypeId;
		private readonly int m_ExpandoInformationDataTypeId;
		private readonly int m_IUnitElementAttributesTypeId;

		private readonly int m_MakeDataId;
		private readonly int m_NamespaceElementAttributesTypeId;
		#endregion


		#region Properties
		/// <summary>
		/// Relation ids whose link changes are reported as property changes; ProcessIecplLinkChange
		/// in IecplConverter checks this map first and returns there, so these relations never
		/// produce attach or detach entries.
		/// </summary>
		public IDictionary<int,IecplProperty> RelationsAsProperties { get; }
		public IObjectTypeInfo[] PrimaryObjectTypes { get; }

		/// <summary>
		/// Relation id of the core object comment; it stands for the Title property both in
		/// RelationsAsProperties and in the relation-based conversions.
		/// </summary>
		public int CoreAttributesCommentRelationId { get; }
		#endregion


		public IecplObjectAttributeSetConverter(IMetaInfo metaInfo, IObjectTypeInfo[] objectTypeInfos)
		{
			PrimaryObjectTypes = objectTypeInfos;

			m_ICoreAttributesTypeId = (int)metaInfo.GetAttributeSet(typeof(ICoreAttributes).FullName).Id;
			m_ITimestampDataTypeId = (int)metaInfo.GetAttributeSet(typeof(ITimestampData).FullName).Id;
			m_IGeneralBlockSourceDataTypeId = (int) metaInfo.GetAttributeSet(typeof (IGeneralBlockSourceData).FullName).Id;
			m_IFailSafeTypeId = (int) metaInfo.GetAttributeSet(typeof (IFailSafe).FullName).Id;
			CoreAttributesCommentRelationId = (int) metaInfo.GetRelation("Siemens.Automation.ObjectFrame.CoreObject.Comment").Id;
			m_ExpandoInformationDataTypeId = (int) metaInfo.GetAttributeSet(typeof (IExpandoInformationData).FullName).Id;
			m_MakeDataId = (int) metaInfo.GetAttributeSet(typeof (IMakeData).FullName).Id;

			// Both entries must agree with ConvertToChangeType, ConvertToPropertyName(int) and
			// ConvertToRelations, which test the same two relation ids separately.
			RelationsAsProperties = new Dictionary<int, IecplProperty>
				{
					{(int)GeneralBlockSourceData.BlockComment, IecplProperty.Comment},
					{CoreAttributesCommentRelationId, IecplProperty.Title}
				};

			m_IUnitElementAttributesTypeId = (int) metaInfo.GetAttributeSet(typeof (IUnitElementAttributes).FullName).Id;

			m_NamespaceElementAttributesTypeId = (int) metaInfo.GetAttributeSet(typeof (INamespaceElementAttributes).FullName).Id;
		}


		public IecplProperty ConvertToProperty(ISafeAttributeChange attributeChange)
		{
			// The set id chooses which name table applies, so one attribute name can map
			// differently: Comment in the general block source data set gives Comment, while
			// Comment in the core attributes set gives Title.
			AttributeSetId setId = attributeChange.AttributeSetInfo.Id;
			string name = attributeChange.AttributeName;

			if (setId==m_IGeneralBlockSourceDataTypeId)
			{
				switch (name)
				{
					// Number and BlockType both give Address, so a change to either one is seen as
					// an address change.
					case "Number":
					case "BlockType":
						return IecplProperty.Address;
					case "AutoNumber":
						return IecplProperty.AutoNumber;
					case "BlockLanguage":
						return IecplProperty.Language;
					case "Comment":
						return IecplProperty.Comment;
					case "CreationId":
						return IecplProperty.CreationId;
					case "OnlySymbolicAccess":
						return IecplProperty.OnlySymbolicAccess;
					case "CompileArtifacts":
						return IecplProperty.CompileArtifacts;
					default:
						break;
				}
			}
			else if (setId == m_ITimestampDataTypeId)
			{
				switch (name)
				{
					case "InterfaceModified":
						return IecplProperty.InterfaceModified;
					case "StructureModified":
						return IecplProperty.StructureModified;
					case "CodeModified":
						return IecplProperty.CodeModified;
					case "LoadRelevantModified":
						return IecplProperty.LoadRelevantModified;
					default:
						break;
				}
			}
			else if (setId == m_ICoreAttributesTypeId)
			{
				switch (name)
				{
					case "Comment":
						return IecplProperty.Title;
					case "Name":
						return IecplProperty.Name;
					case "Protection":
						return IecplProperty.Protection;
					default:
						break;
				}
			}
			else if (setId == m_IFailSafeTypeId)
			{
				switch (name)
				{
					case "HasFailsafeIntent":
						return IecplProperty.HasFailsafeIntent;
					case "IsFailSafe":
						return IecplProperty.IsFailSafe;
					default:
						break;
				}
			}
			else if (setId == m_ExpandoInformationDataTypeId)
			{
				// Every attribute of the expando set other than CompilerSettings falls into
				// Expando, so this branch never reaches the Other fallback.
				if (name == "CompilerSettings")
					return IecplProperty.CompilerSettings;
				else
					return IecplProperty.Expando;
			}
			else if (setId == m_IUnitElementAttributesTypeId)
			{
				if (name == "ElementAccess")
					return IecplProperty.UnitAccess;
			}
			else if (setId == m_MakeDataId)
			{
				if (name == "OffsetsValid")
					return IecplProperty.MakeDataOffsetsValid;
			}
			else if (setId == m_NamespaceElementAttributesTypeId)
			{
				if (name == "HasNamespace")
					return IecplProperty.HasNamespace;
			}

			// Reached for an unknown set id or for an unlisted name in a known set, for example a
			// core attribute other than Comment, Name or Protection.
			return IecplProperty.Other;
		}


		public IecplProperty ConvertToChangeType(int relationId)
		{
			// Only the two relations of RelationsAsProperties are recognised; any other id gives
			// None rather than Other.
			if (relationId == (int) GeneralBlockSourceData.BlockComment)
				return IecplProperty.Comment;
			if (relationId == CoreAttributesCommentRelationId)
				return IecplProperty.Title;
			return IecplProperty.None;
		}


		/// <summary>
		/// The flags are first turned into IecplProperty values by ConvertToPropertyIds and then
		/// mapped like any other property list.
		/// </summary>
		public IDictionary<int, IList<string>> ConvertToProperties(IecplObjectChangeTypes changes)
		{
			return ConvertToProperties(IecplProperty.ConvertToPropertyIds(changes));
		}


		public IDictionary<int, IList<string>> ConvertToProperties(IecplNotificationDescriptor descriptor)
		{
			// Cast throws InvalidCastException during enumeration if any property description is
			// not an IecplProperty, so descriptors passed here must hold only IecplProperty
			// values.
			return ConvertToProperties(descriptor.Properties.Cast<IecplProperty>());
		}


		public string ConvertToPropertyName(int attributeSetTypeId, string attributeName)
		{
			// Renames apply only to the general block source data set and to the core Comment
			// attribute; every other name is returned unchanged.
			if (attributeSetTypeId == m_IGeneralBlockSourceDataTypeId)
			{
				switch (attributeName)
				{
					case "Number":
					case "BlockType":
						return "Address";
					case "DosType":
						return "Address";
					case "BlockLanguage":
						return "Language";
					default:
						break;
				}
			}
			else if (attributeSetTypeId == m_ICoreAttributesTypeId && attributeName == "Comment")
			{
				return "Titel";
			}

			return attributeName;
		}


		public string ConvertToPropertyName(int relationId)
		{
			// Names only the two relations that act as properties; any other relation gives an
			// empty string.
			if (relationId == (int)GeneralBlockSourceData.BlockComment)
				return "Comment";
			if (relationId == CoreAttributesCommentRelationId)
			{
				return "Title";
			}
			return string.Empty;
		}


		public IEnumerable<int> ConvertToRelations(IecplObjectChangeTypes changesOfInterest)
		{
			var relationIds = new List<int>();

			// Each flag is tested on its own bit, so Comment and Title together yield both ids,
			// block comment first; with no matching flag the list is empty.
			if ((changesOfInterest & IecplObjectChangeTypes.Comment) != 0)
			{
				relationIds.Add((int)GeneralBlockSourceData.BlockComment);
			}

			if ((changesOfInterest & IecplObjectChangeTypes.Title) != 0)
			{
				relationIds.Add(CoreAttributesCommentRelationId);
			}

			return relationIds;
		}


		#region Local Member

		private IDictionary<int, IList<string>> ConvertToProperties(IEnumerable<IecplProperty> propertyIds)
		{
			// Groups attribute names by attribute-set id. For example, Title, Name and Address
			// give core attributes: [Comment, Name] and general block source data: [Number,
			// BlockType]. Names are not deduplicated, so a property listed twice adds its name
			// twice.
			var properties = new Dictionary<int, IList<string>>();

			foreach (IecplProperty propertyId in propertyIds)
			{
				switch (propertyId.Id)
				{
					case IecplProperty.Is.Title:
						AddPropertyNames(properties, m_ICoreAttributesTypeId, "Comment");
						break;

					case IecplProperty.Is.Name:
						AddPropertyNames(properties, m_ICoreAttributesTypeId, "Name");
						break;

					case IecplProperty.Is.Protection:
						AddPropertyNames(properties, m_ICoreAttributesTypeId, "Protection");
						break;

					case IecplProperty.Is.Comment:
						AddPropertyNames(properties, m_IGeneralBlockSourceDataTypeId, "Comment");
						break;

					case IecplProperty.Is.Language:
						AddPropertyNames(properties, m_IGeneralBlockSourceDataTypeId, "BlockLanguage");
						break;

					case IecplProperty.Is.Address:
						AddPropertyNames(properties, m_IGeneralBlockSourceDataTypeId, "Number", "BlockType");
						break;

					case IecplProperty.Is.AutoNumber:
						AddPropertyNames(properties, m_IGeneralBlockSourceDataTypeId, "AutoNumber");
						break;

                    case IecplProperty.Is.CompileArtifacts:
                        AddPropertyNames(properties, m_IGeneralBlockSourceDataTypeId, "CompileArtifacts");
                        break;

					case IecplProperty.Is.CreationId:
						AddPropertyNames(properties, m_IGeneralBlockSourceDataTypeId, "CreationId");
						break;

					case IecplProperty.Is.OnlySymbolicAccess:
						AddPropertyNames(properties, m_IGeneralBlockSourceDataTypeId, "OnlySymbolicAccess");
						break;

					case IecplProperty.Is.InterfaceModified:
						AddPropertyNames(properties, m_ITimestampDataTypeId, "InterfaceModified");
						break;

					case IecplProperty.Is.StructureModified:
						AddPropertyNames(properties, m_ITimestampDataTypeId, "StructureModified");
						break;

					case IecplProperty.Is.CodeModified:
						AddPropertyNames(properties, m_ITimestampDataTypeId, "CodeModified");
						break;

					case IecplProperty.Is.LoadRelevantModified:
						AddPropertyNames(properties, m_ITimestampDataTypeId, "LoadRelevantModified");
						break;

					case IecplProperty.Is.IsFailSafe:
						AddPropertyNames(properties, m_IFailSafeTypeId, "IsFailSafe");
						break;

					case IecplProperty.Is.HasFailsafeIntent:
						AddPropertyNames(properties, m_IFailSafeTypeId, "HasFailsafeIntent");
						break;

					case IecplProperty.Is.CompilerSettings:
						AddPropertyNames(properties, m_ExpandoInformationDataTypeId, "CompilerSettings");
						break;

					case IecplProperty.Is.Expando:
						AddPropertyNames(properties, m_ExpandoInformationDataTypeId, string.Empty);
						break;

					case IecplProperty.Is.UnitAccess:
						AddPropertyNames(properties, m_IUnitElementAttributesTypeId, "ElementAccess");
						break;

					case IecplProperty.Is.MakeDataOffsetsValid:
						AddPropertyNames(properties, m_MakeDataId, "OffsetsValid");
						break;

					case IecplProperty.Is.HasNamespace:
						AddPropertyNames(properties, m_NamespaceElementAttributesTypeId, "HasNamespace");
						break;

					// Other is keyed by set id 0 rather than by a resolved attribute set.
					case IecplProperty.Is.Other:
						AddPropertyNames(properties, 0, string.Empty);
						break;

					default:
						// Any property id without a case here throws, so a new IecplProperty needs
						// a case before it can be subscribed.
						throw new ArgumentOutOfRangeException("propertyIds", "Some new IecplObject.Property value exists.");
				}
			}

			return properties;
		}


		private void AddPropertyNames(Dictionary<int, IList<string>> properties, int attributeSetTypeId, params string[] propertyNamesToAdd)
		{
			IList<string> propertyNames;

			// The list for a set id is created on first use and then shared by every later
			// property of the same set.
			if (!properties.TryGetValue(attributeSetTypeId, out propertyNames))
			{
				propertyNames = new List<string>();
				properties.Add(attributeSetTypeId, propertyNames);
			}

			foreach (string propertyNameToAdd in propertyNamesToAdd)
			{
				propertyNames.Add(propertyNameToAdd);
			}
		}
		#endregion
	}
}
