/*
 * A UIPoint lets a property grid edit one point of a PointsCollection, the point at the 1-based
 * index Number, through two integer properties, PosX and PosY. Setting either one writes a new
 * Point into the collection. If the descriptor context's instance is an IScreenItemView, it then
 * recomputes the collection bounds, gives them to the view, raises a "Points" change with a clone
 * of the item's points, repaints, and updates the grab handles. The nested converter turns typed
 * text into an int and rejects coordinates that lie too far outside the item's current bounds. The
 * converter reads the UIPoint's stored context, so that context's instance must be an
 * IScreenItemView.
 */
using System;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.GraphX.Design.Services;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Wraps one point of a shared PointsCollection; several UIPoint objects can wrap the same
    /// collection, each with its own Number.
    /// </summary>
    class UIPoint
    {
        /// <summary>
        /// Converter used by PosX and PosY, so text typed in the grid is checked against the owning
        /// item's geometry before the setter runs.
        /// </summary>
        private class ScreenCoordinateTypeConverter : IntegerTypeConverter
        {
            /// <summary>
            /// Only string input is range-checked; the property name decides whether the X or the Y
            /// limits apply, and any other property name gets no range check.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                string s = value as string;
                if (s != null)
                {
                    // Text that is not a valid integer throws here, before any range check.
                    int val = Convert.ToInt32(s);
                    // The item comes from the UIPoint's stored context, not from the converter's
                    // own context, whose Instance is the UIPoint itself.
                    IScreenItemView screenItemView = (IScreenItemView)((UIPoint)context.Instance).typeContext.Instance;
                    Rectangle bounds = screenItemView.Bounds;
                    if (string.Compare(context.PropertyDescriptor.Name, "PosX") == 0)
                    {
                        // The allowed band is the bounds widened on both sides by how much the
                        // item could still grow; e.g. X=100, Width=300, max width 2000 gives extra
                        // 1700, so the range is -1600 to 2100.
                        int extraBounds = Math.Max(GetMaxScreenItemWidth(screenItemView) - bounds.Width, 0);
                        int min = bounds.X - extraBounds;
                        int max = bounds.Right + extraBounds;
                        if (val < min || val > max)
                        {
                            throw new ArgumentException("Entry outside range.");
                        }
                    }
                    else if (string.Compare(context.PropertyDescriptor.Name, "PosY") == 0)
                    {
                        // Same rule as for X, using the maximum height and the top and bottom
                        // edges.
                        int extraBounds = Math.Max(GetMaxScreenItemHeight(screenItemView) - bounds.Height, 0);
                        int min = bounds.Y - extraBounds;
                        int max = bounds.Bottom + extraBounds;
                        if (val < min || val > max)
                        {
                            throw new ArgumentException("Entry outside range.");
                        }
                    }
                    return val;
                }
                return base.ConvertFrom(context, culture, value);
            }

            /// <summary>
            /// Reads the maximum from a single Device.RangeAttribute on the proxy's Width property;
            /// a missing proxy, property or attribute, more than one attribute, or a MaxValue that
            /// is not an integer falls back to 2000.
            /// </summary>
            private int GetMaxScreenItemWidth(IScreenItemView screenItem)
            {
                Device.RangeAttribute[] customAttrs = (Device.RangeAttribute[])screenItem.HmiScreenItem.Proxy?.GetType().GetProperty("Width")?.GetCustomAttributes(typeof(Device.RangeAttribute), false);
                if (customAttrs?.Length == 1 && Int32.TryParse(customAttrs[0]?.MaxValue?.ToString(), out int widthMax))
                {
                    return widthMax;
                }
                return 2000;
            }
            /// <summary>
            /// Same lookup as the width, on the proxy's Height property.
            /// </summary>
            private int GetMaxScreenItemHeight(IScreenItemView screenItem)
            {
                Device.RangeAttribute[] customAttrs = (Device.RangeAttribute[])screenItem.HmiScreenItem.Proxy?.GetType().GetProperty("Height")?.GetCustomAttributes(typeof(Device.RangeAttribute), false);
                if (customAttrs?.Length == 1 && Int32.TryParse(customAttrs[0]?.MaxValue?.ToString(), out int heightMax))
                {
                    return heightMax;
                }
                return 2000;
            }

        }

        /// <summary>
        /// Collection holding the edited point; it is written directly by the PosX and PosY
        /// setters.
        /// </summary>
        PointsCollection pc;
        /// <summary>
        /// Context of the edited property; its Instance is expected to be the screen item view
        /// whose shape the points define.
        /// </summary>
        ITypeDescriptorContext typeContext;

        public UIPoint(PointsCollection pc, ITypeDescriptorContext context)
        {
            this.pc = pc;
            this.typeContext = context;
        }
        /// <summary>
        /// 1-based index into pc; the getters and setters use Number - 1, so it must be between 1
        /// and the collection's count.
        /// </summary>
        public int Number { get; set; }
        [DefaultValue(0), TypeConverter(typeof(ScreenCoordinateTypeConverter))]
        public int PosX
        {
            get { return pc[Number - 1].X; }
            set
            {
                IScreenItemView screenItemView = null;
                if (typeContext != null)
                    screenItemView = typeContext.Instance as IScreenItemView;

                // Replaces the whole Point, keeping the current Y.
                pc[Number - 1] = new Point(value, PosY);

                if (screenItemView != null)
                {
                    // The clone of the item's current Points value is passed as the old value in
                    // the change notification.
                    PointsCollection oldValue = null;
                    IHmiScreenItem hmiScreenItem = null;
                    IUtahSite site = (IUtahSite)screenItemView.Site;
                    if (site != null)
                        hmiScreenItem = site.HmiObject as IHmiScreenItem;

                    if (hmiScreenItem != null)
                        oldValue = (PointsCollection)((PointsCollection)hmiScreenItem["Points"]).Clone();

                    // The view's bounds are taken from the updated points, and the collection's
                    // reference data is rebuilt against those same bounds before the view is
                    // resized.
                    Rectangle pcBounds = pc.Bounds;
                    pc.RebuildRefArray(pcBounds);
                    screenItemView.Bounds = pcBounds;

                    if (hmiScreenItem != null && oldValue != null)
                    {
                        // The notification is raised only when the item exposes a Points value to
                        // clone.
                        hmiScreenItem.CallOnObjectChange("Points", oldValue);
                        oldValue = null;
                    }
                    screenItemView.Refresh();
                    //needed to update the diamond shaped handles
                    if (site != null && screenItemView is ScreenItemView)
                    {
                        // The grab handles are refreshed only for ScreenItemView instances whose
                        // site provides the service.
                        IGrabHandleService grabHandleSvc = site.GetService(typeof(IGrabHandleService)) as IGrabHandleService;
                        if (grabHandleSvc != null)
                            grabHandleSvc.Update();
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of PosX for the Y coordinate; the steps after the write are the same.
        /// </summary>
        [DefaultValue(0), TypeConverter(typeof(ScreenCoordinateTypeConverter))]
        public int PosY
        {
            get { return pc[Number - 1].Y; }
            set
            {
                IScreenItemView screenItemView = null;
                if (typeContext != null)
                    screenItemView = typeContext.Instance as IScreenItemView;

                // Replaces the whole Point, keeping the current X.
                pc[Number - 1] = new Point(PosX, value);

                if (screenItemView != null)
                {
                    PointsCollection oldValue = null;
                    IHmiScreenItem hmiScreenItem = null;
                    IUtahSite site = (IUtahSite)screenItemView.Site;
                    if (site != null)
                        hmiScreenItem = site.HmiObject as IHmiScreenItem;

                    if (hmiScreenItem != null)
                        oldValue = (PointsCollection)((PointsCollection)hmiScreenItem["Points"]).Clone();

                    Rectangle pcBounds = pc.Bounds;
                    pc.RebuildRefArray(pcBounds);
                    screenItemView.Bounds = pcBounds;
                    if (hmiScreenItem != null && oldValue != null)
                    {
                        hmiScreenItem.CallOnObjectChange("Points", oldValue);
                        oldValue = null;
                    }
                    screenItemView.Refresh();
                    //needed to update the diamond shaped handles
                    if (site != null && screenItemView is ScreenItemView)
                    {
                        IGrabHandleService grabHandleSvc = site.GetService(typeof(IGrabHandleService)) as IGrabHandleService;
                        if (grabHandleSvc != null)
                            grabHandleSvc.Update();
                    }
                }
            }
        }
        /// <summary>
        /// Shows a localized caption from this type's resources in the grid, or "Point" when the
        /// resource has no "UIPoint" string.
        /// </summary>
        public override string ToString()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UIPoint));
            if (resources != null)
            {
                string val = resources.GetObject("UIPoint") as string;
                if (val != null)
                    return val;
            }
            return "Point";
        }
    }
}
