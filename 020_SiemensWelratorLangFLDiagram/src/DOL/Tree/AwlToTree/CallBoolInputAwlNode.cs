/*
 * Holds an IFLDAwlNode together with an IIdent compiler bit; the constructor throws
 * ArgumentNullException for either null argument, and both fields are set only there, so Node and
 * CompilerBit never return null.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Model.Graphics;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
	internal class CallBoolInputAwlNode
	{
		public CallBoolInputAwlNode(IFLDAwlNode andNode, IIdent compilerBit)
		{
			if(andNode == null)
			{
				throw new ArgumentNullException("andNode");
			}
			if(compilerBit == null)
			{
				throw new ArgumentNullException("compilerBit");
			}
			this.m_node = andNode;
			this.m_compilerBit = compilerBit;
		}

		public IFLDAwlNode Node
		{
			get{ return this.m_node; }
		}

		public IIdent CompilerBit
		{
			get{ return this.m_compilerBit; }
		}

		private IFLDAwlNode m_node = null;
		private IIdent m_compilerBit = null;
	}
}
