/*
 * An instruction that names a macro by lookup id, with source and destination type selectors; all
 * three are parsed from XML attributes into enum values. It owns its child instructions through
 * DslInstruction.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	[DebuggerDisplay("{DebugString(),nq}")]
	public class PlaceMacro : DslInstruction
	{
		public PlaceMacro()
		{
			// Both types start as Undef, and the serializer calls a setter only for an attribute
			// that is present, so a missing srcSelector or destSelector stays Undef.
			DestType = SrcType = TypeClass.Undef;
		}

		[XmlAttribute("id")]
		public string MacroLookupIdString
		{
			get { return MacroLookupId.ToString(); }
			// MacroLookupId gets no such start value, so without an id attribute it keeps the
			// enum's default value.
			set { MacroLookupId = DslEnumUtil.Parse<MacroLookupIds>(value); }
		}

		[XmlAttribute("srcSelector")]
		public string SrcTypeSelector
		{
			get { return SrcType.ToString(); }
			set { SrcType = DslEnumUtil.Parse<TypeClass>(value); }
		}

		[XmlAttribute("destSelector")]
		public string DestTypeSelector
		{
			get { return DestType.ToString(); }
			set { DestType = DslEnumUtil.Parse<TypeClass>(value); }
		}


		internal MacroLookupIds MacroLookupId { get; set; }

		internal TypeClass DestType { get; set; }

		internal TypeClass SrcType { get; set; }

		/// <summary>
		/// Implementation of the <see cref="BaseInstruction.Accept"/> method.
		/// </summary>
		/// <param name="visitor">The visitor to call.</param>
		/// <exception cref="ArgumentNullException"/>
		public override void Accept(IDslVisitor visitor)
		{
			if (visitor == null)
			{
				throw new ArgumentNullException("visitor");
			}
			visitor.Visit(this);
		}

		/// <summary>
		/// Implementation of the <see cref="IDslInstruction.DebugString"/> method.
		/// </summary>
		/// <returns>Returns the debug string with PlaceMacro specific information.</returns>
		protected override string DebugString()
		{
			// Shows the parsed values, so a missing selector appears as Undef.
			return base.DebugString() + " Id=" + MacroLookupIdString + " Src=" + SrcTypeSelector + " Dest=" + DestTypeSelector;
		}
	}
}
