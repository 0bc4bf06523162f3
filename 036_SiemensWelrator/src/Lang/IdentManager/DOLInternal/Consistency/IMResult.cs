/*
 * Mutable value type that pairs a boolean outcome with a list of merged idents. The constructor
 * stores the list unchecked, and a default instance holds a null list.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency
{
    public struct IMResult
    {
        public IMResult(bool result, List<IIdent> mergedIdents)
        {
            Result = result;
            MergedIdents = mergedIdents;
        }

        public bool Result { get; set; }

        public List<IIdent> MergedIdents { get; set; }
    }
}
