using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>Asks a control's owner for the target a drag is dropped on; the owner sets it and the effect.</summary>
	public class GetTargetEventArgs : ProjectMergerDragEventArgs
	{
		private HmiObjectHandle target;
		private string propertyName;

		public GetTargetEventArgs(IProjectMerger merger, DragEventArgs dragEventArgs)
			: base(merger, dragEventArgs)
		{
		}

		/// <summary>The target; empty while the owner has set none.</summary>
		public HmiObjectHandle Target { get { return this.target; } }

		public string PropertyName { get { return this.propertyName; } }

		public void SetTarget(HmiObjectHandle target, string propertyName)
		{
			this.target = target;
			this.propertyName = propertyName;
		}
	}
}
