namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// An object that handles objects dropped on one of its properties itself.
	/// </summary>
	public interface ITargetDragDrop
	{
		/// <summary>Whether the object handles the drop on the property (okToDrag tells whether it may happen).</summary>
		bool CanDrop(string propertyName, ProjectMergerDragEventArgs args, ref bool okToDrag);

		void Drop(string propertyName, ProjectMergerDragEventArgs args);
	}
}
