namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>The action an ACF registers a step for with HwcnAction.</summary>
    public enum HwcnActionType
    {
        Copy,
        Delete,
        EditPrepare,
        Exchange,
        Move,
        OnObjectPrepared
    }
}
