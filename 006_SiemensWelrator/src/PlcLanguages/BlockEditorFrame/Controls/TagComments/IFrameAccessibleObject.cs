namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    /// <summary>
    /// The frame accessible object of the PLC languages (implemented by AbstractFrameAccessibleObject).
    /// </summary>
    public interface IFrameAccessibleObject<TReference>
    {
    }
}
