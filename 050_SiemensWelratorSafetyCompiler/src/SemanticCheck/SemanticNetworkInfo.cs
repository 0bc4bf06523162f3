/*
 * Takes a snapshot of the context's current network when constructed: its multi-root flag, whether
 * it has no nodes, its CompileUnitRefId and its display number. It then groups NetworkType into
 * send, receive and direct comm-block calls. Only NetworkType can change after construction, and
 * it starts as Simple.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	internal class SemanticNetworkInfo
	{
		public NetworkType NetworkType { get; set; }
		public int NetId { get; }
		public int NetworkDisplayNumber { get; }
		public bool HasMultiRoot { get; }
		public bool IsEmpty { get; }

		/// <summary>
		/// Requires context.CurrentNetwork to be set. The display number comes from the context's
		/// lazy value, not directly from the net.
		/// </summary>
		public SemanticNetworkInfo(ISemanticContext context)
		{
			NetworkType = NetworkType.Simple;
			HasMultiRoot = context.CurrentNetwork.HasMultiRoot;
			IsEmpty = !context.CurrentNetwork.FNodes.Any();
			NetId = context.CurrentNetwork.CompileUnitRefId;
			NetworkDisplayNumber = context.CurrentNetworksDisplayNumber;
		}

		public bool IsAnySend()
		{
			return (NetworkType == NetworkType.SendDp) ||
				   (NetworkType == NetworkType.SendS7) ||
					(NetworkType == NetworkType.SendDpCaller);
		}

		public bool IsAnyRcv()
		{
			return (NetworkType == NetworkType.RcvDp) ||
				(NetworkType == NetworkType.RcvS7) ||
					(NetworkType == NetworkType.RcvDpCaller);
		}

		public bool IsCommBlock()
		{
			return IsAnySend() || IsAnyRcv();
		}

		/// <summary>
		/// Counts only the four direct Send and Rcv types, leaving out SendDpCaller and
		/// RcvDpCaller, which IsCommBlock includes.
		/// </summary>
		public bool IsCommBlockDirectCall()
		{
			return (NetworkType == NetworkType.SendDp) ||
				(NetworkType == NetworkType.SendS7) ||
			  (NetworkType == NetworkType.RcvDp) ||
			  (NetworkType == NetworkType.RcvS7);
		}
	}
}
