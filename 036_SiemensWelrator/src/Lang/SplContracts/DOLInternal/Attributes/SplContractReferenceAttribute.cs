using System;

namespace Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes
{
    /// <summary>
    /// Names a contract interface that a component uses, with the checksum of the contract it was
    /// written against.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class SplContractReferenceAttribute : Attribute
    {
        public Type ContractType { get; set; }

        public string ContractChecksum { get; set; }
    }
}
