using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Compiler;

/// <summary>
/// The returned flag reports deletion, not success, so callers must not read false as a failure.
/// </summary>
internal interface IFPeripheryUpdate
{
    /// <summary>
    /// Update the periphery with informations from the
    /// failsafe program and the PLC-Tag-Table.
    /// </summary>
    /// <param name="fCpu">The FOM.Cpu which contains the periphery.</param>
    /// <param name="tiaFeedback">a feedback service ,can be null</param>
    /// <param name="isFullCompile">if true, a full compile was invoked, otherwise only for changed elements in f icnludes , used for SafetyMain structure change</param>
    /// <returns>whether the periphery should get deleted</returns>
    bool UpdatePeriphery(IFCpu fCpu, ITiaFeedback tiaFeedback, bool isFullCompile);
}
