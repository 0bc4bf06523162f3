using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum NamedValueIdentAttributes : byte
   {
      /// <summary>
      /// No composite value is defined here, unlike most of these enums.
      /// </summary>
      None = 0x00,
      NamedValueTypeName = 0x01,
      NamedValueTypeRefId = 0x02,
      // Members the PLC languages name that this copy lacked (values follow the last one; those the ident storage tests
      // as dirty flags have free bits of their own).
      AccessQualifier = 0x8,
      ParameterKind = 4,
   }
}
