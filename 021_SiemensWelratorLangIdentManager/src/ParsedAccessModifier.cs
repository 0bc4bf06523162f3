/*
 * Parses an access modifier string against a shared regular expression and turns its access type
 * letter and access number into an operand width, a number and a validity flag. A match always
 * yields an instance, even when the number is out of range for its width; only a failed match
 * yields none. The instance is immutable, and IsValidModifier reports just whether the pattern
 * matched.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.IdentManager;
using System;
using System.Text.RegularExpressions;
						
namespace	Siemens.Welrator.Lang.IdentManager				.DOL				.Utilities
{
	/// <summary>
	/// class to parse out all necessary information of a given string to create a <see cref="IdentManager.DOLExternal.Ident.Operand"/>
	/// </summary>
	internal						sealed				class				ParsedAccessModifier
	{
		/// <summary>
		/// Shared by all calls; it must supply the named groups AccessNumber and AccessType read
		/// below.
		/// </summary>
		readonly					static				BitAccessModifier											s_rx_BitAccessModifier					=				new BitAccessModifier();

		internal						static				bool															TryParseBitAccessModifier				(string pattern,
			out				ParsedAccessModifier															 parsedAccessModifier)
		{
			if						(pattern														== null)
				throw new			ArgumentNullException							("pattern");

			var							isValidAccessModifier											= true;
			var							modifierWidth													= OperandWidth.Undefined;

			Match						match															 = s_rx_BitAccessModifier.Match(pattern);

			if						(match.Success)
			{
				// A number that does not fit a ushort leaves accessNumber at 0, skips the switch
				// and keeps the width Undefined.
				if					(ushort.TryParse												(match.Groups["AccessNumber"].Value.ToUpperInvariant(), out var accessNumber) == false)
					isValidAccessModifier						= false;
				
				if					(isValidAccessModifier											== true)
				{
					// Type letters are compared upper-cased, so b and B agree; with type B and
					// number 9 the width is Lb, 9 exceeds 7, NoOverflow is false, yet the method
					// still returns true.
					switch			(match.Groups													["AccessType"].Value.ToUpperInvariant())
					{
						case						"X":
							modifierWidth								= OperandWidth.Bit;
							if						(accessNumber											> 63)  
								isValidAccessModifier					= false;
							break;
						case						"B":
							modifierWidth								= OperandWidth.Lb;
							if						(accessNumber											>  7)
								isValidAccessModifier					= false;
							break;
						case						"W":
							modifierWidth								= OperandWidth.Lw;
							if						(accessNumber											>  3)  
								isValidAccessModifier					= false;
							break;
						case						"D":
							modifierWidth								= OperandWidth.Dw;
							if						(accessNumber											>  1)
								isValidAccessModifier					= false;
							break;
						// A matched letter other than X, B, W or D throws rather than returning
						// false.
						default:
							throw new			InvalidOperationException					("Invalid Access Type");
						}
					}
				parsedAccessModifier								= new ParsedAccessModifier						(isValidAccessModifier,
																															 modifierWidth,
																															 accessNumber);
				return				true;
			}
			else
			{
				parsedAccessModifier								= null;
				return				false;
			}
		}

		/// <summary>
		/// Returns true for any match, including one whose number exceeds the limit for its width.
		/// </summary>
		internal						static				bool															IsValidModifier							(string pattern)
		{
			ParsedAccessModifier							 concreteParsedAccessModifier;
			return					TryParseBitAccessModifier						(pattern,
																															 out concreteParsedAccessModifier);
		}

		public							ParsedAccessModifier							(bool				noOverflow,
																															 OperandWidth		modifierWidth,
																															 ushort				accessNumber)
		{
			this.NoOverflow										= noOverflow;
			this.ModifierWidth									= modifierWidth;
			this.AccessNumber									= accessNumber;
		}

		public							bool															NoOverflow
		{
			get;
		}

		public							OperandWidth													ModifierWidth
		{
			get;
		}

		public							ushort															AccessNumber
		{
			get;
		}
	}
}
