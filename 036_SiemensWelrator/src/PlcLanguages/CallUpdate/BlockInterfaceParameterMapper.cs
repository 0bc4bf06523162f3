using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.CallUpdate
{
	public class BlockInterfaceParameterMapper : IParameterMapper
	{
		private readonly IBlockInterfaceInfoInternal m_OldBlockInterfaceInfo;

		private readonly IBlockInterfaceInfoInternal m_NewBlockInterfaceInfo;

		public BlockInterfaceParameterMapper(IBlockInterfaceInfoInternal oldBlockInterfaceInfo, IBlockInterfaceInfoInternal newBlockInterfaceInfo)
		{
			if (oldBlockInterfaceInfo == null)
			{
				throw new ArgumentNullException("oldBlockInterfaceInfo");
			}
			if (newBlockInterfaceInfo == null)
			{
				throw new ArgumentNullException("newBlockInterfaceInfo");
			}
			this.m_OldBlockInterfaceInfo = oldBlockInterfaceInfo;
			this.m_NewBlockInterfaceInfo = newBlockInterfaceInfo;
		}

		/// <summary>
		/// Returns the new index of an old parameter, or -1. Matches are preferred in order:
		/// same first id when the creation ids match, then an exact name, then the first InOut
		/// slot for an InOut parameter.
		/// </summary>
		public int Map(int oldParameterPosition, out GetNewParaNumMatchType matchType)
		{
			matchType = GetNewParaNumMatchType.Undef;
			// The constructor already rejects nulls, so this branch cannot be reached from a
			// constructed object.
			if (this.m_OldBlockInterfaceInfo == null || this.m_NewBlockInterfaceInfo == null)
			{
				matchType = GetNewParaNumMatchType.Error;
				return -1;
			}
			IList<IBlockParameterInfo> blockParameterInfos = this.m_OldBlockInterfaceInfo.BlockParameterInfos;
			if (oldParameterPosition < 0 || blockParameterInfos == null || blockParameterInfos.Count <= oldParameterPosition)
			{
				matchType = GetNewParaNumMatchType.Error;
				return -1;
			}
			IBlockParameterInfo blockParameterInfo = blockParameterInfos[oldParameterPosition];
			bool isSameCreationId = this.m_OldBlockInterfaceInfo.CreationId == this.m_NewBlockInterfaceInfo.CreationId;
			bool isInOutParameter = blockParameterInfo.Section == Section.InOut;
			int nameMatchIndex = -1;
			int firstInOutIndex = -1;
			int newParameterCount = (this.m_NewBlockInterfaceInfo.BlockParameterInfos == null) ? 0 : this.m_NewBlockInterfaceInfo.BlockParameterInfos.Count;
			for (int i = 0; i < newParameterCount; i++)
			{
				IBlockParameterInfo blockParameterInfo2 = this.m_NewBlockInterfaceInfo.BlockParameterInfos[i];
				if (isSameCreationId && blockParameterInfo.IdPath != null && blockParameterInfo2.IdPath != null && blockParameterInfo.IdPath.Length != 0 && blockParameterInfo2.IdPath.Length != 0 && blockParameterInfo.IdPath[0] == blockParameterInfo2.IdPath[0])
				{
					matchType = GetNewParaNumMatchType.IdPath;
					return i;
				}
				// The first InOut slot in the new interface is kept as a fallback for an InOut parameter.
				if (isInOutParameter && firstInOutIndex == -1 && blockParameterInfo2.Section == Section.InOut)
				{
					firstInOutIndex = i;
				}
				// The first name match is only kept; a later id match still takes
				// priority.
				if (nameMatchIndex == -1 && string.CompareOrdinal(blockParameterInfo2.Name, blockParameterInfo.Name) == 0)
				{
					matchType = GetNewParaNumMatchType.Name;
					nameMatchIndex = i;
				}
			}
			if (nameMatchIndex == -1 && firstInOutIndex != -1)
			{
				matchType = GetNewParaNumMatchType.Section;
				return firstInOutIndex;
			}
			// If nothing matched, the match type stays Undef and the result is -1.
			return nameMatchIndex;
		}
	}
}
