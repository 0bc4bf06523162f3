namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    /// <summary>
    /// How an address follows the changes of its ident: whether it can handle a change, and its update.
    /// </summary>
    internal interface IUpdateAddressOnIdentChange : ICanHandleUpdateOnIdentChange, IUpdateOnIdentChange
    {
    }
}
