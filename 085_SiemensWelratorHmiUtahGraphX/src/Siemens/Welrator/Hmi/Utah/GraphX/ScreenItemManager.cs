using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Screen;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// The manager of the screen items: an item is made as the class of its sub type where that is a
	/// screen item class (e.g. a trend view), else as a plain screen item.
	/// </summary>
	public class ScreenItemManager : HmiObjectManager, IScreenItemManager
	{
		public ScreenItemManager()
			: base(typeof(HmiScreenItem))
		{
		}

		protected override IInternalHmiObject DoCreateHmiObject(IPropertyTable data)
		{
			Type subType = data["SubType"] as Type;
			if (subType != null && typeof(HmiScreenItem).IsAssignableFrom(subType) && !subType.IsAbstract)
			{
				return (IInternalHmiObject)Activator.CreateInstance(subType, true);
			}
			return base.DoCreateHmiObject(data);
		}
	}
}
