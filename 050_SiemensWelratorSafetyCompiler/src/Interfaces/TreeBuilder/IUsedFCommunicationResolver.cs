/*
 * Resolves a tree node to the sequence of F-communications linked to it.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder
{
    internal interface IUsedFCommunicationResolver
    {
        IEnumerable<IFCommunication> ResolveFCommunications(IFNode fNode);
    }
}
