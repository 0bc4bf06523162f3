namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;
    using System.Runtime.CompilerServices;

    /// <remarks>
    ///     This class was auto-generated using Utah.ResGen.targets.
    ///     It allows access from code to the strings and resources in the same assembly.
    /// </remarks>
    [CompilerGenerated]
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class TransferResources
    {
    }
}
