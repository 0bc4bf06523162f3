namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding
{
    /// <summary>
    /// The uda ui context, as its users build and read it.
    /// </summary>
    public class UdaUiContext
    {
    }
}
