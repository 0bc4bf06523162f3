using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A tabbed frame of the editing area: the folder it shows, its view type and its tab.
	/// </summary>
	public interface IEditFrame : IFrame, IResource
	{
		IHmiObject FolderFrame { get; set; }
		string ViewTypeFrame { get; set; }
		void SelectTab();
		void RefreshTabImage();
		void CloseEditFrame(IView selPage);
		bool Visible { get; set; }
	}
}
