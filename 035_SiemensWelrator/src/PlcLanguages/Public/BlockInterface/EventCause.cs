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
      // Members the PLC languages name that this copy lacked (values follow the last one).
      Backend = 12,
      BusinessLogic = 13,
      ConstantChange = 14,
      // The member views test Creation with HasFlag: a free bit of its own (as 15 it matched NewAction and Set too).
      Creation = 0x40,
      CreationCauseGui = 16,
      DataBound = 17,
      DeltaUpdate = 18,
      Extension = 19,
      ExtensionMemoryCalculated = 20,
      FromUndo = 21,
      General = 22,
      InitChange = 23,
      InitRoot = 24,
      InterfaceUpdate = 25,
      Languages = 26,
      Load = 27,
      Member = 28,
      ModelInternal = 29,
      Modified = 30,
      NewAction = 31,
      OfflineUser = 32,
      OffsetCalculation = 33,
      OffsetsInvalidated = 34,
      OnExternalModification = 35,
      OnInternalModification = 36,
      OnUndo = 37,
      ParameterChangeBidi = 38,
      ParameterChangeOneWay = 39,
      ParameterChangeOther = 40,
      ProgramChange = 41,
      ProjectUndo = 42,
      Property = 43,
      PropertyChange = 44,
      RefreshUI = 45,
      Revert = 46,
      Set = 47,
      Structural = 48,
      Type = 49,
      Unknown = 50,
      Update = 51,
      Validate = 52,
      FormalDeclaration = 53,
      // The cause 073's block interface event source names a change of the editing language by (a value after the highest).
      SetEditingLanguage = 54,
   }
}
