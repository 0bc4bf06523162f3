namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The store checked collisions of the PLC languages (named by StoreCheckedCollisions).
    /// </summary>
    internal interface IStoreCheckedCollisions
    {
        void StoreCheckedCollisons(IVarTableInternal table);
    }
}
