using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum LibraryObjectAttributes : byte
   {
      None = 0x00,
      LibraryObject_TypeGuid = 0x01,
      LibraryObject_VersionGuid = 0x02,

      /// <summary>
      /// 0x01 | 0x02 = 0x03.
      /// </summary>
      LibraryObject_Attributes = LibraryObject_TypeGuid | LibraryObject_VersionGuid,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      TypeGuid = LibraryObject_TypeGuid,
      TypeGuidChanged = LibraryObject_TypeGuid,
      VersionGuid = LibraryObject_VersionGuid,
      VersionGuidChanged = LibraryObject_VersionGuid,
   }
}
