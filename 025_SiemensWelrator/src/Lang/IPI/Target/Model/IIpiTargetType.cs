using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IPI.Target.Model
{
    /// <summary>
    /// The attribute set IIpiTargetType of the object frame, as the generated implementation beside it holds it.
    /// </summary>
    public interface IIpiTargetType : IAttributeSet
    {
        CoreArrayByte CommentModified { get; set; }
        System.DateTime InterfaceModified { get; set; }
        System.Guid IpiTypeId { get; set; }
        System.DateTime Modified { get; set; }
        int Number { get; set; }
    }
}
