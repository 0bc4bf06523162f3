/*
 * Validates attribute values against per-PLC rules. Constraints builds two tables of IConstraint
 * objects once in its static constructor, keyed by attribute name: one for plus PLCs (key true)
 * and one for other PLCs (key false). A name absent from a table yields a null constraint, which
 * Validate treats as success. The leaf constraints check an int range, a maximum string length or
 * a regular expression, and ConstraintComposite chains them and stops at the first failure.
 * GetLengthConstraint extracts the length limit from a leaf or composite constraint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.CommonUtilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// See Constraints.cs for further details.
	/// </summary>
	internal sealed class ConstraintComposite : IConstraint
	{
		private IList<IConstraint> Constraints { get; }

		public ConstraintComposite(params IConstraint[] constraints)
		{
			this.Constraints = constraints;
		}

		#region IConstraint

		/// <summary>
		/// Runs the constraints in constructor order and returns the first failure, so order
		/// decides what is reported; an author that is too long and also has bad characters reports
		/// Length. No constraints means Success.
		/// </summary>
		public ConstraintFailure Validate(object newValue)
		{
			foreach (IConstraint constraint in this.Constraints)
			{
				ConstraintFailure cnsf = constraint.Validate(newValue);
				if (cnsf != ConstraintFailure.Success)
				{
					return cnsf;
				}
			}

			return ConstraintFailure.Success;
		}

		#endregion

		/// <summary>
		/// Returns the first constraint of type T, or null when none is present.
		/// </summary>
		internal T TryGetConstraint<T>() where T : IConstraint
		{
			return this.Constraints.OfType<T>().FirstOrDefault();
		}
	}

	/// <summary>
	/// See Constraints.cs for further details.
	/// </summary>
	internal sealed class MinMaxConstraint : IConstraint
	{
		private readonly int m_Min;
		private readonly int m_Max;

		public MinMaxConstraint(int min, int max)
		{
			this.m_Min = min;
			this.m_Max = max;
		}

		#region IConstraint

		/// <summary>
		/// newValue must be a boxed int, or the unboxing cast throws. Both bounds are inclusive:
		/// with min 1 and max 10, both 1 and 10 pass and 11 gives MinMax.
		/// </summary>
		public ConstraintFailure Validate(object newValue)
		{
			if (this.m_Min > (int)newValue)
			{
				return ConstraintFailure.MinMax;
			}

			if (this.m_Max < (int)newValue)
			{
				return ConstraintFailure.MinMax;
			}

			return ConstraintFailure.Success;
		}

		#endregion
	}

	/// <summary>
	/// See Constraints.cs for further details.
	/// </summary>
	internal sealed class LengthConstraint : IConstraint
	{
		public int Length { get; }

		public LengthConstraint(int length)
		{
			this.Length = length;
		}

		#region IConstraint

		/// <summary>
		/// Null passes, and any other value must be a string or the cast throws. The limit is
		/// inclusive: with Length 8, an 8-character value passes and a 9-character one fails.
		/// </summary>
		public ConstraintFailure Validate(object newValue)
		{
			if (newValue != null && this.Length < ((string)newValue).Length)
			{
				return ConstraintFailure.Length;
			}

			return ConstraintFailure.Success;
		}

		#endregion
	}

	/// <summary>
	/// See Constraints.cs for further details.
	/// </summary>
	internal sealed class RegExConstraint : IConstraint
	{
		private readonly Regex m_RegExEngine;

		public RegExConstraint(string pattern)
		{
			this.m_RegExEngine = new Regex(pattern);
		}

		#region IConstraint

		public ConstraintFailure Validate(object newValue)
		{
			// Null, empty and non-string values pass without matching. Match searches the whole
			// string, so the pattern is anchored only if it anchors itself.
			string nv = newValue as string;
			if (!string.IsNullOrEmpty(nv) && !this.m_RegExEngine.Match(nv).Success)
			{
				return ConstraintFailure.RegularExpression;
			}

			return ConstraintFailure.Success;
		}

		#endregion
	}

	/// <summary>
	/// See Constraints.cs for further details.
	/// </summary>
	internal sealed class NullConstraint : IConstraint
	{
		#region IConstraint

		/// <summary>
		/// Accepts every value.
		/// </summary>
		public ConstraintFailure Validate(object newValue)
		{
			return ConstraintFailure.Success;
		}
		#endregion
	}

	/// <summary>
	/// This class is used to check the constraints.
	/// </summary>
	public static class Constraints
	{
		/// <summary>
		/// No IConstraint.
		/// </summary>
		internal static readonly IConstraint Null = new NullConstraint();

		/// <summary>
		/// The outer key is isPlusPLC, and both keys are added in the static constructor.
		/// </summary>
		private static readonly PEDictionary<bool, IDictionary<string, IConstraint>> s_Constraints;

		static Constraints()
		{
			//initialize constraint dictionary
			PEDictionary<string, IConstraint> plusPLCConstraints = new PEDictionary<string, IConstraint>();
			PEDictionary<string, IConstraint> stl5PLCConstraints = new PEDictionary<string, IConstraint>();

			s_Constraints = new PEDictionary<bool, IDictionary<string, IConstraint>>
			{
				{ true, plusPLCConstraints },
				{ false, stl5PLCConstraints }
			};

			// One instance is shared by both tables. It rejects any name containing a double
			// quote, but an empty name passes because RegExConstraint skips empty strings.
			IConstraint nameConstraint = new RegExConstraint(@"^[^""]+$");
			plusPLCConstraints.Add("Name", nameConstraint);
			stl5PLCConstraints.Add("Name", nameConstraint);

			// Accepts two numbers of up to two digits separated by a dot, e.g. 12.34 or 01.5.
			IConstraint headerVersionConstraintPlus = new RegExConstraint(@"(^[0]?[0]|^[0]?[1-9]|^[0-9][0-9]?)\.([0]?[0]$|[0]?[1-9]$|[0-9][0-9]?$)");
			plusPLCConstraints.Add("HeaderVersion", headerVersionConstraintPlus);

			// Each part must be 0 to 15: 15.15 passes, but 16.0 fails because neither 1 nor 16
			// followed by a dot can be matched at the start.
			IConstraint headerVersionConstraintStl5 = new RegExConstraint(@"(^[0]?[0]|^[0]?[1-9]|^[1][0-5]?)\.([0]?[0]$|[0]?[1-9]$|[1][0-5]?$)");
			stl5PLCConstraints.Add("HeaderVersion", headerVersionConstraintStl5);

			// Length is checked before the pattern. The pattern allows only non-whitespace
			// characters and spaces, so a tab fails. The limit is 8 characters here and 125 for
			// plus PLCs.
			IConstraint headerAuthorStl5 = new ConstraintComposite(new LengthConstraint(8), new RegExConstraint(@"^[\S ]*[\S ]$"));
			IConstraint headerAuthorPlus = new ConstraintComposite(new LengthConstraint(125), new RegExConstraint(@"^[\S ]*[\S ]$"));
			plusPLCConstraints.Add("HeaderAuthor", headerAuthorPlus);
			stl5PLCConstraints.Add("HeaderAuthor", headerAuthorStl5);

			// Name and family allow no whitespace at all, not even spaces, and one composite
			// instance serves both attributes in each table.
			IConstraint plusConstraints = new ConstraintComposite(new LengthConstraint(125), new RegExConstraint(@"^[\S]*[\S]$"));
			IConstraint stl5Constraints = new ConstraintComposite(new LengthConstraint(8), new RegExConstraint(@"^[\S]*[\S]$"));
			plusPLCConstraints.Add("HeaderName", plusConstraints);
			plusPLCConstraints.Add("HeaderFamily", plusConstraints);
			stl5PLCConstraints.Add("HeaderName", stl5Constraints);
			stl5PLCConstraints.Add("HeaderFamily", stl5Constraints);

			// Title and Comment are limited only for non-plus PLCs; plus PLCs have no entry, so
			// Validate succeeds and GetLengthConstraint returns -1.
			stl5PLCConstraints.Add("Title", new LengthConstraint(64));
			stl5PLCConstraints.Add("Comment", new LengthConstraint(18000));
		}

		internal static IDictionary<string, IConstraint> GetConstraintDictionary(bool isPlusPLC)
		{
			return s_Constraints[isPlusPLC];
		}

		internal static IConstraint TryGetConstraint(IIECPLObject iecplObject, string attributeName)
		{
			if (iecplObject == null)
			{
				throw new ArgumentNullException("iecplObject");
			}

			// The table is chosen from the object's PLC, so iecplObject.PLC must be non-null.
			return TryGetConstraint(attributeName, iecplObject.PLC.IsPlusPLC);
		}

		/// <summary>
		/// isPlusPLC defaults to false, so calls that omit it use the non-plus table; an unknown
		/// name returns null.
		/// </summary>
		internal static IConstraint TryGetConstraint(string attributeName, bool isPlusPLC = false)
		{
			IConstraint c;
			IDictionary<string, IConstraint> dict = GetConstraintDictionary(isPlusPLC);
			dict.TryGetValue(attributeName, out c);
			return c;
		}

		internal static ConstraintFailure Validate(bool isPlusPLC, string attributeName, object value)
		{
			IConstraint c = TryGetConstraint(attributeName, isPlusPLC);
			return c != null ? c.Validate(value) : ConstraintFailure.Success;
		}

		/// <summary>
		/// Example: the plus HeaderAuthor composite yields 125, while Name, which is only a
		/// RegExConstraint, yields -1, as does a null constraint.
		/// </summary>
		internal static int GetLengthConstraint(IConstraint constraint)
		{
			LengthConstraint lengthConstraint = constraint as LengthConstraint;
			if (lengthConstraint == null)
			{
				var cc = constraint as ConstraintComposite;
				if (cc != null)
				{
					lengthConstraint = cc.TryGetConstraint<LengthConstraint>(); // returns null if Contraints does not contain LengthConstraint
				}
				if (lengthConstraint == null)
				{
					// no concrete constraint; set constraint is null in case attributes have no constraints
					return -1;
				}
			}

			return lengthConstraint.Length;
		}
	}
}
