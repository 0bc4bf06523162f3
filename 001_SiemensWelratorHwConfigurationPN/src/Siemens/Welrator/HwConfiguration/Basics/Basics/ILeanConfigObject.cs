using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A configuration object reached without loading its ACFs: attributes and methods are read and called lean.</summary>
    public interface ILeanConfigObject : IConfigObject
    {
        T GetAttributeLean<T>(string name, AttributeAccessCode accessCode, T defaultValue);

        /// <summary>The attribute's value; the type's default where it can't be read.</summary>
        T GetAttributeLean<T>(string name, AttributeAccessCode accessCode);

        bool CallMethodLean(IMethodData methodData);
    }
}
