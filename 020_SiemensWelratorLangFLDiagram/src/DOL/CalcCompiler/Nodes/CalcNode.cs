/*
 * Base node of the calc expression tree. It casts the parent, child and sibling links of its base
 * class to CalcNode, so a link to a node of another type reads as null. It takes its Output from
 * the nearest StorageNode ancestor. Generate visits the children left to right without producing a
 * statement of its own.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
	internal class CalcNode : UrNode
	{
		public CalcNode(CalcCompiler calcCompiler)
		{
			// Null is rejected here, so derived nodes can rely on CalcCompiler being set.
			CalcCompiler = calcCompiler ?? throw new ArgumentNullException(nameof(calcCompiler));
		}

		protected CalcCompiler CalcCompiler
		{
			get;
		}

		public virtual IIdent Output
		{
			// Needs a StorageNode among the ancestors, because ResultNode is null when there is
			// none.
			get { return ResultNode.Output; }
		}

		/// <summary>
		/// Get the parent node.
		/// </summary>
		public CalcNode Parent
		{
			// The 'as' cast yields null for a non-CalcNode parent, and that null also ends the
			// upward walks in ResultNode and InputNode.Root.
			get { return base.Parent as CalcNode; }
		}

		/// <summary>
		/// Get/set the first child node.
		/// </summary>
		public CalcNode First
		{
			get { return base.First as CalcNode; }
			set { base.First = value; }
		}

		/// <summary>
		/// Get/set the last child node.
		/// </summary>
		public CalcNode Last
		{
			get { return base.Last as CalcNode; }
			set { base.Last = value; }
		}

		/// <summary>
		/// Get/set the right sibling node.
		/// </summary>
		public CalcNode Right
		{
			get { return base.Right as CalcNode; }
			set { base.Right = value; }
		}
		/// <summary>
		/// Get/set the left sibling node.
		/// </summary>
		public CalcNode Left
		{
			get { return base.Left as CalcNode; }
			set { base.Left = value; }
		}

		/// <summary>
		/// Get the storage node.
		/// </summary>
		public virtual StorageNode ResultNode
		{
			get
			{
				// The search starts at Parent, so a StorageNode never finds itself. For Storage →
				// Op → Input, the walk from Input visits Op, then Storage, and returns Storage.
				CalcNode node = Parent;
				while (node != null && !(node is StorageNode))
				{
					node = node.Parent;
				}
				return node as StorageNode;
			}
		}

		protected static TypeClass OType(IFLDPartConnection con)
		{
			return con.Part.SrcType;
		}

		public virtual IPlusStatement Generate(IFLDPlusFragment frag, IFLDPartConnection con, ICalcCompilerDebugInfo debugInfo)
		{
			if (frag == null)
				throw new ArgumentNullException(nameof(frag));

			if (con == null)
				throw new ArgumentNullException(nameof(con));

			// Children run in order from First along Right. Their return values are dropped, and
			// this base version always returns null.
			for (CalcNode cur = First; cur != null; cur = cur.Right)
			{
				cur.Generate(frag, con, debugInfo);
			}
			return null;
		}

		internal virtual InsertPos Insert(OpNode NodeToAdd, CalcCompiler cmp)
		{
			// By default the new operator node goes below the compiler's insertion point, and the
			// method reports InsertPos.Below.
			cmp.InsertOpBelowIP(NodeToAdd);

			return InsertPos.Below;
		}

		public override string StrOut()
		{
			// Native idents are printed by RefId and all others by Name.
			if (Output is Lang.IdentManager.DOLExternal.Ident.INativeIdent)
			{
				return "Output refid=" + Output.RefId;
			}
			else
			{
				return "Output =" + Output.Name;
			}
		}
	}
}
