using System;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.RSIPropertyAdapter
{
    /// <summary>
    /// Macro support for command item <see cref="RsiCommProtocolPropertyAdapterCommandItem" />.
    /// </summary>
    internal class RsiCommProtocolPropertyAdapterCommandItemMacroSupport : ICommandMacroItemSupport
    {
        #region Properties

        /// <summary>
        /// Property name which this command interacts with.
        /// </summary>
        public string PropertyName { get;  }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize new instance of <see cref="RsiCommProtocolPropertyAdapterCommandItemMacroSupport" />.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        public RsiCommProtocolPropertyAdapterCommandItemMacroSupport(string propertyName)
        {
            // Whitespace-only names are rejected too, so the macro line never contains an empty
            // argument.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentException("Property name cannot be null or empty", nameof(propertyName));
            }
            PropertyName = propertyName;
        }

        #endregion

        #region Implementation of ICommandMacroItemSupport

        /// <summary>
        /// Creates a macro.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="streamWriter">The stream writer.</param>
        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            // Zero is accepted; only negative indices throw, despite the message text.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "index must greater than 0");
            }
            // Produces one line such as "var RsiCommProtocolPropertyAdapterCommandItem3  =
            // RsiCommProtocolPropertyAdapterCommand.RSICommProtocolPropertyAdapterCommandItem(Name);";
            // MacroText starts with a space, so two spaces follow the index.
            streamWriter.WriteLine(string.Format("var RsiCommProtocolPropertyAdapterCommandItem{0} {1}", index, MacroText));
        }

        #endregion

        #region Macro helper methods

        /// <summary>
        /// Gets the macro text.
        /// </summary>
        /// <value>
        /// The macro text.
        /// </value>
        protected internal string MacroText => " = RsiCommProtocolPropertyAdapterCommand.RSICommProtocolPropertyAdapterCommandItem(" + this.PropertyName + ");";

        #endregion
    }
}
