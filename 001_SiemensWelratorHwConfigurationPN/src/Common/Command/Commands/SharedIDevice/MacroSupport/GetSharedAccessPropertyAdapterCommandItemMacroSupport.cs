/*
 * Writes one macro line that declares an indexed variable for adding a shared-access property
 * adapter item, with DeviceItemName inserted as it is. For index 2 and name X, the line is "var
 * getSharedAccessPropertyAdapterCommandItem2 =
 * getSharedAccessPropertAdapterCommand.AddCommandItem(X);".
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SharedIDevice.MacroSupport
{
    internal class GetSharedAccessPropertyAdapterCommandItemMacroSupport : ICommandMacroItemSupport
    {
        protected string MacroText
        {
            get
            {
                return $" = getSharedAccessPropertAdapterCommand.AddCommandItem({DeviceItemName});";
            }
        }

        /// <summary>
        /// The value is inserted through string interpolation, which uses its ToString; a null
        /// value leaves the argument empty.
        /// </summary>
        public object DeviceItemName { get; set; }

        public void CreateMacro(Int32 index, StreamWriter streamWriter)
        {
            // Only negative indexes throw; zero is accepted.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "index must greater than 0");
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }

            streamWriter.WriteLine($"var getSharedAccessPropertyAdapterCommandItem{index}{MacroText}");
        }
    }
}
