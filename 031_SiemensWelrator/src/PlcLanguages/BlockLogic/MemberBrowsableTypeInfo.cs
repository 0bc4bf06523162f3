/*
 * Describes the browsable type of block interface members. It gives a fixed type name, no base
 * types, and the Name adapter key as the name attribute. The localized type name, localized
 * attribute names and icon all throw NotSupportedException, so callers must not ask for them.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   using Siemens.Automation.Basics;
   using Siemens.Automation.Basics.Browsing;
   using System;

   internal class MemberBrowsableTypeInfo : IBrowsableTypeInfo
   {
      #region IBrowsableTypeInfo Members
      string IBrowsableTypeInfo.TypeName
      {
         get { return OpennessStringDefs.BrowsableTypeName; }
      }

      /// <summary>
      /// Returns null rather than an empty array, so callers must check for null.
      /// </summary>
      IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
      {
         return null;
      }

      string IBrowsableTypeInfo.GetNameOfNameAttribute()
      {
         return OpennessStringDefs.NamePropertyAdapter;
      }

      MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
      {
         throw new NotSupportedException();
      }

      MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
      {
         throw new NotSupportedException();
      }

      ImageResource IBrowsableTypeInfo.GetIcon()
      {
         throw new NotSupportedException();
      }

      #endregion
   }
}
