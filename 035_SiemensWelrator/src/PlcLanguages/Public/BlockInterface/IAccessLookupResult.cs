using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Provides information about the lookup result, such as result (IMember), result code (OK, NotFound, NotAvailable) and
   /// MemberID that represents a valid AccessPath for the found access if no inner access are possible.
   /// </summary>
   [PublicUse]
   public interface IAccessLookupResult
   {
      /// <summary>
      /// The result code, available, not found, not available
      /// </summary>
      AccessLookupResult Result { get; }

      /// <summary>
      /// The MemberID that represents the member you wanted to find if possible, null otherwise
      /// </summary>
      MemberID MemberID { get; }
      
      /// <summary>
      /// The IMember that represents the member you wanted to find if the result code is AccessLookupResult.Ok, null otherwise
      /// 
      /// If the access was not found, but MemberID != null then you can use this MemberID to
      /// determine a valid AccessPath with IBlockInterface.Lookup.
      /// </summary>
      IMember Member { get; }
   }
}
