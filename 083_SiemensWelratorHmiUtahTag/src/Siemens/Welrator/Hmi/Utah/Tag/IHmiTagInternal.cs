using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// What the tag part does with a tag internally: its core kind and children, its array
	/// elements and init data, address offsets, saving and the handling after a project was
	/// converted or migrated.
	/// </summary>
	public interface IHmiTagInternal : IHmiTag
	{
		TagCoreTypes CoreType { get; }
		int ChildCount { get; }
		IHmiObject ParentHmiObject { get; }
		bool UpdateHierarchy { get; }
		bool AdjustAddressOffset(IHmiTag previousTag);
		bool ForceAreaPointerValid();
		IHmiObject GetArrayElement(int index, bool returnBase);
		bool HasChildrenInternal(Type hmiType);
		IDictionary MergeChildInitData(IDictionary initData);
		void PrepareSave(IDictionary properties);
		void PropagateModified(string key);
		void UpdatePowerTagState();
		void HandleProjectConverted();
		void HandleProjectMigrated();
	}
}
