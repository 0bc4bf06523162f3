using System;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A member selector that shows only one text of each group of identical texts (the group
	/// leader) and keeps the groups: which texts are identical to which leader.
	/// </summary>
	public interface IGroupLeaderMemberSelector : IHmiObjectMemberSelector
	{
		void AddGroupLeader(IDactylogram dactylogram, Guid groupLeaderGUID);
		void AddIdenticalTexts(Guid groupLeaderGUID, IList<Guid> listIds, bool createCollection);
		void AddIdenticalTexts(Guid groupLeaderGUID, Guid guid, bool createCollection);
		void ChangeGroupLeader(Guid oldGroupLeaderGUID, Guid newGroupLeaderGUID);
		bool ContainsID(Guid guid);
		Guid GetGroupLeader(Guid guid);
		Guid GetGroupLeader(IDactylogram dactylogram);
		int GetIdenticalTextsCount(Guid groupLeaderGUID);
		IList<Guid> GetIdenticalTextsGUIDs(Guid groupLeaderGUID);
		bool IsGroupLeader(Guid guid);
		void RemoveGroupLeader(Guid groupLeaderGUID);
		void RemoveIdenticalText(Guid guid);
		bool IsAffectedByChangeForFilter(string propertyName, bool isHandle);
	}
}
