using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Specifies the cause of a change on an interface member.
   /// </summary>
   [PublicUse]
   public enum EventCause : byte
   {
      /// <summary>
      /// The change was caused by an undo.
      /// </summary>
      Undo = 0,

      /// <summary>
      /// The change was caused by a property change.
      /// </summary>
      Change = 1,

      /// <summary>
      /// The change was caused by an id change.
      /// </summary>
      IdChange = 2,

      /// <summary>
      /// The change was caused by an interface update.
      /// </summary>
      UpdateInterface = 3,

      /// <summary>
      /// The change was caused by an access mode change.
      /// </summary>
      AccessMode = 4,

      /// <summary>
      /// The change was caused by a change of the extension memory.
      /// </summary>
      ExtensionMemoryChange = 5,

      /// <summary>
      /// The change was caused by a change of the editing culture.
      /// </summary>
      EditingCultureChange = 6,
      Other = 7,
      Recompile = 8,
      ApiCall = 9,
      Internal = 10,
      // A change the user made (the block interface's change events default to it).
      User = 11,
   }
}
