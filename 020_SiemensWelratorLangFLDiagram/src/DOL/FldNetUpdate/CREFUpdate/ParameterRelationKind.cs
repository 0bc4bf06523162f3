/*
 * Flags with power-of-two values, so kinds combine: OpenConnection | UpdateConnection gives 1 + 16
 * = 17, and Undef, zero, means none is set.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFUpdate
{
    #region BooleanExpr

    [Flags]
    internal enum ParameterRelationKind
    {
        Undef = 0,
        OpenConnection = 1,
        DeleteConnected = 2,
        RemoveSingleContact = 4,
        UpdateInformationFlowInWire = 8,
		UpdateConnection = 16,
    }
     
    #endregion

}
