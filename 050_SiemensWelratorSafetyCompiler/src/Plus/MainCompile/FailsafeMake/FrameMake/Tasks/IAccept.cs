/*
 * Lets a DSL element accept an IDslVisitor, giving visitor-pattern double dispatch.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    public interface IAccept
    {
        void Accept(IDslVisitor visitor);
    }
}
