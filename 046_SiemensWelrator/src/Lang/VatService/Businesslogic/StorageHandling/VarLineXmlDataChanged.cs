using System.Collections.Generic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The xml data of var lines changed: the names of the changed attributes per line storage, as its users raise and
    /// handle it.
    /// </summary>
    public delegate void VarLineXmlDataChanged(object sender, IDictionary<IVarLineStorage, IList<string>> changedItems);
}
