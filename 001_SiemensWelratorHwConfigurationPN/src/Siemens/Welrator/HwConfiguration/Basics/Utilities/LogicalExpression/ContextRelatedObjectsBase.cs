namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression
{
    public abstract class ContextRelatedObjectsBase
    {
    }
}
