using System.Collections.Generic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService
{
    /// <summary>
    /// The lines of a var table's storage were added or deleted, as its users raise and handle it.
    /// </summary>
    public delegate void CollectionChanged(object sender, IList<IVarLineStorage> addedItems, IList<IVarLineStorage> deletedItems);
}
