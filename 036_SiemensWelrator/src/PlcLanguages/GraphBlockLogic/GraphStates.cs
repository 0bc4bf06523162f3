/*
 * Plain data holders for status information about a GRAPH block, with no logic of their own. The
 * step-time, debug-flag and net-state classes derive from GraphStatusData, so they can be handled
 * through that common base. Step times are kept as unparsed strings, debug settings as independent
 * booleans, and net states in an int-keyed dictionary.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
  /// <summary>
  /// Both time values are stored as raw strings with no parsing or validation; the parameterless
  /// constructor leaves them null.
  /// </summary>
  public class GraphLModeStepTimes{
    private string m_TMax;
    private string m_TWarn;
    public GraphLModeStepTimes(){}
      public GraphLModeStepTimes(string tMax, string tWarn)
    {
      this.m_TMax = tMax;
      this.m_TWarn = tWarn;
    }
    public string TMax { get => m_TMax; set => m_TMax = value; }
    public string TWarn { get => m_TWarn; set => m_TWarn = value; }
  }

  /// <summary>
  /// key: step assignment
  /// value: time in l mode
  /// </summary>
  public class  GraphAllStepsLModeStepTimes : GraphStatusData  {
    /// <summary>
    /// Starts as an empty dictionary with the default case-sensitive string comparer. The setter
    /// swaps the whole instance, so a reference taken earlier no longer reflects later changes.
    /// </summary>
    private Dictionary<String, GraphLModeStepTimes> m_AllStepsLModeStepTimes = new Dictionary<String, GraphLModeStepTimes>();
    public GraphAllStepsLModeStepTimes() { }
    public Dictionary<String, GraphLModeStepTimes> AllStepsLModeStepTimes { get => m_AllStepsLModeStepTimes; set => m_AllStepsLModeStepTimes = value; }
  }

  /// <summary>
  /// All nine flags are false after construction, and nothing here keeps them consistent with each
  /// other.
  /// </summary>
  public class GraphAdvancedDebugParams : GraphStatusData {
    private bool m_StepSkipping;
    private bool m_AckRequired;
    private bool m_HaltSequence;
    private bool m_HaltTimes;
    private bool m_PermILProcessing;
    private bool m_PermTransProcessing;
    private bool m_ActionsEnabled;
    private bool m_IlEnabled;
    private bool m_SupEnabled;

    public GraphAdvancedDebugParams() { }

    public bool StepSkipping { get => m_StepSkipping; set => m_StepSkipping = value; }
    public bool AckRequired { get => m_AckRequired; set => m_AckRequired = value; }
    public bool HaltSequence { get => m_HaltSequence; set => m_HaltSequence = value; }
    public bool HaltTimes { get => m_HaltTimes; set => m_HaltTimes = value; }
    public bool PermILProcessing { get => m_PermILProcessing; set => m_PermILProcessing = value; }
    public bool PermTransProcessing { get => m_PermTransProcessing; set => m_PermTransProcessing = value; }
    public bool ActionsEnabled { get => m_ActionsEnabled; set => m_ActionsEnabled = value; }
    public bool IlEnabled { get => m_IlEnabled; set => m_IlEnabled = value; }
    public bool SupEnabled { get => m_SupEnabled; set => m_SupEnabled = value; }
  }

  public class GraphNetStates : GraphStatusData {
    /// <summary>
    /// There is no setter, so this one dictionary lasts for the object's lifetime and callers fill
    /// it through the getter; calling Add with a key already present throws.
    /// </summary>
    private Dictionary<int, GraphNetState> m_NetStates = new Dictionary<int, GraphNetState>();

    public GraphNetStates() { }

    public Dictionary<int, GraphNetState> NetStates { get => m_NetStates; }
  } 
}
