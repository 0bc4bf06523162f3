namespace Siemens.Welrator.Safety.Compiler.Classic
{
    // F-Compiler specific class
    internal class FailsafeUsedVarsItem : FailsafeSignal, Siemens.Welrator.Safety.Interface.IFailsafeUsedVarsItem
    {    
    }
}
