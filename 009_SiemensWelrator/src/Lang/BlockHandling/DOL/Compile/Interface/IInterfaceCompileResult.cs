namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile.Interface
{
    /// <summary>
    /// The result of compiling a block's interface.
    /// </summary>
    public interface IInterfaceCompileResult
    {
    }
}
