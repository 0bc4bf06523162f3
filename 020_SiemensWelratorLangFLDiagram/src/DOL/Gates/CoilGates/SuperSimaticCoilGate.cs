/*
 * Abstract midline super coil for Simatic coils. It inherits the midline sanity check and requires
 * each subclass to state its value's TypeClass through ValueType.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
	internal abstract class SuperSimaticCoilGate : MidlineSuperCoilGate, IFLDSuperSimaticCoilGate, IFLDGate
	{
		public SuperSimaticCoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		/// <summary>
		/// Subclasses must supply the type; SimaticCounterCoilGate, for example, returns a
		/// constant.
		/// </summary>
		public abstract TypeClass ValueType();
	}
}
