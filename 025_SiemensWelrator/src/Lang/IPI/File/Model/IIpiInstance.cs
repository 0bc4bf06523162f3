using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IPI.File.Model
{
    /// <summary>
    /// The attribute set IIpiInstance of the object frame, as the generated implementation beside it holds it.
    /// </summary>
    public interface IIpiInstance : IAttributeSet
    {
        string InstanceType { get; set; }
        System.Guid IpiInstanceId { get; set; }
        int Number { get; set; }
        uint RId { get; set; }
    }
}
