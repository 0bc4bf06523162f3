using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>
    /// Shared, immutable start and stop instances avoid allocating a new argument on every event.
    /// The protected constructor limits other values to subclasses.
    /// </summary>
    public class AnimatorEventArgs : EventArgs
    {
        /// <summary>
        /// Get/Set whether the element is currently animated.
        /// </summary>
        public Boolean Animated { get; private set; }

        /// <summary>
        /// Hide the constructor.
        /// </summary>
        /// <param name="animated">Whether the element is currently animated.</param>
        protected AnimatorEventArgs(Boolean animated)
        {
            Animated = animated;
        }

        /// <summary>
        /// A read-only instance indicating that the animation has started.
        /// </summary>
        public static readonly AnimatorEventArgs AnimatedInstance = new AnimatorEventArgs(true);

        /// <summary>
        /// A read-only instance indicating that the animation has stopped.
        /// </summary>
        public static readonly AnimatorEventArgs NonAnimatedInstance = new AnimatorEventArgs(false);
    }
}
