/*
 * Maps a pin name on a call box to the UId of the wire attached to it. It scans the connections of
 * the box's part and returns the wire UId of the first connection whose pin name is an exact,
 * case-sensitive match. It returns -1 when the box, its part, its access helper or its connections
 * are null, or when no pin matches.
 */
namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag
{
    using System.Diagnostics.CodeAnalysis;

    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;

    internal class WireUIdToPinNameProvider : IWireUIdToPinNameProvider
    {
        public int GetWireUIdToPinName(IFLDNode callBox, string pinName)
        {
            var connections = callBox?.Part?.AccessHelper?.GetConnections();

            if (connections == null)
            {
                return -1;
            }

            foreach (IFLDPartConnection connection in connections)
            {
                // Connections without a pin compare as null and are skipped.
                if (connection.Pin?.Name == pinName)
                {
                    return connection.Wire.UId;
                }
            }

            return -1;
        }
    }
}
