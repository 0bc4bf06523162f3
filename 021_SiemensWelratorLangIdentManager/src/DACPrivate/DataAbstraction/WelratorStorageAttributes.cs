using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   /// <summary>
   /// The attributes of a stored ident that are marked dirty when they change; AnyAttributeChanged
   /// is the union of all of them.
   /// </summary>
   [Flags]
   internal enum WelratorStorageAttributes : uint
   {
      None = 0x00000,
      AbsOffset = 0x00001,
      AccessModifier = 0x00002,
      AccessObjects = 0x00004,
      AccessedArea = 0x00008,
      Accessibility = 0x00010,
      ChecksumBasedLock = 0x00020,
      DeactivationReason = 0x00040,
      HardConfigReference = 0x00080,
      IdPath = 0x00100,
      IsReadOnly = 0x00200,
      IsSymbolicOnly = 0x00400,
      LockReason = 0x00800,
      Retentivity = 0x01000,
      StorageDimension = 0x02000,
      UdtBitOffsetRelevance = 0x04000,
      VariantOffsetRelevance = 0x08000,

      AnyAttributeChanged = AbsOffset | AccessModifier | AccessObjects | AccessedArea | Accessibility | ChecksumBasedLock
                            | DeactivationReason | HardConfigReference | IdPath | IsReadOnly | IsSymbolicOnly | LockReason
                            | Retentivity | StorageDimension | UdtBitOffsetRelevance | VariantOffsetRelevance
   }
}
