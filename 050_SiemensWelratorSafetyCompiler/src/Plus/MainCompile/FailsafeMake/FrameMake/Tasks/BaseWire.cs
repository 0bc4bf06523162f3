/*
 * Base for wire instructions that XML deserialization fills from a wire element's attributes: the
 * input block and parameter, a coded flag, constraint strings, version bounds and two flags. Block
 * names are parsed into Block values through DslEnumUtil.Parse. The output block is internal, so
 * subclasses such as Wire set it from their own attribute.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	[DebuggerDisplay("{DebugString(),nq}")]
	[XmlInclude(typeof(Wire))]
	[XmlInclude(typeof(WireFunc))]
	public abstract class BaseWire : BaseInstruction
	{
		[XmlAttribute("inBlock")]
		public string InBlockName
		{
			// The string form is only a view of InBlock, so reading it yields the enum name rather
			// than the text that was read.
			get { return InBlock.ToString(); }
			set { InBlock = DslEnumUtil.Parse<Block>(value); }
		}

		[XmlAttribute("inParameter")]
		public string InParameter { get; set; }

		/// <summary>
		/// Is there a coded wire in the corresponding F-code to this entry.
		/// </summary>
		[XmlAttribute("isCoded")]
		public bool IsCoded { get; set; }

		[XmlAttribute("rioConstraint")]
		public string RioConstraint { get; set; }

		[XmlAttribute("profisafeConstraint")]
		public string ProfisafeConstraint { get; set; }

		private string m_SsvIsGreaterThanOrEquals;

		[XmlAttribute("SafetySystemVersionIsGreaterThanOrEquals")]
		public string SSVIsGreaterThanOrEquals
		{
			get { return m_SsvIsGreaterThanOrEquals; }
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				// Dots become underscores, so 'a.b.c' is stored and returned as 'a_b_c'; a null
				// value throws instead of being stored.
				m_SsvIsGreaterThanOrEquals = value.Replace('.', '_');
			}
		}

		private string m_SsvIsLowerThanOrEquals;

		[XmlAttribute("SafetySystemVersionIsLowerThanOrEquals")]
		public string SSVIsLowerThanOrEquals
		{
			get { return m_SsvIsLowerThanOrEquals; }
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				m_SsvIsLowerThanOrEquals = value.Replace('.', '_');
			}
		}

		[XmlAttribute("isGlobalWiringWithDirectRepresentationInGlobalAccesses")]
		public bool IsGlobalWiringWithDirectRepresentationInGlobalAccesses { get; set; }

		[XmlAttribute("WriteFromFProgramPossible")]
		public bool WriteFromFProgramPossible { get; set; }

		/// <summary>
		/// Settable only through InBlockName, so every value assigned here has gone through the
		/// parser.
		/// </summary>
		internal Block InBlock { get; private set; }

		internal Block OutBlock { get; set; }

		/// <summary>
		/// Implementation of the <see cref="IDslInstruction"/> debug string.
		/// </summary>
		/// <returns>Returns the debug string with wire specific information.</returns>
		protected override string DebugString()
		{
			// The output side is not shown here; subclasses append it after this text.
			return string.Format("{0} In={1}.{2} Coded={3}", base.DebugString(), InBlock, InParameter, IsCoded);
		}
	}
}
