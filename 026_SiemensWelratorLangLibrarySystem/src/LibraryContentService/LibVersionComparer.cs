/*
 * Orders display-version strings by handing every comparison to
 * LcsResourceManager.CompareDisplayVersions.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal class LibVersionComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return LcsResourceManager.CompareDisplayVersions(x,y);
        }
    }
}
