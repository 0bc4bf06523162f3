namespace Siemens.Welrator.Lang.IecplPlugin
{
    /// <summary>Whether a structure item is (the instance data of) a function block.</summary>
    public enum FBType
    {
        NONE,
        FB,
        SFB
    }
}
