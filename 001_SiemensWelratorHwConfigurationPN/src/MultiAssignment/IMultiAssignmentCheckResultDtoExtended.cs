namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment
{
    using System.Collections.Generic;
    using Siemens.Automation.CommonServices;

    /// <summary>A check result that also brings the message's parameters and where the message points to.</summary>
    public interface IMultiAssignmentCheckResultDtoExtended
    {
        IEnumerable<object> MessageParameters { get; }

        ILocationNavigator LocationNavigator { get; }
    }
}
