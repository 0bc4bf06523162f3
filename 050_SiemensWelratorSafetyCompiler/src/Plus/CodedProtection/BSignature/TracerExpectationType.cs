namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Hidden from COM; the values are implicit, so member order fixes the numbers.
    /// </summary>
    [ComVisible(false)]
    internal enum TracerExpectationType
    {
        IfBAkt,
        IfBThen,
        IfBElse,
        IfBCondition,
        IfBFi
    }
}
