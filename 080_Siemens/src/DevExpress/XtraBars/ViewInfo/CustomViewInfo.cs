/*
 * Base for view info objects that compute their layout on demand and report through a ready flag
 * whether that has happened.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.XtraBars.ViewInfo {
	public abstract class CustomViewInfo {
		protected bool ready;
		internal BarDrawParameters drawParameters;
		public CustomViewInfo ParentViewInfo;
		public object SourceObject;
		internal CustomViewInfo(BarDrawParameters parameters) {
			this.drawParameters = parameters;
			this.ParentViewInfo = null;
			this.ready = false;
		}
		public virtual BarDrawParameters DrawParameters { get { return drawParameters; } }
		public virtual void Clear() {
			this.ready = false;
			this.SourceObject = null;
		}
		/// <summary>
		/// Computes with no Graphics and an empty rectangle. Base CalcViewInfo only stores the
		/// source, so this returns true only if an override sets ready.
		/// </summary>
		public virtual bool CheckReady(object sourceObject) {
			if(IsReady) return true;
			CalcViewInfo(null, sourceObject, Rectangle.Empty);
			return IsReady;
		}
		public virtual void CalcViewInfo(Graphics g, object sourceObject, Rectangle r) { SourceObject = sourceObject; }
		public virtual bool IsReady { get { return ready; } }
	}
}
