using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>
    /// The property animation of the PLC languages (implemented by AbstractPropertyAnimation, AnimationDurationComparatorDescending, PropertyAnimationParallel).
    /// </summary>
    public interface IPropertyAnimation : IDisposable
    {
        event EventHandler AnimationFinished;

        bool Update(float secondsElapsed);

        float Duration { get; }

        bool Finished { get; }

        void Stop(bool invokeFinishEvent);
    }
}
