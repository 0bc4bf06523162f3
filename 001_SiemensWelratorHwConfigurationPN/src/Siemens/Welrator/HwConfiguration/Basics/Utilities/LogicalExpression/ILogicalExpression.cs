using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression
{
    /// <summary>A filter over objects of the model.</summary>
    public interface ILogicalExpression
    {
        /// <summary>Whether the object passes the filter.</summary>
        bool LetsThrough(ICoreObject coreObject);
    }
}
