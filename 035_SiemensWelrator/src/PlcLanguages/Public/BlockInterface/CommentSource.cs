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
   }
}
