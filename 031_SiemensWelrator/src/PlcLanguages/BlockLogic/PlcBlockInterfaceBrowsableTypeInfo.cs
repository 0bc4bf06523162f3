/*
 * Describes the block interface browsable node with the minimum the browsing layer asks for. The
 * type name is the class name, and there are no base types. The name attribute is the same fixed
 * text the node hashes in its id. Icon and localized names throw NotSupportedException.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class PlcBlockInterfaceBrowsableTypeInfo : IBrowsableTypeInfo
  {
    string IBrowsableTypeInfo.TypeName
    {
      get
      {
        return nameof (PlcBlockInterfaceBrowsableTypeInfo);
      }
    }

    IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
    {
      return new IBrowsableTypeInfo[0];
    }

    ImageResource IBrowsableTypeInfo.GetIcon()
    {
      throw new NotSupportedException();
    }

    MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(
      string attributeName)
    {
      throw new NotSupportedException();
    }

    MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(
      bool plural)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Must stay equal to PlcBlockInterfaceBrowsable.ElementName.
    /// </summary>
    string IBrowsableTypeInfo.GetNameOfNameAttribute()
    {
      return "PlcBlockInterfaceBrowsableTypeInfoMember";
    }
  }
}
