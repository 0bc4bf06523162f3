/*
 * Holds what the semantic check knows about one call node: the RtgOfCallNode string, the called
 * block, its instance data block and, for multi-instance calls, the instance name and the called
 * data member. Every constructor starts an empty StandardParameters list, which callers fill
 * afterwards, while all other values are fixed at construction.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	internal class SemanticCallInfo
	{
		/// <summary>
		/// Leaves CalledBlock, IdbOfCalledBlock, MultiInstanceName and CalledInstanceData null, so
		/// IsMultiInstance is false.
		/// </summary>
		public SemanticCallInfo(string rtgOfCallNode)
		{
			StandardParameters = new List<string>();
			RtgOfCallNode = rtgOfCallNode;
		}

		public SemanticCallInfo(string rtgOfCallNode, IFBlock calledBlock, IFInstanceDataBlock idbOfCalledBlock = null)
		{
			StandardParameters = new List<string>();
			RtgOfCallNode = rtgOfCallNode;
			CalledBlock = calledBlock;
			IdbOfCalledBlock = idbOfCalledBlock;
			MultiInstanceName = null;
			CalledInstanceData = null;
		}

		public SemanticCallInfo(string rtgOfCallNode, IFBlock calledBlock, IFInstanceDataBlock idbOfCalledBlock,
			string multiInstanceName, IFDataMember calledInstanceData)
		{
			StandardParameters = new List<string>();
			RtgOfCallNode = rtgOfCallNode;
			CalledBlock = calledBlock;
			IdbOfCalledBlock = idbOfCalledBlock;
			MultiInstanceName = multiInstanceName;
			CalledInstanceData = calledInstanceData;
		}

		public string RtgOfCallNode { get; }
		public IFBlock CalledBlock { get; }
		public IFInstanceDataBlock IdbOfCalledBlock { get; }
		/// <summary>
		/// Depends only on MultiInstanceName, so a call counts as multi-instance exactly when a
		/// non-null name was passed, even if CalledInstanceData is null.
		/// </summary>
		public bool IsMultiInstance => MultiInstanceName != null;
		public string MultiInstanceName { get; }
		public IFDataMember CalledInstanceData { get; }
		public List<string> StandardParameters { get; }
	}
}
