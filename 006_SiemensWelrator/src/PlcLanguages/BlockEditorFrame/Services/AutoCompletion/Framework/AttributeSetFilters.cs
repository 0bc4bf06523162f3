/*
 * Exposes the meta-model attributes that auto-completion filters can test, grouped in nested
 * static classes that follow the groups of AttributeSets. Every member is an expression-bodied
 * property, so it calls the AutoCompletionFilter factory on each read rather than holding a stored
 * filter. Most text attributes go through StringAttribute and yield an
 * AutoCompletionStringAttribute. The rest use the generic Attribute<T>, typed by the value type:
 * an enum, int, bool, string or CoreBlob.
 */
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
	internal static class AttributeSetFilters
	{
		/// <summary>
		/// Name and Subtype filter as text, and Protection as a ProtectionMode value.
		/// </summary>
		public static class CoreAttributes
		{
			public static AutoCompletionFilter.AutoCompletionStringAttribute Name => AutoCompletionFilter.StringAttribute(AttributeSets.CoreAttributes.NameAttribute);

			public static AutoCompletionFilter.AutoCompletionAttribute<ProtectionMode> Protection => AutoCompletionFilter.Attribute<ProtectionMode>(AttributeSets.CoreAttributes.ProtectionAttribute);

			public static AutoCompletionFilter.AutoCompletionStringAttribute Subtype => AutoCompletionFilter.StringAttribute(AttributeSets.CoreAttributes.SubtypeAttribute);
		}

		/// <summary>
		/// BlockAttributes and UserDataTypeAttributes both name a member SplNamespace, but each
		/// reads a different property set, so the two filters are not interchangeable.
		/// </summary>
		public static class BlockAttributes
		{
			public static AutoCompletionFilter.AutoCompletionStringAttribute SplNamespace => AutoCompletionFilter.StringAttribute(AttributeSets.BlockProperties.SplNamespace);
		}

		public static class UserDataTypeAttributes
		{
			public static AutoCompletionFilter.AutoCompletionStringAttribute SplNamespace => AutoCompletionFilter.StringAttribute(AttributeSets.UserDataTypeProperties.SplNamespace);
		}

		/// <summary>
		/// The tag's logical address filters as text.
		/// </summary>
		public static class TagAddress
		{
			public static AutoCompletionFilter.AutoCompletionStringAttribute LogicalAddress => AutoCompletionFilter.StringAttribute(AttributeSets.TagAddress.LogicalAddressAttribute);
		}

		/// <summary>
		/// Number filters as an int and DosType and BlockLanguage as enums, so filter values
		/// compare as typed values, not as text.
		/// </summary>
		public static class GeneralBlockData
		{
			public static AutoCompletionFilter.AutoCompletionAttribute<Siemens.Welrator.Lang.Model.Idents.BlockType> DosType => AutoCompletionFilter.Attribute<Siemens.Welrator.Lang.Model.Idents.BlockType>(AttributeSets.GeneralBlockData.DosTypeAttribute);

			public static AutoCompletionFilter.AutoCompletionAttribute<int> Number => AutoCompletionFilter.Attribute<int>(AttributeSets.GeneralBlockData.NumberAttribute);

			public static AutoCompletionFilter.AutoCompletionAttribute<Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage> BlockLanguage => AutoCompletionFilter.Attribute<Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage>(AttributeSets.GeneralBlockData.BlockLanguageAttribute);
		}

		/// <summary>
		/// The Of members pair a name, a block type and a number, typed as in GeneralBlockData.
		/// </summary>
		public static class GeneralDataBlockSourceData
		{
			public static AutoCompletionFilter.AutoCompletionAttribute<Siemens.Welrator.Lang.Model.Blocks.DatablockType> Type => AutoCompletionFilter.Attribute<Siemens.Welrator.Lang.Model.Blocks.DatablockType>(AttributeSets.GeneralDataBlockSourceData.TypeAttribute);

			public static AutoCompletionFilter.AutoCompletionStringAttribute OfName => AutoCompletionFilter.StringAttribute(AttributeSets.GeneralDataBlockSourceData.OfNameAttribute);

			public static AutoCompletionFilter.AutoCompletionAttribute<Siemens.Welrator.Lang.Model.Idents.BlockType> OfType => AutoCompletionFilter.Attribute<Siemens.Welrator.Lang.Model.Idents.BlockType>(AttributeSets.GeneralDataBlockSourceData.OfTypeAttribute);

			public static AutoCompletionFilter.AutoCompletionAttribute<int> OfNumber => AutoCompletionFilter.Attribute<int>(AttributeSets.GeneralDataBlockSourceData.OfNumberAttribute);

			/// <summary>
			/// Unlike the other string attributes, this one uses Attribute&lt;string&gt;, so it
			/// yields the generic filter type rather than AutoCompletionStringAttribute.
			/// </summary>
			public static AutoCompletionFilter.AutoCompletionAttribute<string> TemplateValueVersionAttribute => AutoCompletionFilter.Attribute<string>(AttributeSets.GeneralDataBlockSourceData.TemplateValueVersionAttribute);

			public static AutoCompletionFilter.AutoCompletionAttribute<CoreBlob> TemplateValuesAttribute => AutoCompletionFilter.Attribute<CoreBlob>(AttributeSets.GeneralDataBlockSourceData.TemplateValuesAttribute);

			/// <summary>
			/// Additional data block attributes are typed by their own
			/// DataBlockAdditionalAttributes type.
			/// </summary>
			public static AutoCompletionFilter.AutoCompletionAttribute<Siemens.Welrator.Lang.Model.Blocks.DataBlockAdditionalAttributes> AdditionalAttributesAttribute => AutoCompletionFilter.Attribute<Siemens.Welrator.Lang.Model.Blocks.DataBlockAdditionalAttributes>(AttributeSets.GeneralDataBlockSourceData.AdditionalAttributesAttribute);
		}

		public static class StructureItem
		{
			/// <summary>
			/// This attribute makes any use of Kind raise a compiler warning.
			/// </summary>
			[System.Obsolete("The attribute set is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static AutoCompletionFilter.AutoCompletionAttribute<ItemKind> Kind => AutoCompletionFilter.Attribute<ItemKind>(AttributeSets.StructureItem.KindAttribute);
		}

		/// <summary>
		/// Both header attributes filter as text.
		/// </summary>
		public static class PlcHeaderData
		{
			public static AutoCompletionFilter.AutoCompletionStringAttribute HeaderFamily => AutoCompletionFilter.StringAttribute(AttributeSets.PlcHeaderData.HeaderFamilyAttribute);

			public static AutoCompletionFilter.AutoCompletionStringAttribute HeaderName => AutoCompletionFilter.StringAttribute(AttributeSets.PlcHeaderData.HeaderNameAttribute);
		}

		public static class CoreExpandoAttributes
		{
            /// <summary>
            /// The failsafe hidden-from-user flag filters as a bool.
            /// </summary>
            public static class Failsafe
            {
                public static AutoCompletionFilter.AutoCompletionAttribute<bool> IsHiddenFromUser => AutoCompletionFilter.Attribute<bool>(AttributeSets.CoreExpandoAttributes.Failsafe.HiddenFromUserAttribute);
            }
        }
	}
}
