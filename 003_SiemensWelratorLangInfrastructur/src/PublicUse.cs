namespace Siemens.Welrator.Lang.Infrastructure.ComponentContracts
{
    /// <summary>
    /// Interface contract for Interface design (public attribute is the covered
    /// attribute for it in simlang.component)
    /// </summary>
    [PublicUse]
    // @tag=attribute.PublicUse.doc; Interface contract for Interface design (public attribute is the covered attribute for it in simlang.component)
    public abstract class PublicAttribute : ContractAttribute
    {
    }

    /// <summary>
    /// Interface contract for Internal design (internal attribute is the covered
    /// attribute for it in simlang.component)
    /// </summary>
    [PublicUse]
    // @tag=attribute.PublicUse.doc; Interface contract for Internal design (internal attribute is the covered attribute for it in simlang.component)
    public abstract class InternalAttribute : ContractAttribute
    {
    }
}
