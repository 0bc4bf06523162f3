using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Specifies where a comment comes from.
   /// </summary>
   [Flags]
   [PublicUse]
   public enum CommentSource : ushort
   {
      /// <summary>
      /// The comment is set or inherited.
      /// </summary>
      Any = 3,

      /// <summary>
      /// The comment is set directly.
      /// </summary>
      Set = 1,

      /// <summary>
      /// The comment is inherited.
      /// </summary>
      Inherited = 2,
      Document = 4,
      // Members the PLC languages name that this copy lacked (values follow the last one; DataType and External, which
      // the comments test as bits, have free bits of their own).
      All = 5,
      Comment = 6,
      DataType = 0x40,
      Declaration = 8,
      Default = 9,
      Element = 10,
      Enhanced_Comment = 11,
      External = 0x80,
      InterfaceMember = 13,
      LocalComment = 14,
      Member = 15,
      Operand = 16,
      Original = 17,
      Public = 18,
      Self = 19,
      Source = 20,
      DesignTime = 32,
      Projekt = 21,
   }
}
