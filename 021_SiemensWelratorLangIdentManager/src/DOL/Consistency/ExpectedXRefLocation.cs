/*
 * Pairs a cross-reference kind with a location and gives them value equality, so expected
 * locations can be compared or used in hashed collections.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
	internal class ExpectedXRefLocation
	{
		public XRefKind Kind { get; private set; }
		public CrossRefLocation XRef { get; private set; }

		public ExpectedXRefLocation(XRefKind kind, CrossRefLocation xRef)
		{
			Kind = kind;
			this.XRef = xRef;
		}

		public override bool Equals(object obj)
		{
			// The is test is false for null, so Equals(null) returns false.
			if (!(obj is ExpectedXRefLocation))
			{
				return false;
			}

			var otherExpectedXRefLocation = (ExpectedXRefLocation) obj;
			if (Kind != otherExpectedXRefLocation.Kind)
			{
				return false;
			}

			if (!XRefsAreEqual(this.XRef, otherExpectedXRefLocation.XRef))
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			// Inverts the location's hash bitwise and ORs in the kind's integer value.
			return ~XRef.GetHashCode() | ((int) Kind);
		}

		/// <summary>
		/// Fields are compared in order, and the first one that differs returns false; Name uses an
		/// ordinal, case-sensitive comparison.
		/// </summary>
		public static bool XRefsAreEqual(CrossRefLocation xRefA, CrossRefLocation xRefB)
		{
			if (xRefA.AccessKind != xRefB.AccessKind)
			{
				return false;
			}

			if (xRefA.LineNo != xRefB.LineNo)
			{
				return false;
			}

			var compareOptions = StringComparison.Ordinal;
			if (!string.Equals(xRefA.Name, xRefB.Name, compareOptions))
			{
				return false;
			}

			if (xRefA.NetId != xRefB.NetId)
			{
				return false;
			}

			if (xRefA.UId != xRefB.UId)
			{
				return false;
			}


			if (xRefA.Hidden != xRefB.Hidden)
			{
				return false;
			}

			return true;
		}
	}
}
