/*
 * Settable timestamp of a global constant's last load-relevant modification, returned by
 * GetCompileInfo.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst
{
    using System;

    public interface IGlobalConstantCompileInfo
    {
        DateTime LoadRelevantModified { get; set; }
    }
}
