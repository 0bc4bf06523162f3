using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Names the contract, with its version, that an Openness member imports (e.g. "FeedbackOpenness" 1.1).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class OpnsImportContractAttribute : Attribute
    {
        public OpnsImportContractAttribute(string contractName, int majorVersion, int minorVersion)
        {
            ContractName = contractName;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }

        public string ContractName { get; }

        public int MajorVersion { get; }

        public int MinorVersion { get; }
    }
}
