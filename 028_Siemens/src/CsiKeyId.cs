using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

/// <summary>
/// Key identifier whose id and both flag words all start at zero.
/// </summary>
internal class CsiKeyId
{
    private ulong id;
    private uint flags;
    private uint flags_internal;

    public CsiKeyId()
    {
        this.id = 0;
        this.flags = 0;
        this.flags_internal = 0;
    }

    /// <summary>The identifier of the key kept under the number, its flag words zero.</summary>
    public CsiKeyId(ulong id) : this()
    {
        this.id = id;
    }
}
