using System;

namespace Siemens.Welrator.Lang.Infrastructure.ComponentContracts
{
    /// <summary>
    /// Inherited = false keeps the contract marker on the tagged class or interface only; derived
    /// types do not pick it up and must declare their own contract. The attribute may appear at
    /// most once per type, since AllowMultiple keeps its default of false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    [PublicUse]
    /// <summary>
    /// The type with that attribute implements Internal design contract.
    /// This is used to create more than on type per file.
    /// </summary>
    // @tag=attribute.InternalImplements.doc; The type with that attribute implements Internal design contract. This is used to create or more than one type per file.
    public class InternalImplementsAttribute : InternalAttribute
    {
    }

    /// <summary>
    /// The type with that attribute implements Public design contract.
    /// This is used to create more than on type per file.
    /// </summary>
    // @tag=attribute.PublicImplements.doc; The type with that attribute implements Public design contract. This is used to create or more than one type per file.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    [PublicUse]
    public class PublicImplementsAttribute : PublicAttribute
    {
    }
}
