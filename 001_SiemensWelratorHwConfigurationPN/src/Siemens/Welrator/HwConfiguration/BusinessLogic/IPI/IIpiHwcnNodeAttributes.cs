using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.IPI
{
    /// <summary>
    /// The attributes of a hardware node as an IPI export or import carries them, by name.
    /// </summary>
    public interface IIpiHwcnNodeAttributes
    {
        Dictionary<string, object> Attributes { get; set; }
    }
}
