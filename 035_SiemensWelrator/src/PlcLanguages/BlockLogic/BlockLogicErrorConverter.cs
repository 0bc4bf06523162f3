using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Gives the message id of a block logic error (the name of its member, under which its text stands) and the
    /// class of message its name marks (warnings and information; the others take the caller's default).
    /// </summary>
    public static class BlockLogicErrorConverter
    {
        public static string GetString(BlockLogicError error)
        {
            string messageId;
            if (!TryGetString(error, out messageId))
            {
                throw new ArgumentOutOfRangeException(nameof(error), error, "No message for this block logic error.");
            }
            return messageId;
        }

        /// <summary>The message id of the error; false for a number that names no error.</summary>
        public static bool TryGetString(BlockLogicError error, out string messageId)
        {
            messageId = Enum.IsDefined(typeof(BlockLogicError), error) ? error.ToString() : null;
            return messageId != null;
        }

        public static bool TryGetMessageClass(BlockLogicError error, out MessageClass messageClass)
        {
            string name = Enum.IsDefined(typeof(BlockLogicError), error) ? error.ToString().ToUpperInvariant() : string.Empty;
            messageClass = name.EndsWith("WARNING", StringComparison.Ordinal) || name.EndsWith("_WARN_ANY", StringComparison.Ordinal)
                ? MessageClass.Warning
                : name.EndsWith("_INFO", StringComparison.Ordinal) ? MessageClass.Information : default(MessageClass);
            return messageClass != default(MessageClass);
        }
    }
}
