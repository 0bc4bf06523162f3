/*
 * Single-step builder whose Build takes a FinishingBehaviour that defaults to Adopt (value 1) and
 * returns an IFilterBehaviour.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface IFilterBehaviourBuilder
    {
        /// <summary>
        /// C# binds optional defaults at the call site by static type, so a different default
        /// declared on an implementing class applies only when the call goes through that class.
        /// </summary>
        IFilterBehaviour Build(FinishingBehaviour behaviour = FinishingBehaviour.Adopt);
    }
}
