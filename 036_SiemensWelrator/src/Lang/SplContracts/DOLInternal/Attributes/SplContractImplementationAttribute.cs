using System;

namespace Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes
{
    /// <summary>
    /// Marks a class as the implementation of a contract type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public sealed class SplContractImplementationAttribute : Attribute
    {
        /// <summary>The contract type the class implements.</summary>
        public System.Type ContractType { get; set; }
    }
}
