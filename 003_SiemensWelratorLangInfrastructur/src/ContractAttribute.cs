using System;

namespace Siemens.Welrator.Lang.Infrastructure.ComponentContracts
{
    /// <summary>
    /// Base class for contract attributes. Do not use direct code-generation for that.
    /// </summary>
    [PublicUse]
    // @tag=attribute.ContractAttribute.doc; Base class for contract attributes. Do not use direct code-generation for that.
    public abstract class ContractAttribute : Attribute
    {
    }
}
