/*
 * Base class for property animations that holds the SetValueDelegate<T> given at construction and
 * tracks whether the animation has finished. Subclasses implement Update and raise
 * AnimationFinished through OnAnimationFinished. Stop marks the animation finished and can also
 * raise the event. Dispose follows the standard pattern, with an empty virtual Dispose(bool) for
 * subclasses to extend.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>
    /// Provides an empty implementation of <see cref="IPropertyAnimation"/>.
    /// </summary>
    public abstract class AbstractPropertyAnimation<T> : IPropertyAnimation
    {
        protected AbstractPropertyAnimation(SetValueDelegate<T> valueDelegate)
        {
            // A null delegate is rejected here, so subclasses can call ValueDelegate without
            // checking it.
            if (valueDelegate == null)
            {
                throw new ArgumentNullException("valueDelegate");
            }
            this.ValueDelegate = valueDelegate;
        }

        protected SetValueDelegate<T> ValueDelegate { get; private set; }

        protected void OnAnimationFinished()
        {
            if (this.AnimationFinished != null)
            {
                this.AnimationFinished(this, EventArgs.Empty);
            }
        }

        #region IPropertyAnimation implementation

        public abstract bool Update(float secondsElapsed);

        public event EventHandler AnimationFinished;

        /// <summary>
        /// The default is zero. Timed subclasses should override it, because
        /// PropertyAnimationParallel sorts its children by Duration and treats the first as the
        /// longest.
        /// </summary>
        public virtual float Duration { get { return 0; } }

        public bool Finished { get; protected set; }

        public virtual void Stop(bool invokeFinishEvent)
        {
            // This guard makes repeated Stop calls do nothing, so Stop raises the event at most
            // once.
            if (this.Finished)
            {
                return;
            }
            this.Finished = true;

            if (invokeFinishEvent)
            {
                this.OnAnimationFinished();
            }
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
