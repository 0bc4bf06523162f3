using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Represents an EventArg that specifies what was changed on an interface memeber.
   /// </summary>
   [PublicUse]
   public interface IChangedEventArgs
   {
      /// <summary>
      /// Returns the <see cref="EventCause"/> of the change.
      /// </summary>
      EventCause EventCause { get; }

      /// <summary>
      /// Returns the <see cref="MemberProperty"/> that was changed.
      /// If this property is empty, the change type is <see cref="EventCause.Undo"/> 
      /// or <see cref="EventCause.UpdateInterface"/>.
      /// </summary>
      MemberProperty ChangedProperty { get; }

      /// <summary>
      /// Indicates a if two IMember instances were exchanged.
      /// If this property is true, clients that are caching the old member need
      /// to update their cached copy to the current member.
      /// </summary>
      bool WasRootExchanged { get; }
   }
}
