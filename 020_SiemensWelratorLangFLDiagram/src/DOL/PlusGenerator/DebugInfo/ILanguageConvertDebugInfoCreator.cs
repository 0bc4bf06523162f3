/*
 * Creates language-convert debug info for the power rail and for leaf and non-leaf elements, keyed
 * by int element id. GetLeafActions returns a dictionary from element id to a two-operand action,
 * the same shape that ICallStore.StoreLeafActions accepts.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface ILanguageConvertDebugInfoCreator
    {
        void CreatePowerrailDebugInfo();
        void CreateLeafDebugInfo(int elementId, bool negated, IDebugOperand leafValue, IDebugOperand rloOutValueWithNegation);
        void CreateNonLeafDebugInfo(int elementId, IFLDPartConnection outConnection, IDebugOperand rloOutValueWithNegation);

        bool ContainsLanguageConvertActionForElement(int elementId);
        IDictionary<int, Action<IDebugOperand, IDebugOperand>> GetLeafActions();
    }
}
