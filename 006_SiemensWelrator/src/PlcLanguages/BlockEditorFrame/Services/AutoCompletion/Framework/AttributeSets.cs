/*
 * Provides string identifiers for attributes, grouped into nested static classes by the interface
 * or type they belong to. Most identifiers are built by GetAttributeId from a type's full name and
 * a member name taken with nameof, so renaming that member on the interface changes the identifier
 * with it. The two SplNamespace values are fixed literals instead. The readonly fields of each
 * nested class are computed once, when that class is initialized.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;

using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.CommonTypeSystem;

using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.SystemTypes;
using Siemens.Welrator.Lang.Model.Blocks;

using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   /// <summary>
   /// Describes supported AttributeSets. 
   /// </summary>
   internal static class AttributeSets
   {
      /// <summary>
      /// Joins the type's namespace-qualified FullName and the attribute name with a dot. For
      /// ICoreAttributes and "Name", the result is the full name of ICoreAttributes followed by
      /// ".Name". Nothing is escaped, so a dotted attribute name stays dotted in the result.
      /// </summary>
      private static string GetAttributeId(Type type, string attribute)
      {
         return type.FullName + "." + attribute;
      }
      public static class CoreAttributes
      {
         /// <summary>
         /// nameof ties these values to the ICoreAttributes members at compile time, so a removed
         /// member stops the build instead of leaving a stale string.
         /// </summary>
         public static readonly string SubtypeAttribute = GetAttributeId(typeof(ICoreAttributes), nameof(ICoreAttributes.Subtype));
         public static readonly string NameAttribute = GetAttributeId(typeof(ICoreAttributes), nameof(ICoreAttributes.Name));
         public static readonly string ProtectionAttribute = GetAttributeId(typeof(ICoreAttributes), nameof(ICoreAttributes.Protection));
      }

      public static class BlockProperties
      {
         /// <summary>
         /// A literal rather than a GetAttributeId result, so no type or member rename changes it.
         /// </summary>
         public static readonly string SplNamespace = "PlcLanguages.BlockLogic.Block.SplNamespace";
      }

      public static class UserDataTypeProperties
      {
         /// <summary>
         /// Same pattern as BlockProperties.SplNamespace; the two literals differ only in their
         /// middle segment.
         /// </summary>
         public static readonly string SplNamespace = "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace";
      }

      public static class TagAddress
      {
         public static readonly string LogicalAddressAttribute = GetAttributeId(typeof(ITagAddress), nameof(ITagAddress.LogicalAddress));
      }

      public static class GeneralBlockData
      {
         /// <summary>
         /// The field is named DosType, but nameof makes the identifier end in ".BlockType".
         /// </summary>
         public static readonly string DosTypeAttribute = GetAttributeId(typeof(IGeneralBlockSourceData), nameof(IGeneralBlockSourceData.BlockType));
         public static readonly string NumberAttribute = GetAttributeId(typeof(IGeneralBlockSourceData), nameof(IGeneralBlockSourceData.Number));
         public static readonly string BlockLanguageAttribute = GetAttributeId(typeof(IGeneralBlockSourceData), nameof(IGeneralBlockSourceData.BlockLanguage));
      }

      public static class GeneralDataBlockSourceData
      {
         public static readonly string TypeAttribute = GetAttributeId(typeof(IGeneralDataBlockSourceData), nameof(IGeneralDataBlockSourceData.Type));
         public static readonly string OfNameAttribute = GetAttributeId(typeof(IGeneralDataBlockSourceData), nameof(IGeneralDataBlockSourceData.OfName));
         public static readonly string OfTypeAttribute = GetAttributeId(typeof(IGeneralDataBlockSourceData), nameof(IGeneralDataBlockSourceData.OfType));
         public static readonly string OfNumberAttribute = GetAttributeId(typeof(IGeneralDataBlockSourceData), nameof(IGeneralDataBlockSourceData.OfNumber));
         public static readonly string TemplateValueVersionAttribute = GetAttributeId(typeof(IGeneralDataBlockSourceData), nameof(IGeneralDataBlockSourceData.TemplateValueVersion));
         public static readonly string TemplateValuesAttribute = GetAttributeId(typeof(IGeneralDataBlockSourceData), nameof(IGeneralDataBlockSourceData.TemplateValues));
         public static readonly string AdditionalAttributesAttribute = GetAttributeId(typeof(IGeneralDataBlockSourceData), nameof(IGeneralDataBlockSourceData.AdditionalAttributes));
      }

      public static class StructureItem
      {
         /// <summary>
         /// Obsolete raises a compiler warning at every use of KindAttribute; the value is still
         /// computed like the others.
         /// </summary>
         [Obsolete("The attribute set is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
         public static readonly string KindAttribute = GetAttributeId(typeof(IStructureItem), nameof(IStructureItem.Kind));
      }

      public static class PlcHeaderData
      {
         public static readonly string HeaderFamilyAttribute = GetAttributeId(typeof(VelvoTroHeaderData), nameof(VelvoTroHeaderData.HeaderFamily));
         public static readonly string HeaderNameAttribute = GetAttributeId(typeof(VelvoTroHeaderData), nameof(VelvoTroHeaderData.HeaderName));
      }
      public static class CoreExpandoAttributes
      {
         public static class Failsafe
         {
            /// <summary>
            /// The attribute argument is an already dotted string rather than a nameof member, so
            /// the result is the full name of ICoreExpandoAttributes, a dot, and that whole string.
            /// </summary>
            public static readonly string HiddenFromUserAttribute = GetAttributeId(typeof(ICoreExpandoAttributes), "Siemens.Welrator.FPlus.FEngine.HiddenFromUser");
         }
      }
   }
}
