namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>Print data for block fsbi print</summary>
  public interface IFailsafePrintParameterData
  {
    /// <summary>Gets the name of the parameter.</summary>
    string ParameterName { get; }

    /// <summary>Gets the name of the parameters source.</summary>
    string ParameterSourceName { get; }

    /// <summary>Gets the value of the parameter.</summary>
    string ParameterValue { get; }

    /// <summary>Gets the type key.</summary>
    int TypeKey { get; }

    /// <summary>Gets the type of the used in network number.</summary>
    string UsedInNetworkNumber { get; }

    /// <summary>Gets the name of the used instance data db.</summary>
    string UsedInstanceData { get; }

    /// <summary>Gets the callee instruction.</summary>
    string InstructionName { get; }

    /// <summary>Gets the used runtimegroup for instruction.</summary>
    string UsedInRuntimegroupForPrint { get; }

    /// <summary> Name of callee instruction inside instDB fstatus string</summary>
    string CalleeInstruction { get; }

    /// <summary>Gets a value indicating whether this instance has an instruction name.</summary>
    bool HasInstructionName { get; }

    /// <summary>Gets a value indicating whether this instance has used runtimegroup for print.</summary>
    bool HasUsedInRuntimegroupForPrint { get; }

  }
}
