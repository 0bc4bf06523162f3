/*
 * Writes one macro line that declares an indexed variable for the transfer area's shared-device
 * assignment target item. The transfer area name is inserted into the call text without quotes or
 * escaping.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SharedIDevice.MacroSupport
{
    internal class SharedDeviceAssignmentTargetMacroSupport : ICommandMacroItemSupport
    {
        private readonly string m_TransferAreaName;

        internal SharedDeviceAssignmentTargetMacroSupport(string transferAreaName)
        {
            // An empty or whitespace-only name is rejected when the object is constructed, with
            // ArgumentNullException even when the name is not null.
            if (string.IsNullOrWhiteSpace(transferAreaName))
            {
                throw new ArgumentNullException((nameof(transferAreaName)));
            }

            this.m_TransferAreaName = transferAreaName;
        }

        public void CreateMacro(Int32 index, StreamWriter streamWriter)
        {
            // Only negative indexes throw; zero is accepted, as in the example below.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "index must greater than 0");
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }
            // With index 0 and name TA the line is "var
            // getSharedDeviceAssignmentTargetPropertyAdapterCommandItem0 = GetSharedAccessPropertyAdapterCommand.AddSharedDeviceAssignmentTargetPropertyAdapterCommandItem(TA);".
            var macroText = $"var getSharedDeviceAssignmentTargetPropertyAdapterCommandItem{index} = "
                            + "GetSharedAccessPropertyAdapterCommand.AddSharedDeviceAssignmentTargetPropertyAdapterCommandItem(" + this.m_TransferAreaName + ");";
            // Each call writes exactly one line to the writer, and the writer is not flushed or
            // closed here.
            streamWriter.WriteLine(macroText);
        }
    }
}
