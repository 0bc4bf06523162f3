using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Wire whose source is chosen by a function, restricted to the listed allowed sources.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	public class WireFunc : BaseWire
	{
		/// <summary>
		/// Protected parameterless constructor, which is still enough for XmlSerializer to create
		/// the object.
		/// </summary>
		protected WireFunc()
		{
			// Created here because the list is get-only; the XML reader adds the allowed elements
			// to this instance.
			Allowed = new List<Allowed>();
		}

		[XmlAttribute("func")]
		public string FuncName
		{
			get { return Func.ToString(); }
			set { Func = DslEnumUtil.Parse<DslFunc>(value); }
		}

		internal DslFunc Func { get; private set; }

		[XmlElement("allowed", typeof(Allowed))]
		public List<Allowed> Allowed { get; }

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
		/// <returns>Returns the debug string with WireFunc specific information.</returns>
		protected override string DebugString()
		{
			return base.DebugString() + " Func=" + FuncName;
		}
	}
}
