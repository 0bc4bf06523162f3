/*
 * Decides from collected check data whether a download needs an OPC UA server restart. Tag areas
 * and data blocks with certain actions force a restart at once. Otherwise each added data block is
 * examined through its provider. Such a block requires a restart only if it is accessible from OPC
 * UA and has an accessible member or a server-method pair.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaChecker
    {
        public OpcUaServerRestartModes CheckOpcUaServerRestartMode(IOpcUaCheckData opcUaCheckData)
        {
            if (opcUaCheckData == null)
            {
                throw new ArgumentNullException("opcUaCheckData");
            }

            // Unlike the data-block test below, Add counts for tag areas. An added tag area
            // therefore always requires a restart, while an added DB still has to be inspected.
            bool aboutToDownloadTagAreaChanged = opcUaCheckData.DownloadTagAreas.Any(opcUaCheckTagAreaData => opcUaCheckTagAreaData.PlusDownloadAction == PlusDownloadAction.Add ||
                                                                                         opcUaCheckTagAreaData.PlusDownloadAction == PlusDownloadAction.Modified ||
                                                                                         opcUaCheckTagAreaData.PlusDownloadAction == PlusDownloadAction.ModificationImpossible ||
                                                                                         opcUaCheckTagAreaData.PlusDownloadAction == PlusDownloadAction.NoOnlineData);

            bool aboutToDownloadSubordinatedDataBlockChanged = opcUaCheckData.DownloadDataBlocks.Any(opcUaCheckDataBlockData => opcUaCheckDataBlockData.PlusDownloadAction == PlusDownloadAction.Modified ||
                                                                                                        opcUaCheckDataBlockData.PlusDownloadAction == PlusDownloadAction.ModificationImpossible ||
                                                                                                        opcUaCheckDataBlockData.PlusDownloadAction == PlusDownloadAction.NoOnlineData);

            // Either kind of change is enough, so the added-block inspection runs only when
            // neither matched.
            if (aboutToDownloadTagAreaChanged || aboutToDownloadSubordinatedDataBlockChanged)
            {
                return OpcUaServerRestartModes.RestartRequired;
            }

            // check DBs which are about to be added
            var dataBlocks = from dataBlock in opcUaCheckData.DownloadDataBlocks
                             where dataBlock.PlusDownloadAction == PlusDownloadAction.Add
                             select dataBlock;

            // Added blocks are tested in sequence order, and the first that qualifies ends the
            // method. A block not accessible from OPC UA is skipped whatever its members.
            foreach (var dataBlock in dataBlocks)
            {
                if (dataBlock.AccessibleFromOpcUa)
                {
                    // HasOpcUaMethod is evaluated only when no interface member is accessible from
                    // OPC UA.
                    if (dataBlock.InterfaceMembers.Any(interfaceMember => interfaceMember.AccessibleFromOpcUa))
                    {
                        return OpcUaServerRestartModes.RestartRequired;
                    }

                    if (dataBlock.HasOpcUaMethod)
                    {
                        return OpcUaServerRestartModes.RestartRequired;
                    }
                }
            }

            // Reached when nothing qualified, including when both sequences are empty.
            return OpcUaServerRestartModes.NoRestartNecessary;
        }
    }
}
