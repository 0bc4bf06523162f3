using System.Collections.Generic;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler
{
	/// <summary>
	/// CalcHelper class.
	/// </summary>
	internal static class CalcHelper
	{
		#region methods

		/// <summary>
		/// Get operations for the specific TypeClass.
		/// </summary>
		public static IEnumerable<CalcOps> GetOperationsForType(TypeClass type)
		{
			// Results are cached per TypeClass in a static dictionary that has no locking, so
			// concurrent first calls for a type can race.
			if (!s_TypesToOperations.ContainsKey(type))
			{
				// The cached value is the lazy iterator itself, not a list, so the switch in
				// DetermineOperationsForType runs again on each enumeration.
				s_TypesToOperations[type] = DetermineOperationsForType(type);
			}

			return s_TypesToOperations[type];
		}

		/// <summary>
		/// Get the string representations for specified operation.
		/// </summary>
		/// <param name="op">The CalcOps, which may have arbitrary string representations.</param>
		/// <param name="displayStringOnly">Whether return display string only. true: return display string only; false: return core string only.</param>
		public static IEnumerable<string> GetStringRepresentationsForOperation(CalcOps op, bool displayStringOnly)
		{
			// Display strings are for showing in the UI; core strings are every spelling the
			// parser accepts, so one operation can yield several core strings. Operations with no
			// case, such as None, yield nothing.
			switch (op)
			{
				case CalcOps.Open:
					yield return "(";
					break;
				case CalcOps.Close:
					yield return ")";
					break;
				case CalcOps.Add:
					yield return "+"; ;
					break;
				case CalcOps.Sub:
					yield return "-";
					break;
				case CalcOps.Mul:
					yield return "*";
					break;
				case CalcOps.Div:
					yield return "/";
					break;
				case CalcOps.Mod:
					// Display string is: "Mod", core string is: "mod".
					if (displayStringOnly)
					{
						yield return "Mod";
					}
					else
					{
						yield return "mod";
					}

					break;
				case CalcOps.Expt:
					yield return "**";
					break;
				case CalcOps.And:
					// Display string is: "And", core string is: "&" and "and".
					if (displayStringOnly)
					{
						yield return "And";
					}
					else
					{
						// Both "&" and "and" are accepted as the core form of And.
						yield return "&";
						yield return "and";
					}

					break;
				case CalcOps.Or:
					// Display string is: "Or", core string is: "or".
					if (displayStringOnly)
					{
						yield return "Or";
					}
					else
					{
						yield return "or";
					}

					break;
				case CalcOps.Xor:
					// Display string is: "XOr", core string is: "xor".
					if (displayStringOnly)
					{
						yield return "XOr";
					}
					else
					{
						yield return "xor";
					}

					break;
				case CalcOps.Sin:
					// Display string is: "Sin", core string is: "sin".
					if (displayStringOnly)
					{
						yield return "Sin";
					}
					else
					{
						yield return "sin";
					}

					break;
				case CalcOps.Cos:
					// Display string is: "Cos", core string is: "cos".
					if (displayStringOnly)
					{
						yield return "Cos";
					}
					else
					{
						yield return "cos";
					}

					break;
				case CalcOps.Tan:
					// Display string is: "Tan", core string is: "tan".
					if (displayStringOnly)
					{
						yield return "Tan";
					}
					else
					{
						yield return "tan";
					}

					break;
				case CalcOps.Asin:
					// Display string is: "ASin", core string is: "asin".
					if (displayStringOnly)
					{
						yield return "ASin";
					}
					else
					{
						yield return "asin";
					}

					break;
				case CalcOps.Acos:
					// Display string is: "ACos", core string is: "acos".
					if (displayStringOnly)
					{
						yield return "ACos";
					}
					else
					{
						yield return "acos";
					}

					break;
				case CalcOps.Atan:
					// Display string is: "ATan", core string is: "atan".
					if (displayStringOnly)
					{
						yield return "ATan";
					}
					else
					{
						yield return "atan";
					}

					break;
				case CalcOps.Ln:
					// Display string is: "Ln", core string is: "ln".
					if (displayStringOnly)
					{
						yield return "Ln";
					}
					else
					{
						yield return "ln";
					}

					break;
				case CalcOps.Exp:
					// Display string is: "Exp", core string is: "exp".
					if (displayStringOnly)
					{
						yield return "Exp";
					}
					else
					{
						yield return "exp";
					}

					break;
				case CalcOps.Frac:
					// Display string is: "Frac", core string is: "frac".
					if (displayStringOnly)
					{
						yield return "Frac";
					}
					else
					{
						yield return "frac";
					}

					break;
				case CalcOps.Trunc:
					// Display string is: "Trunc", core string is: "trunc".
					if (displayStringOnly)
					{
						yield return "Trunc";
					}
					else
					{
						yield return "trunc";
					}

					break;
				case CalcOps.Round:
					// Display string is: "Round", core string is: "round".
					if (displayStringOnly)
					{
						yield return "Round";
					}
					else
					{
						yield return "round";
					}

					break;
				case CalcOps.Ceil:
					// Display string is: "Ceil", core string is: "ceil".
					if (displayStringOnly)
					{
						yield return "Ceil";
					}
					else
					{
						yield return "ceil";
					}

					break;
				case CalcOps.Floor:
					// Display string is: "Floor", core string is: "floor".
					if (displayStringOnly)
					{
						yield return "Floor";
					}
					else
					{
						yield return "floor";
					}

					break;
				case CalcOps.Swap:
					// Display string is: "Swap", core string is: "swap".
					if (displayStringOnly)
					{
						yield return "Swap";
					}
					else
					{
						yield return "swap";
					}

					break;
				case CalcOps.Inv:
					// Display string is: "Not / Inv", core string is: "not" and "inv".
					if (displayStringOnly)
					{
						yield return "Not / Inv";
					}
					else
					{
						// Inv has two core spellings, so "not" and "inv" both map to it.
						yield return "not";
						yield return "inv";
					}

					break;
				case CalcOps.Sqr:
					// Display string is: "Sqr", core string is: "sqr".
					if (displayStringOnly)
					{
						yield return "Sqr";
					}
					else
					{
						yield return "sqr";
					}

					break;
				case CalcOps.Sqrt:
					// Display string is: "Sqrt", core string is: "sqrt".
					if (displayStringOnly)
					{
						yield return "Sqrt";
					}
					else
					{
						yield return "sqrt";
					}

					break;
				case CalcOps.Neg:
					// Display string is: "Neg", core string is: "neg" and "-".
					if (displayStringOnly)
					{
						yield return "Neg";
					}
					else
					{
						// "-" is also the core string of Sub, so a "-" token can match both Neg
						// and Sub; context must tell them apart.
						yield return "neg";
						yield return "-";
					}

					break;
				case CalcOps.Abs:
					// Display string is: "Abs", core string is: "abs".
					if (displayStringOnly)
					{
						yield return "Abs";
					}
					else
					{
						yield return "abs";
					}

					break;
			}
		}

		/// <summary>
		/// The precedence of the specified operation.
		/// </summary>
		/// <param name="op">The specified operation.</param>
		/// <returns>The precedence of the operation.</returns>
		public static int Precedence(CalcOps op)
		{
			// A higher number binds tighter. For example, in a + b * c ** d, Add is 0, Mul is 1
			// and Expt is 2, so the power is grouped first and the sum last.
			switch (op)
			{
				case CalcOps.None:
				case CalcOps.Add:
				case CalcOps.Sub:
					return 0;

				case CalcOps.Expt:
				case CalcOps.Exp:
					return 2;

				// Open has the highest value, so no pending operator can ever outrank an open
				// parenthesis.
				case CalcOps.Open:
					return 3;

				// Every operation without its own case, including the unary functions, Mul, Div,
				// Mod and the logical ones, gets precedence 1.
				default:
					return 1;
			}
		}

		/// <summary>
		/// Only BYTE lacks Swap among the bit-string types. Signed integers get Abs and Neg, which
		/// unsigned integers do not. Only REAL and LREAL get the math functions.
		/// </summary>
		private static IEnumerable<CalcOps> DetermineOperationsForType(TypeClass type)
		{
			switch (type)
			{
				case TypeClass.BYTE:
					yield return CalcOps.And;
					yield return CalcOps.Or;
					yield return CalcOps.Xor;
					yield return CalcOps.Inv;
					break;
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.LWORD:
					yield return CalcOps.And;
					yield return CalcOps.Or;
					yield return CalcOps.Xor;
					yield return CalcOps.Swap;
					yield return CalcOps.Inv;
					break;
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.LINT:
				case TypeClass.SINT:
					yield return CalcOps.Add;
					yield return CalcOps.Sub;
					yield return CalcOps.Mul;
					yield return CalcOps.Div;
					yield return CalcOps.Mod;
					yield return CalcOps.Abs;
					yield return CalcOps.Neg;
					yield return CalcOps.Inv;
					break;
				case TypeClass.ULINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
					yield return CalcOps.Add;
					yield return CalcOps.Sub;
					yield return CalcOps.Mul;
					yield return CalcOps.Div;
					yield return CalcOps.Mod;
					yield return CalcOps.Inv;
					break;
				case TypeClass.REAL:
				case TypeClass.LREAL:
					yield return CalcOps.Add;
					yield return CalcOps.Sub;
					yield return CalcOps.Mul;
					yield return CalcOps.Div;
					yield return CalcOps.Abs;
					yield return CalcOps.Neg;
					yield return CalcOps.Exp;
					yield return CalcOps.Expt;
					yield return CalcOps.Frac;
					yield return CalcOps.Ln;
					yield return CalcOps.Sin;
					yield return CalcOps.Asin;
					yield return CalcOps.Cos;
					yield return CalcOps.Acos;
					yield return CalcOps.Tan;
					yield return CalcOps.Atan;
					yield return CalcOps.Sqr;
					yield return CalcOps.Sqrt;
					yield return CalcOps.Round;
					yield return CalcOps.Ceil;
					yield return CalcOps.Floor;
					yield return CalcOps.Trunc;
					break;
				// Any type without its own case, NONE included, gets every operation, so all of
				// them stay available before a data type has been chosen.
				default:
					yield return CalcOps.And;
					yield return CalcOps.Or;
					yield return CalcOps.Xor;
					yield return CalcOps.Swap;
					yield return CalcOps.Inv;
					yield return CalcOps.Add;
					yield return CalcOps.Sub;
					yield return CalcOps.Mul;
					yield return CalcOps.Div;
					yield return CalcOps.Mod;
					yield return CalcOps.Abs;
					yield return CalcOps.Neg;
					yield return CalcOps.Exp;
					yield return CalcOps.Expt;
					yield return CalcOps.Frac;
					yield return CalcOps.Ln;
					yield return CalcOps.Sin;
					yield return CalcOps.Asin;
					yield return CalcOps.Cos;
					yield return CalcOps.Acos;
					yield return CalcOps.Tan;
					yield return CalcOps.Atan;
					yield return CalcOps.Sqr;
					yield return CalcOps.Sqrt;
					yield return CalcOps.Round;
					yield return CalcOps.Ceil;
					yield return CalcOps.Floor;
					yield return CalcOps.Trunc;
					break;
			}
		}
		#endregion methods

		#region fields

		private static Dictionary<TypeClass, IEnumerable<CalcOps>> s_TypesToOperations = new Dictionary<TypeClass, IEnumerable<CalcOps>>();

		#endregion fields
	}
}
