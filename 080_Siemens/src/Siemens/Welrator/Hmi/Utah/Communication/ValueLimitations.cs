using System;

namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>Which of an address's limits its values are clamped to.</summary>
	public enum ValueLimitations
	{
		/// <summary>The lower and the upper limit.</summary>
		Both
	}
}
