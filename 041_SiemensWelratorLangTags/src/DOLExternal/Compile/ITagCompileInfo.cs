/*
 * Holds a settable timestamp of a tag's last load-relevant modification.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Compile
{
    using System;

    public interface ITagCompileInfo
    {
        DateTime LoadRelevantModified { get; set; }
    }
}
