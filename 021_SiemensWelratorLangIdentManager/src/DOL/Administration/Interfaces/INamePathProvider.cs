/*
 * Supplies an item's name path as a sequence of strings.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface INamePathProvider {

        IEnumerable<string> GetNamePath();
    }
}
