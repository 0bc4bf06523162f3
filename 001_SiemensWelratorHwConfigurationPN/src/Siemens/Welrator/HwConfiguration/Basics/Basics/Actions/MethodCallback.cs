namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>A method that an ACF registers on its object under a name (see <see cref="IBaseActions.RegisterMethod"/>).</summary>
    public delegate void MethodCallback(IMethodData methodData);
}
