namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
   /// <summary>
   /// Determines the return type of a <see cref="ISCLReturnStatement"/>.
   /// </summary>
  public enum BRIVOBEXReturnStatementType
  {
     /// <summary>
     /// Return is ExecuteOn.Execute
     /// </summary>
    Undefined = 0,
     /// <summary>
     /// Return is Not ExecuteOn.Execute
     /// </summary>
     Conditional = 1,

     /// <summary>
     /// Return is ExecuteOn.Execute
     /// </summary>
     Unconditional = 2,
  }
}
