/*
 * Copies the seven known keys from a command's NameObjectCollection into an OpenBlockArguments.
 * Each key is read as a string, with null passed as the default.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class OpenBlockArgumentsFactory
    {
        #region API
        /// <summary>
        /// Every value, including StepNumber and SuppressProgramStatus, stays a string; nothing is
        /// parsed or validated here.
        /// </summary>
        public OpenBlockArguments Create(NameObjectCollection arguments)
        {
            return new OpenBlockArguments
            {
                ControllerTarget = arguments.GetValueOrDefault<string>("ControllerTarget", null),
                ContainingBlock = arguments.GetValueOrDefault<string>("ContainingBlock", null),
                CalledBlock = arguments.GetValueOrDefault<string>("CalledBlock", null),
                Operand = arguments.GetValueOrDefault<string>("Operand", null),
                Pin = arguments.GetValueOrDefault<string>("Pin", null),
                StepNumber = arguments.GetValueOrDefault<string>("StepNumber", null),
                SuppressProgramStatus = arguments.GetValueOrDefault<string>("SuppressProgramStatus", null)
            };
        }
        #endregion
    }
}
