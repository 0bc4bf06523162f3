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
      Document = Set,
      // Members the PLC languages name that this copy lacked (values follow the last one). The comment manager
      // tests Declaration (the comment set in this declaration) and External (the one
      // inherited from the external type or source block): they are Set and Inherited, and All is Any. Members the
      // callers pass for a member's own comment are Set, for its inherited one Inherited, for both Any.
      All = Any,
      Comment = Set,
      DataType = Inherited,
      Declaration = Set,
      Default = 9,
      Element = Set,
      Enhanced_Comment = Any,
      External = Inherited,
      InterfaceMember = 13,
      LocalComment = Set,
      Member = Set,
      Operand = Set,
      Original = 17,
      Public = Set,
      Self = Set,
      Source = Set,
      DesignTime = Set,
      Projekt = 21,
   }
}
