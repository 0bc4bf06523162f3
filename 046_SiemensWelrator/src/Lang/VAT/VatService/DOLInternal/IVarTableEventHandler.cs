namespace Siemens.Welrator.Lang.VAT.VatService.DOLInternal
{
    /// <summary>
    /// Signs a monitor service in to and out of the events of its hidden watch table.
    /// </summary>
    internal interface IVarTableEventHandler
    {
        void SignInEvents();

        void SignOutEvents();
    }
}
