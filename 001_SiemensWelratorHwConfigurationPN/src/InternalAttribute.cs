using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// Marks a class as part of the part's internal design, used by the part itself only (a design contract
    /// that is read by tools; it changes nothing at run time).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct, Inherited = false)]
    internal sealed class InternalAttribute : Attribute
    {
    }
}
