namespace Siemens.Welrator.Safety.Compiler.Classic
{
    public class FNode
    {
    }
}
