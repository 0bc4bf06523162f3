using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Model.Debugging
{
    /// <summary>
    /// The generic attribute set of a var item container that holds the comments of its lines: one
    /// attribute per commented line, named by the line's id (as an invariant string).
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface LineComments : IAttributeSet
    {
    }
}
