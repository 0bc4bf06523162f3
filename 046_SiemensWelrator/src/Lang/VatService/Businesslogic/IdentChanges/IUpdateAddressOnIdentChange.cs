namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    /// <summary>
    /// The update address on ident change, as its users call it.
    /// </summary>
    public interface IUpdateAddressOnIdentChange
    {
    }
}
