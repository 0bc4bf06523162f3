using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLXRef
{
    /// <summary>
    /// A uid that more than one ident of a compile unit uses: the uid and the ref ids of the idents
    /// (DuplicatedUIds.Result).
    /// </summary>
    public class CompareInfo
    {
        public int UId { get; set; }

        public Tuple<int, List<int>> DuplicatedUID { get; set; }
    }
}
