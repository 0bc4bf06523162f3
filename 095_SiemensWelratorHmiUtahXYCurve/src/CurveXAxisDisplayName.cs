using System;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
	/// <summary>
	/// The display names of a curve's axes (texts below the curve).
	/// </summary>
	public static class CurveXAxisDisplayName
	{
		/// <summary>
		/// The longest display name of an axis where the device tells none. (No part of this tree gives
		/// the number: it is this tree's own.)
		/// </summary>
		public const int MAX_LEN_OF_CURVEDISPLAYNAME = 80;
	}
}
