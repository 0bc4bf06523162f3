namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// A config service that runs the methods of the config objects it serves (named by their tag),
    /// with the method's data and step.
    /// </summary>
    public interface IConfigActionService
    {
        void DoMethod(IConfigObject configObject, string tag, IMethodData methodData, int stepNumber);
    }
}
