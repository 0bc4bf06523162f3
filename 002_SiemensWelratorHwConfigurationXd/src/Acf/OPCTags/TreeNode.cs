/*
 * Base node for a tree of symbol names, holding a parent link, a child list and its own name
 * segment. Virtual members default to no CPU, no content, not a type-safe DB and no serialized
 * output; derived nodes override them.
 */
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Connections.Block.Base;
using Siemens.Welrator.HwConfiguration.Connections.Model;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
	internal class TreeNode
	{
		private TreeNode m_Parent;
		/// <summary>
		/// The constructor does not register the node with its parent, so callers add children
		/// here.
		/// </summary>
		internal List<TreeNode> ListChild = new List<TreeNode>();

		internal TreeNode(TreeNode parent)
		{
			// With an empty name, a child of an unnamed parent prints as "\name".
			TreeStr = "";
			m_Parent = parent;
		}

		internal TreeNode ParentNode
		{
			get { return m_Parent; }
		}

		internal virtual bool IsTypeSafeDb
		{
			get { return false; }
		}

		internal virtual CpuNode CpuNodeObject
		{
			get { return null; }
		}

		internal virtual IConfigObject GetCpu()
		{
			return (CpuNodeObject == null) ? null : CpuNodeObject.Cpu;
		}

		internal string TreeStr { get; set; }

		internal virtual bool HasContent
		{
			get { return false; }
		}

		public override string ToString()
		{
			return GetSymbolname();
		}

		private string GetSymbolname()
		{
			// Only the direct parent's TreeStr is joined, so for A > B > C, C prints "B\C".
			return (m_Parent != null) ? m_Parent.TreeStr + @"\" + TreeStr : TreeStr;
		}

		internal virtual void SerializeSymbolInfo(BinaryWriter binaryWriter, uint version)
		{
		}
	}
}
