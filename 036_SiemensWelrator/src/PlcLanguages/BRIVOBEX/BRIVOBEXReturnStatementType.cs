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
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Return = 3,
  }
}
