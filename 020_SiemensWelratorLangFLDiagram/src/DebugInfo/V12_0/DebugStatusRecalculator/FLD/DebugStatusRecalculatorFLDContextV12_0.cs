/*
 * Holds the state that FLD debug status recalculators share: a debug information factory, which is
 * required at construction, and a network age that callers may read and write at any time.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
	internal class DebugStatusRecalculatorFLDContextV12_0 : IDebugStatusRecalculatorFLDContext
	{
		private IDebugInformationFactory m_DebugInformationFactory;
		/// <summary>
		/// Stays -1 until a caller sets it; the setter accepts any value without checks.
		/// </summary>
		private int m_NetworkAge = -1;
		public DebugStatusRecalculatorFLDContextV12_0(IDebugInformationFactory debugInformationFactory)
		{
			if (debugInformationFactory == null)
			{
				throw new ArgumentNullException("debugInformationFactory");
			}
			m_DebugInformationFactory = debugInformationFactory;
		}
		public int NetworkAge
		{
			get
			{
				return m_NetworkAge;
			}
			set
			{
				m_NetworkAge = value;
			}
		}
		public IDebugInformationFactory DebugInformationFactory
		{
			get
			{
				return m_DebugInformationFactory;
			}
		}
	}
}
