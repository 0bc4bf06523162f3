namespace Siemens.Welrator.Safety.Interface.Feedback
{
   /// <summary>
   /// Enumeration of feedback types
   /// </summary>
   public enum FeedbackType
   {
      /// <summary>
      /// Semantic check is performed after language relevant changes to update the semantic description and semantic errors for Safety Programs. 
      /// </summary>
      SemanticCheck = 0,

      /// <summary>
      /// Special CpuCompile is performed when changing block context sensitive properties.
      /// </summary>
      Compile = 1,

      /// <summary>
      /// A new type of checks will be perfomed after the call of an "Offline consistency check". This new checks ensures that the
      /// blocks in the program are within 'expected' line, as expected by FEngine.
      /// </summary>
      FastCommissioningCheck = 2
   }
}
