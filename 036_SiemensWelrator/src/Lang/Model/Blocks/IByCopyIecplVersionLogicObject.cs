namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The by copy iecpl version logic object, as its users call it.
    /// </summary>
    public interface IByCopyIecplVersionLogicObject
    {
    }
}
