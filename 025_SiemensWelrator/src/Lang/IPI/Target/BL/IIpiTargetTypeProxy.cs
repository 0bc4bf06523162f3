using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.Target.Model;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// The ipi target type proxy, as its users call it.
    /// </summary>
    public interface IIpiTargetTypeProxy
    {
        System.Guid IpiTypeId { get; }

        string Name { get; }
    }
}
