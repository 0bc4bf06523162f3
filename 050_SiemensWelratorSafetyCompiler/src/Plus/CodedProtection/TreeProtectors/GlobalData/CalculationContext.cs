/*
 * Represents one link in a chain of calculation values: each context holds its own value, a debug
 * label and a direction, and points to an optional parent. Contexts walks the chain from this node
 * upward, and Sum adds every Value on it; both are recomputed on each read.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	[DebuggerDisplay("Value={Value}Debug={Debug} Contexts={Contexts}")]
	internal class CalculationContext : ICalculationContext
	{
		public GlobalContextDirectionType DirectionType { get; protected set; }

		public ICalculationContext Parent { get; protected set; }

		public bool HasParent { get; protected set; }

		public IEnumerable<ICalculationContext> Contexts
		{
			get
			{
				// Yields this node first, then each parent until a null parent ends the chain.
				for (ICalculationContext i = this; i != null; i = i.Parent)
				{
					yield return i;
				}
			}
		}

		public string Debug { get; protected set; }

		public long Value { get; protected set; }

		public long Sum
		{
			get
			{
				long total = 0L;
				// Example: value 5, parent 3 and grandparent −2 give a Sum of 6; a context without
				// a parent returns its own Value.
				for (ICalculationContext i = this; i != null; i = i.Parent)
				{
					total += i.Value;
				}
				return total;
			}
		}

		public CalculationContext(long value, string debug, GlobalContextDirectionType directionType, ICalculationContext parent = null)
		{
			Parent = parent;
			HasParent = parent != null;
			Debug = debug;
			Value = value;
			DirectionType = directionType;
		}
	}
}
