namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>
    /// An easing of an animation: the share of the animation done (0 to 1) after the given
    /// seconds of the given duration (PropertyAnimation.EasingMethod; without one it is linear).
    /// </summary>
    public delegate float CalculateEaseDelegate(float secondsElapsed, float duration);
}
