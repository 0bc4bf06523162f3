using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IPI.Target.Model
{
    /// <summary>
    /// The attribute set IIpiStructureItem of the object frame, as the generated implementation beside it holds it.
    /// </summary>
    public interface IIpiStructureItem : IAttributeSet
    {
        uint BaseId { get; set; }
        uint Id { get; set; }
    }
}
