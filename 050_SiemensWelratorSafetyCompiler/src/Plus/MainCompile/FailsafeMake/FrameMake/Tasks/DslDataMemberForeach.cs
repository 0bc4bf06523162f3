/*
 * A loop instruction over the data members of a block's container, read from XML. The block name
 * is parsed into a Block, and the ofType attribute is turned into a set of TypeClass values that
 * serves as a type filter. Accept only hands the instance to the visitor's matching Visit
 * overload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	[DebuggerDisplay("{DebugString(),nq}")]
	public class DslDataMemberForeach : DslInstruction
	{
		public DslDataMemberForeach()
		{
			// Starts with an empty filter, so the getter yields an empty string when no ofType
			// attribute is read; with DefaultValue("") the serializer then writes no attribute.
			OfTypeFilter = Enumerable.Empty<TypeClass>();
		}

		[XmlAttribute("block")]
		public string BlockName
		{
			get { return Block.ToString(); }
			set { Block = DslEnumUtil.Parse<Block>(value); }
		}

		internal Block Block { get; private set; }

		[XmlAttribute("datamemberContainer")]
		public string DataMemberContainer { get; set; }

		[XmlAttribute("ofType")]
		[DefaultValue("")]
		public string OfTypeString
		{
			get
			{
				var buffer = new StringBuilder();
				foreach (var type in OfTypeFilter)
				{
					buffer.Append(type);
					buffer.Append(",");
				}
				if (buffer.Length > 0)
				{
					// Drops the trailing separator: entries A and B build 'A,B,', which is
					// returned as 'A,B'.
					buffer.Remove(buffer.Length - 1, 1); // Removing last ','
				}
				return buffer.ToString();
			}
			set
			{
				if (value == null)
				{
					OfTypeFilter = Enumerable.Empty<TypeClass>();
				}
				else
				{
					// Every space is removed from each piece before parsing, and the HashSet drops
					// repeats, so 'X, Y, X' gives the set {X, Y}.
					OfTypeFilter = new HashSet<TypeClass>(value.Split(',').Select(t => DslEnumUtil.Parse<TypeClass>(t.Replace(" ", string.Empty))));
				}
			}
		}

		internal IEnumerable<TypeClass> OfTypeFilter { get; set; }

		[XmlAttribute("scopeId")]
		public string ScopeId { get; set; }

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
		/// <returns>Returns the debug string with DataMemberForeach specific information.</returns>
		protected override string DebugString()
		{
			return string.Format("{0} Block={1} DataMember={2} OfType={3}", base.DebugString(), Block, DataMemberContainer, OfTypeString);
		}
	}
}
