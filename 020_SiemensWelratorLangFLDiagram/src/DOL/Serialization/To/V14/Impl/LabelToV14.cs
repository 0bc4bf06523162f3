/*
 * Converts a label for V14 serialization by reusing ReferenceToV14 unchanged, since this class
 * adds no members of its own.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.V14;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    class LabelToV14 : ReferenceToV14
	{
	    /// <summary>
	    /// Both arguments pass straight to the base constructor; this class keeps no state itself.
	    /// </summary>
	    public LabelToV14(IExchangeReferenceV14 exchangeReference, IDependencyToV14 dependency)
            : base(exchangeReference, dependency) { }
	}
}
