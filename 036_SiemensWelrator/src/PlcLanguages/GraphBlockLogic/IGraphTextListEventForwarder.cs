using System;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Forwards name-change events per element number; registering again for a number replaces the
    /// earlier callback rather than adding one.
    /// </summary>
    public interface IGraphTextListEventForwarder
    {
        /// <summary>
        /// Registers from property changed event of CoreTextAttribute. Only step with the correct value.
        /// Only one callback per step number allowed! Always overwritten.
        /// </summary>
        /// <param name="stepNumber">Step number of IGraphStep</param>
        /// <param name="callback">Callback method called when step name was changed. Gets number (step number) of changed element handed over as parameter.</param>
        void RegisterForMultilingualStepNameChange(int stepNumber, Action<int> callback);
        /// <summary>
        /// Registers from property changed event of CoreTextAttribute. Only transtition with the correct value.
        /// Only one callback per transition number allowed! Always overwritten.
        /// </summary>
        /// <param name="transitionNumber">Transition number of IGraphTransition</param>
        /// <param name="callback">Callback method called when transition name was changed. Gets number (transition number) of changed element handed over as parameter.</param>
        void RegisterForMultilingualTransitionNameChange(int transitionNumber, Action<int> callback);
    }
}
