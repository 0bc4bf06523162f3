/*
 * Stores call data for debug info. It keeps leaf actions per compile unit, each mapping an int to
 * a two-operand action, and call parameter connections. It also records disabled EN or ENO,
 * identified by compile unit and call info uid.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface ICallStore
    {
        void StoreLeafActions(int compileUnitId, IDictionary<int, Action<IDebugOperand, IDebugOperand>> leafActions);
        void StoreCallParameter(IFLDPartConnection callParameterConnection);
        void StoreDisabledEno(int compileUnitId, int callInfoUid);
        void StoreDisabledEn(int compileUnitId, int callInfoUid);
    }
}
