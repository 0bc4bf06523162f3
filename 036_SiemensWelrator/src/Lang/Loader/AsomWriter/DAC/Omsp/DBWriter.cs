using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The writer of the AS object of a DB, over the object's data mapper (its download adapter creates it), with the
    /// access to the modification times of the configured types the DB's values are laid out by.
    /// </summary>
    public class DBWriter : ASObjectSimpleWriter
    {
        public DBWriter(IAsDataMapper asObject, TypeInfoModificationTimeAccess typeInfoModificationTimeAccess)
        {
            AsObject = asObject;
            TypeInfoModificationTimeAccess = typeInfoModificationTimeAccess;
        }

        public TypeInfoModificationTimeAccess TypeInfoModificationTimeAccess { get; }
    }
}
