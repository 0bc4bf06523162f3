using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Specifies which member attributes are exported.
   /// </summary>
   [Flags]
   [PublicUse]
   public enum AttributeExportOption
   {
      /// <summary>
      /// No attribute is exported.
      /// </summary>
      None = 0,

      /// <summary>
      /// The value is exported.
      /// </summary>
      Value = 1,

      /// <summary>
      /// The comment is exported.
      /// </summary>
      Comment = 2,

      /// <summary>
      /// The HMI visible flag is exported.
      /// </summary>
      HmiVisible = 4,

      /// <summary>
      /// The HMI accessible flag is exported.
      /// </summary>
      HmiAccessible = 8,

      /// <summary>
      /// The set point flag is exported.
      /// </summary>
      SetPoint = 16,

      /// <summary>
      /// The offset is exported.
      /// </summary>
      Offset = 32,

      /// <summary>
      /// The user visible flag is exported.
      /// </summary>
      UserVisible = 64,

      /// <summary>
      /// The user deletable flag is exported.
      /// </summary>
      UserDeletable = 128,

      /// <summary>
      /// The user read only flag is exported.
      /// </summary>
      UserReadOnly = 256,

      /// <summary>
      /// The HMI read only flag is exported.
      /// </summary>
      HmiReadonly = 512,

      /// <summary>
      /// All attributes are exported.
      /// </summary>
      All = 1023,

      /// <summary>
      /// All user flags are exported.
      /// </summary>
      UserFlags = 448,
      // Members the PLC languages name that this copy lacked (values follow the last one). Those the exporters test as
      // bits: HmiVisibile is HmiVisible, the initial values they write are the set point, the start values the values;
      // the remanent flags have a free bit.
      HMIFlags = 1024,
      HmiVisibile = HmiVisible,
      InitialValues = SetPoint,
      RemanentFlags = 0x800,
      Start = Value,
   }
}
