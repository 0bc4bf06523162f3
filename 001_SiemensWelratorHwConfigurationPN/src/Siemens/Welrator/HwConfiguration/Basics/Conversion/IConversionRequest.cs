using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Conversion
{
    /// <summary>An object that a conversion (an import or a migration) asks to be handled.</summary>
    public interface IConversionRequest
    {
        IConfigBase ConfigObject { get; }

        ICoreObject CoreObject { get; }
    }
}
