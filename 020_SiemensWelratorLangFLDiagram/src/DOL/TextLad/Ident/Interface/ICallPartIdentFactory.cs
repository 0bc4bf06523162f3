/*
 * Declares three ways to build call part ident info. The callee can be given as a core object or
 * as a name, together with either call parameter infos or a list of block parameter infos, plus
 * the uIds of the call part and the callee.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface
{
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal interface ICallPartIdentFactory
    {
        ICallPartIdentInfo CreateCallPartIdent(ICoreObject calleeBlock, IEnumerable<ICallParameterInfo> callParameterInfos, int callPartUId, int calleeUId);

        ICallPartIdentInfo CreateCallPartIdent(string calleeName, IEnumerable<ICallParameterInfo> callParameterInfos, int callPartUId, int calleeUId);

        ICallPartIdentInfo CreateCallPartIdent(string calleeName, IList<IBlockParameterInfo> blockParameterInfos, int callPartUId, int calleeUId);
    }
}
