namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
   /// <summary>
   /// IPI constants.
   /// </summary>
   public static class IpiConstants
   {
      /// <summary>
      /// the member name in case of THIS.
      /// </summary>
      public static readonly string ThisMemberName = @"THIS";

      /// <summary>
      /// the member name for the Base pseudo member.
      /// </summary>
      public static readonly string BaseMemberName = @"Base";

      /// <summary>
      /// the member id of the Base pseudo member
      /// </summary>
      public static readonly int BaseMemberId = 49;

      /// <summary>
      /// language for global comments, that where in e.g. STEP 7 classic present
      /// </summary>
      public static readonly string Step7Classic_DefaultCommentLanguage = @"xx-XX";
   }
}
