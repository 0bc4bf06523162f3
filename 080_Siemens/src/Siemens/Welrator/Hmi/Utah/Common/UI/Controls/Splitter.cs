namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;
	using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;

	/// <summary>
	///		Splitter that invalidates its parent after moving, so that controls
	///		with an outside decorator are repainted.
	/// </summary>
	[DesignerCategory("None")]
	[ToolboxBitmap(typeof (System.Windows.Forms.Splitter))]
	public class Splitter : System.Windows.Forms.Splitter, IAutotestSupport{
		private TestInfoHolder testInfoHolder = new TestInfoHolder();

		public Splitter()
			: base () {}

		public void SetAutotestInfo(string info){
			testInfoHolder.TestInfoText = info;
		}

		public void SetAutotestId(string id) {
			testInfoHolder.AutotestId = id;
		}

		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			testInfoHolder.Handle = Handle;
		}

		protected override void OnHandleDestroyed(EventArgs e) {
			testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed (e);
		}
		
		/// <summary>
		///    Called when the splitter has been moved.
		/// </summary>
		protected override void OnSplitterMoved(SplitterEventArgs e) {
			base.OnSplitterMoved (e);
			// invalidate background control we follow
			UpdateParentBackground( true );
		}
		/// <summary>
		///    Called when the splitter is being moved.
		/// </summary>
		protected override void OnSplitterMoving(SplitterEventArgs e) {
			base.OnSplitterMoving (e);
			// invalidate background control we follow
			UpdateParentBackground( false );
		}

		/// <summary>
		/// Only the final move, bMoved true, repaints. The parent is invalidated once when any
		/// sibling uses an Outside decorator, because such decorations extend past the sibling's
		/// own bounds.
		/// </summary>
		private void UpdateParentBackground( bool bMoved ) {
			// invalidate only once after the splitter has been moved
			if ( null != Parent ) {
				if (bMoved) {
					IDecorator	dec = null;
					// trigger update of all children that appear also BEFORE this control, maybe the background mode is outside
					for (int i=0; i<Parent.Controls.Count; i++) {
						dec = Parent.Controls[i] as IDecorator;
						if ( null != dec ) {
							if ( DecoratorType.Outside == dec.DecorationType ) {
								// Passing false invalidates only the parent surface, not its
								// children.
								Parent.Invalidate( false );
								break;
							}
						}
					}
				}
			}
		}
	}
}
