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
      FastCommissioningCheck = 2,
      // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
      ChangeList = 3,
      CompilationError = 4,
      CompileFailsafeProgram = 5,
      CompileHardware = 6,
      CreateNew = 7,
      DeactivationInfo = 8,
      Error = 9,
      FeedbackCheck = 10,
      Full = 11,
      FunctionEndOfMaintGroup = 12,
      Global = 13,
      Headline = 14,
      OFFLINE_SAFETY = 15,
      PreCompile = 16,
      ProgressFeedback = 17,
      Save = 18,
      Settings = 19,
      Source = 20,
      Standard = 21,
      Status = 22,
      Task = 23,
      USER = 24,
      Usage = 25,
      Visual = 26,
      Warning = 27,
  }
}
