/*
 * Flag set of dependency kinds, one bit each from 1 to 16.
 */
using System;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    [Flags]
    public enum SplMakeDependencyType
    {
        Root = 1 << 0,
        Structural = 1 << 1,
        Reference = 1 << 2,
        Call = 1 << 3,
        Access = 1 << 4
    }
}
