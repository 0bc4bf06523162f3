namespace Siemens.Welrator.Safety.Interface.Common.Instructions {
  /// <summary>
  /// This class provides the mapping between instruction names to OMS names
  /// </summary>
  public static class InstructionNameMapper {
    /// <summary>
    /// Converts the given instruction name into a OMS compatible name
    /// </summary>
    /// <param name="instruction">instruction name to be mapped</param>
    public static string GetName(string instruction) {
      // Names without a mapping, including null, are returned unchanged.
      string instructionName = instruction;
      switch (instruction) {
        // Only these six instruction names have a different OMS name, e.g. "PBox" becomes
        // "P_TRIG".
        case "RCoil":
          instructionName = "R";
          break;
        case "SCoil":
          instructionName = "S";
          break;
        case "PBox":
          instructionName = "P_TRIG";
          break;
        case "NBox":
          instructionName = "N_TRIG";
          break;
        case "PContact":
          instructionName = "P";
          break;
        case "NContact":
          instructionName = "N";
          break;
      }
      return instructionName;
    }
  }
}
