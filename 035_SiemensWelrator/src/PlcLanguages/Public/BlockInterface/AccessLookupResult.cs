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
        // Members the callers name that this copy lacked: a found member is the normal match and NoMatch is NotFound, as
        // the block interface's lookup gives them (its not-found lookup, the match states ordered from NormalMatch up).
        AlignmentHole = 6,
        Ambiguous = 7,
        ArrayIndexOutOfBoundsMatch = 8,
        BadBitMatch = 9,
        BadIndirectMatch = 10,
        BadMatch = 11,
        ErrorWithOffset = 12,
        Failed = 13,
        FirstPathElementMissing = 14,
        Found = Ok,
        FoundMember = Ok,
        FullPathFound = 17,
        Invalid_AmbiguousNameAccess = 18,
        IsSimpleArray = 19,
        IsTemplate = 20,
        Match = Ok,
        MatchAcrossAggregate = 22,
        MemberFound = Ok,
        MultipleHits = 24,
        NoMatch = NotFound,
        NotPerformed = 26,
        SUCCESSFUL = Ok,
        SizeMismatch = 28,
        SoftwareError = 29,
        Success = Ok,
        // Members the callers name that this copy lacked.
        Subamounted = 31,
        FoundInMiddle = InsideMember,
        FullyResolved = 32,
        FirstRead = 33,
        Invalid = 34,
        Dereferenced = 35,
        FoundSymbolicAccess = 36,
        // A member found by its name in the view (the lookup gives the normal match for it).
        FoundMemberOnEditableLevel = Ok,
      // An address in a part of the block not instantiated (the F-compiler's (050) simple DB access check); a value after the highest.
      Uninstantiated = 37,
   }
}
