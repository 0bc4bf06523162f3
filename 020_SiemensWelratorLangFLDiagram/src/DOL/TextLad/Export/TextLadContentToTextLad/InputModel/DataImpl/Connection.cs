/*
 * Stores one wire endpoint as a part uid, a connection name and a parameter kind. Its members are
 * explicit interface implementations, so they can be reached only through an IConnection
 * reference.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataImpl
{
    internal class Connection : IConnection
    {
        int IConnection.PartUid { get; set; }

        string IConnection.Name { get; set; }

        ParameterKind IConnection.ParameterKind { get; set; }
    }
}
