using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// The result code of an access lookup.
   /// </summary>
   [PublicUse]
   public enum AccessLookupResult : byte
   {
      /// <summary>
      /// The access is not available.
      /// </summary>
      NotAvailable = 0,

      /// <summary>
      /// The access was not found.
      /// </summary>
      NotFound = 1,

      /// <summary>
      /// The access is out of range.
      /// </summary>
      OutOfRange = 2,

      /// <summary>
      /// The access was found.
      /// </summary>
      Ok = 3,

      /// <summary>
      /// The access covers the whole block.
      /// </summary>
      Ok_WholeBlock = 4,

      /// <summary>
      /// The access points inside a member.
      /// </summary>
      InsideMember = 5,
        /// <summary>The lowest state that names a member (its users compare states against it).</summary>
        NormalMatch = Ok,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FullyResolved = 6,
        FirstRead = 7,
   }
}
