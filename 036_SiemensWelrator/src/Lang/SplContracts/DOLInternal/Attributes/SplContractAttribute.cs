using System;

namespace Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes
{
    /// <summary>
    /// Names the contract file that describes an interface of the component.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class SplContractAttribute : Attribute
    {
        /// <summary>The path of the contract file.</summary>
        public string ContractFile { get; set; }
    }
}
