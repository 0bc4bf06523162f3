namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The hooking context, as its users build and read it.
    /// </summary>
    public class HookingContext
    {
    }
}
