#region Using Directives

using System;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;

#endregion

namespace Siemens.TechTrace.Editor.Common.Clipboard
{
    /// <summary>
    /// Common clipboard helpers.
    /// </summary>
    internal class ClipboardHelper : IClipboardHelper
    {
        #region Members

        /// <summary>
        /// The command argument name which is used to save the clipboard operation, paste or copy.
        /// </summary>
        public const string OperationArgumentName = "TechTrace.ClipboardOperation";

        #endregion Members

        #region Static Properties

        /// <summary>
        /// ClipboardHelper instance
        /// </summary>
        public static IClipboardHelper Instance { get; } = new ClipboardHelper();

        #endregion Static Properties

        #region Constructors and Destructor

        /// <summary>
        /// Only reachable through Instance, so one shared helper serves all callers.
        /// </summary>
        private ClipboardHelper() { }

        #endregion Constructors and Destructor

        #region Public Methods

        /// <summary>
        /// Gets the CoreObject from clipboard.
        /// </summary>
        /// <param name="command">Command include command arguments.</param>
        /// <returns>Retrieved CoreObject from clipboard.</returns>
        public ICoreObject[] GetCoreObjectFromClipboard(ICommand command)
        {
            // Any missing link in the chain, whether argument, formatter or objects, yields an
            // empty array, never null.
            var tcol = ((command.Arguments["FormatterCache"] as IFormatterCache)?
                    .GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter)?
                    .GetClipboardObjects();
            if (tcol == null)
            {
                return Array.Empty<ICoreObject>();
            }

            // The cast throws if a clipboard entry's real object is not an ICoreObject.
            return tcol.Select(co => (object)co.RealObject).Cast<ICoreObject>().ToArray();
        }

        /// <summary>
        /// Does the command-argument specify the clipboard operation?
        /// </summary>
        /// <param name="command">Command include command arguments.</param>
        /// <param name="operation">Operation which plug in want to know paste or copy.</param>
        /// <returns>Clipboard operation argument--Is paste or copy?</returns>
        public bool IsOperation(ICommand command, ClipboardOperation operation)
            => Enum.TryParse(command.Arguments[OperationArgumentName] as string, out ClipboardOperation op) && op == operation;

        #endregion Public Methods
    }
}
