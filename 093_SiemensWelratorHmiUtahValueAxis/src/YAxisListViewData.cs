/*
 * Backs a grid view of the Y axes under one parent object, read in ascending SortIndex order and,
 * when an axis handle list is given, narrowed by a filter built from that list. When the grid asks
 * for a new row, OnCreate first checks the axis count against maxNumOfYAxes. It then picks a side
 * and a sort index from the current axes, creates the object through the manager and gives it the
 * first free chart theme colour. Finally it appends the handle to the list and writes the list
 * back through the property descriptor. Every helper reads the manager, parent and list set in the
 * constructor.
 */
#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.GraphXWeb;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
#endregion

namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    internal class YAxisListViewData : HmiObjectViewData
    {
        /// <summary>
        /// Upper bound on the axes under the parent: CanCreateNewObjects compares the count against
        /// it, and GetDefaultAxisSide splits it in half.
        /// </summary>
        private readonly int maxNumOfYAxes;
        /// <summary>
        /// Context of the property being edited. OnCreate writes the updated axis list back through
        /// its PropertyDescriptor, and its Instance supplies the trend view whose axis colours
        /// count as taken.
        /// </summary>
        private readonly ITypeDescriptorContext typeDescr;
        private readonly IHmiObjects manager;
        /// <summary>
        /// May be null; then no handle filter is applied and counts come from loading the parent's
        /// children instead.
        /// </summary>
        private readonly IHmiObjectHandleList axes;
        private HmiObjectHandle parent = HmiObjectHandle.Empty;

        /// <summary>
        /// The base collection is built before this body runs, so the handle filter is added
        /// afterwards to that collection's selector.
        /// </summary>
        public YAxisListViewData(IHmiObjects manager, HmiObjectHandle parent,
            HmiObjectColumn[] columns, IHmiObjectHandleList axisList, int maxNumOfYAxes,
            ITypeDescriptorContext typeDescr) :
            base(((IHmiObjectManagerCollections)manager).GetStaticCollection(null,
            ParentSelector.Create(parent, "SortIndex ASC"), false),
            columns)
        {
            this.typeDescr = typeDescr;
            axes = axisList;
            if (axes != null)
            {
                base.Collection.MemberSelector.AddFilter(new YAxisHandleSelectorFilter(axes));
            }
            this.manager = manager;
            this.parent = parent;
            this.maxNumOfYAxes = maxNumOfYAxes;
        }

        public IHmiObjectHandleList Axes
        {
            get
            {
                return this.axes;
            }
        }

        public HmiObjectHandle Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                // Assigning the same handle returns early and leaves the filter alone.
                if (this.parent == value)
                {
                    return;
                }
                this.parent = value;
                // An existing ParentFilter is updated in place and only a missing one is added, so
                // repeated changes do not stack filters.
                ParentFilter selectorFilter = base.Collection.MemberSelector.GetFilter(typeof(ParentFilter).FullName) as ParentFilter;
                if (selectorFilter == null)
                {
                    selectorFilter = new ParentFilter(parent);
                    base.Collection.MemberSelector.AddFilter(selectorFilter);
                    return;
                }
                selectorFilter.SetHandle(parent);
            }
        }

        /// <summary>
        /// Counts the axes under the parent with a fresh selector, which is narrowed by the handle
        /// list and an ExcludeFilter when a list exists. Creation is allowed only while that count
        /// is below maxNumOfYAxes, so a limit of 4 with 4 counted axes gives false.
        /// </summary>
        private bool CanCreateNewObjects
        {
            get
            {
                Siemens.Welrator.Hmi.Utah.Common.Base.MemberSelector selector = ParentSelector.Create(this.parent, null);
                if (axes != null)
                {
                    selector.AddFilter(new YAxisHandleSelectorFilter(axes));
                    selector.AddFilter(new ExcludeFilter(true, true, true));
                }

                return ((IHmiObjectManagerDataAccess)manager).GetObjectCount(selector) < this.maxNumOfYAxes;
            }
        }

        protected override void OnCreate(HmiObjectViewDataCreateEventArgs args)
        {
            // Without a manager, arguments or room for another axis, nothing is created and the
            // base handler is not called.
            if (manager == null || args == null || !CanCreateNewObjects)
            {
                return;
            }

            IDictionary props = null;
            // When the starting row maps to an object, its Properties dictionary becomes the
            // initial data and gets the side and sort index below. Otherwise an empty table is
            // used.
            IHmiObject item = ConvertToIHmiObject(args.StartingRowId);
            IPropertyAccess access = item as IPropertyAccess;
            if (access != null)
            {
                props = access["Properties"] as IDictionary;
            }

            if (props == null)
            {
                props = new System.Collections.Hashtable();
            }

            // Example: limit 4 and two existing axes both on the left gives halfMax 2, which
            // leftCount reaches, so the new axis goes Right with SortIndex 3.
            int existingCount = GetExistingAxisCount();
            int leftCount, rightCount;
            GetAxisSideCounts(out leftCount, out rightCount);
            props["AxisSide"] = GetDefaultAxisSide(existingCount, leftCount, rightCount);
            props["SortIndex"] = existingCount + 1; 

            // Only the overload taking a name receives props, so when there is no item the side
            // and sort index are set on the created axis afterwards.
            args.NewObject = item != null ? this.manager.CreateHmiObject(parent, item.Name, props) :
                this.manager.CreateHmiObject(parent);


            IHmiYValueAxis axis = args.NewObject?.BaseHmiObject as IHmiYValueAxis;
            if (axis != null)
            {
                if (item == null)
                {
                    if (props.Contains("AxisSide"))
                    {
                        axis.AxisSide = (ValueAxisSide)props["AxisSide"];
                    }
                    if (props.Contains("SortIndex"))
                    {
                        axis.SortIndex = (int)props["SortIndex"];
                    }
                }

                // The axis gets a theme colour not yet used by the trend view's Y axes, whichever
                // create path was taken.
                string defaultTrendThemeColor = GetDefaultTrendThemeColorNoDuplicated();
                axis.AxisScaleColor = new Siemens.Welrator.Hmi.Utah.Common.Base.ComplexColor(new Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor(defaultTrendThemeColor));
            }

            // The whole list is set back on the edited instance, so the property includes the new
            // axis.
            if (axes != null && args.NewObject != null)
            {
                axes.Add(args.NewObject.Handle);
                if (typeDescr?.PropertyDescriptor != null)
                {
                    typeDescr.PropertyDescriptor.SetValue(typeDescr.Instance, axes);
                }
            }
            // The base handler runs last, once the object is fully set up.
            base.OnCreate(args);
        }

        /// <summary>
        /// Collects the theme colours already used by the trend view's axes and returns the first
        /// of Smart-chart-1 to Smart-chart-6 not among them. If all six are taken, Smart-std-text
        /// is returned. Example: axes using Smart-chart-1 and Smart-chart-3 yield Smart-chart-2.
        /// </summary>
        private string GetDefaultTrendThemeColorNoDuplicated()
        {
            HashSet<string> occupiedThemes = new HashSet<string>();

            // A null context is treated like a missing instance. If the instance
            // is not an XYTrendView, no theme counts as taken and Smart-chart-1 is returned.
            XYTrendView trendView = typeDescr?.Instance as XYTrendView;
            if (trendView != null)
            {
                foreach (HmiObjectHandle handle in trendView.YAxes.OfType<HmiObjectHandle>())
                {
                    // Only scale colours that contain theme colours mark a theme as taken; plain
                    // colours leave every theme free.
                    IHmiValueAxis existingAxis = handle.GetHmiObject(manager.Context).BaseHmiObject as IHmiValueAxis;
                    if (existingAxis != null && existingAxis.AxisScaleColor.ContainThemeColors())
                    {
                        occupiedThemes.Add(existingAxis.AxisScaleColor.SimpleColor.ThemeColor);
                    }
                }
            }

            for (int i = 1; i <= 6; i++)
            {
                string candidate = $"Smart-chart-{i}";
                if (!occupiedThemes.Contains(candidate))
                {
                    return candidate;
                }
            }

            return "Smart-std-text";
        }

        /// <summary>
        /// Uses the handle list size when a list exists. Otherwise it loads the parent's children
        /// and counts only Y axes whose side is Left or Right, and it returns 0 without data access
        /// or with an empty parent handle.
        /// </summary>
        private int GetExistingAxisCount()
        {
            if (axes != null)
            {
                return axes.Count;
            }

            IHmiObjectManagerDataAccess dataAccess = manager as IHmiObjectManagerDataAccess;
            if (dataAccess == null || parent == HmiObjectHandle.Empty)
            {
                return 0;
            }

            Common.Base.MemberSelector selector = ParentSelector.Create(parent, "SortIndex ASC");
            System.Collections.IList list = DAHelper.LoadObjects(dataAccess, selector, true);

            int count = 0;
            foreach (object obj in list)
            {
                IHmiYValueAxis valueAxis = ((IHmiObject)obj)?.BaseHmiObject as IHmiYValueAxis;
                if (valueAxis != null)
                {
                    if (valueAxis.AxisSide == ValueAxisSide.Left || valueAxis.AxisSide == ValueAxisSide.Right)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Tallies left and right Y axes among all children of the parent, regardless of the handle
        /// list. Both counts stay 0 when data access or the parent is missing, and other sides are
        /// not counted.
        /// </summary>
        private void GetAxisSideCounts(out int leftCount, out int rightCount)
        {
            leftCount = 0;
            rightCount = 0;

            IHmiObjectManagerDataAccess dataAccess = manager as IHmiObjectManagerDataAccess;
            if (dataAccess == null || parent == HmiObjectHandle.Empty)
            {
                return;
            }

            Common.Base.MemberSelector selector = ParentSelector.Create(parent, "SortIndex ASC");
            System.Collections.IList list = DAHelper.LoadObjects(dataAccess, selector, true);

            foreach (object obj in list)
            {
                IHmiYValueAxis valueAxis = ((IHmiObject)obj)?.BaseHmiObject as IHmiYValueAxis;
                if (valueAxis != null)
                {
                    switch (valueAxis.AxisSide)
                    {
                        case ValueAxisSide.Left:
                            leftCount++;
                            break;
                        case ValueAxisSide.Right:
                            rightCount++;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the left side up to half the limit, with halving done in integers, so a limit of 5
        /// gives halfMax 2. A full left side forces Right and a full right side forces Left;
        /// otherwise the total count decides. With a limit of 4, one left and one right axis give
        /// Right. With a limit of 1, halfMax is 0 and Right is always chosen.
        /// </summary>
        private ValueAxisSide GetDefaultAxisSide(int existingCount, int leftCount, int rightCount)
        {
            int halfMax = maxNumOfYAxes / 2;

            if (leftCount >= halfMax)
            {
                return ValueAxisSide.Right;
            }
            if (rightCount >= halfMax)
            {
                return ValueAxisSide.Left;
            }

            if (existingCount >= halfMax)
            {
                return ValueAxisSide.Right;
            }

            return ValueAxisSide.Left;
        }
    }
}
