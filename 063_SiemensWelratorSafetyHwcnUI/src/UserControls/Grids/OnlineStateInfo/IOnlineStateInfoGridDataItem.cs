/*
 * Online-state grid row that adds an icon and status text to the base row.
 */
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.OnlineStateInfo
{
	internal interface IOnlineStateInfoGridDataItem : IBaseGridDataItem
	{
		string ReflectIcon { get; }

		string ReflectStatusText { get; }
	}
}
