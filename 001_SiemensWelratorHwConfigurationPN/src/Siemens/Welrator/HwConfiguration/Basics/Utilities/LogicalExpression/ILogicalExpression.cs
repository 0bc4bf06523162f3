namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression
{
    public interface ILogicalExpression
    {
    }
}
