using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Xml
{
    /// <summary>
    /// The storage of a var line changed: the names of its changed attributes (raised by VarLineStorage).
    /// </summary>
    public delegate void VarLineStorageChanged(object sender, IEnumerable<string> changedAttributes);
}
