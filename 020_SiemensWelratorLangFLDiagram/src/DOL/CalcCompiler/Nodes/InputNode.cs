/*
 * Leaf node for one input connection of a calc expression. Its Output comes from the ident
 * referenced by the connection's wire rather than from a storage ancestor. Root walks upward to
 * the enclosing RootNode.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Symbols.DOLExternal.InternalResult;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
	/// <summary>
	/// Represents *one* input pin of an FLD* calc expression.
	/// </summary>
	internal class InputNode : CalcNode
	{
		private readonly IFLDPartConnection m_Connection;

		public InputNode(IFLDPartConnection connection, CalcCompiler calcCompiler) : base(calcCompiler)
		{
			m_Connection = connection;
		}

		public override IIdent Output
		{
			// Overrides the lookup through ResultNode, so an input node needs no StorageNode
			// ancestor to have an Output.
			get { return m_Connection.Wire.PlusGeneratorWireData().Reference.Ident; }
		}

		public IFLDPartConnection InConnection
		{
			get { return m_Connection; }
		}

		public override string Info()
		{
			string s = Output.Name;
			return "InputNode " + base.Info() + " " + s;
		}

		public RootNode Root
		{
			get
			{
				CalcNode n = this;

				// Starts at the node itself and returns null if no RootNode lies on the path
				// upward.
				while (n != null && !(n is RootNode))
				{
					n = n.Parent;
				}

				return n as RootNode;
			}
		}
	}
}
