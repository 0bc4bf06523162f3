using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A configuration object reached without loading its ACFs: attributes and methods are read and called lean.</summary>
    public interface ILeanConfigObject : IConfigObject
    {
        T GetAttributeLean<T>(string name, AttributeAccessCode accessCode, T defaultValue);

        bool CallMethodLean(IMethodData methodData);
    }
}
