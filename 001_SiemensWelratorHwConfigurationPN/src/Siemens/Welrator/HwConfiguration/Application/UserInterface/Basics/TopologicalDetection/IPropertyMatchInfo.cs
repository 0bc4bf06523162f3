namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>How one property of a configured object compares with the object found online.</summary>
    public interface IPropertyMatchInfo
    {
        string Name { get; }

        bool IsEqual { get; }

        bool IsInWarningState { get; }

        bool IsInErrorState { get; }

        ErrorState CompareState { get; }
    }
}
