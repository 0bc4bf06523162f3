using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum GeneralIdentAttributes : byte
   {
      None = 0x00,
      General_LinkedChanged = 0x01,

      /// <summary>
      /// Equals 0x01.
      /// </summary>
      General_Attributes = General_LinkedChanged,
      // Members the PLC languages name that this copy lacked (values follow the last one; ParentLink, which the storage
      // tests as a flag, has a bit of its own).
      BlockChanged = 2,
      CStyle = 3,
      CoreLinkDirty = 4,
      Existence = 5,
      ExternalLink = 6,
      IdentVersionModified = 7,
      Overall = 8,
      ParentLink = 0x10,
      Reference = 10,
      Remark = 11,
      TagRef = 12,
      TimeStampCode = 13,
      UsedValue = 14,
   }
}
