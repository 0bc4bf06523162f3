/*
 * Walks every line of the given var table and calls StoreCollision on its modify value and on its
 * force value, skipping whichever of the two is null. A null table throws ArgumentNullException
 * before any line is touched.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// Class StoreCheckedCollisions.
    /// Implements the <see cref="IStoreCheckedCollisions" />
    /// </summary>
    /// <seealso cref="IStoreCheckedCollisions" />
    internal class StoreCheckedCollisions : IStoreCheckedCollisions
    {
        public void StoreCheckedCollisons(IVarTableInternal table)
        {
            if (table == null)
            {
                throw new System.ArgumentNullException(nameof(table));
            }

            foreach (IVarLineInternal varLine in table.VarLineCollection)
            {
                // Both values are cast to IVarValueInternal, so a value of any other
                // implementation throws InvalidCastException here.
                if(varLine.ModifyValue != null)
                        ((IVarValueInternal) varLine.ModifyValue).StoreCollision();
                if (varLine.ForceValue != null)
                        ((IVarValueInternal)varLine.ForceValue).StoreCollision();
            }
        }
    }
}
