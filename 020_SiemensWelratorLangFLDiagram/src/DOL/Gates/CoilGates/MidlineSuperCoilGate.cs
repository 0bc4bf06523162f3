/*
 * SuperCoilGate variant that adds its own node check to sanity checking by asking the supplied
 * factory for the midline super coil check.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal class MidlineSuperCoilGate : SuperCoilGate
	{
		public MidlineSuperCoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
		{
			// A null factory fails at once with ArgumentNullException instead of a
			// NullReferenceException on the factory call.
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}
			return factory.GetMidlineSuperCoilGateCheck();
		}
	}
}
