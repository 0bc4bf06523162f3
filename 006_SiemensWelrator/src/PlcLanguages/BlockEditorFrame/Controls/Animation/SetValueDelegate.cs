namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>Sets the animated property to the value of the current animation step.</summary>
    public delegate void SetValueDelegate<T>(T value);
}
