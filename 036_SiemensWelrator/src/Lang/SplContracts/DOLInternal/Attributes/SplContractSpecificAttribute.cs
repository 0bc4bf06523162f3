using System;

namespace Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes
{
    /// <summary>
    /// Binds a contract interface to the one class that implements it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class SplContractSpecificAttribute : Attribute
    {
        /// <summary>The class that implements the contract.</summary>
        public Type ContractImplementationType { get; set; }
    }
}
