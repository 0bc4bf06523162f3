using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess
{
    /// <summary>A subnet, as the smart configuration access gives it.</summary>
    public interface ISubnet : IConfigObject
    {
    }
}
