using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Model.Structures
{
    /// <summary>
    /// The expando attribute set of an InterfaceCommentsPartData: the comments of a block interface's
    /// members, found by name.
    /// </summary>
    public interface ICommentsExpandoAttributeSet : IGenericAttributeSet
    {
    }
}
