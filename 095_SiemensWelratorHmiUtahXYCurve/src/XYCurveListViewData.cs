using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.GraphXWeb;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    /// <summary>
    /// the ViewData of HmiXYCurveList <see cref="HmiXYCurveList"/>
    /// </summary>
    internal class XYCurveListViewData : HmiObjectViewData
    {
        ////the XYcurves to be displayed in this list, it's the same object as the properties of XTrend,XYTrendViewer
        ////which means, XYTrend.Curves,XYTrendViewer.Curves and this.curves is the same IHmiObjectHandleList object

        /// <summary>
        /// Gets HmiObjectHandleList of XY Curves owned by the current 
        /// trend
        /// </summary>
        protected IHmiObjectHandleList curves;

        /// <summary>
        /// Gets HmiObjectHandleList of XY Curves owned by the current 
        /// trend
        /// </summary>
        public IHmiObjectHandleList Curves => curves;

        /// <summary>
        /// Stays Empty until the constructor sets it; the Parent setter only touches the filter
        /// when the value actually changes.
        /// </summary>
        protected HmiObjectHandle parent = HmiObjectHandle.Empty;

        /// <summary>
        /// Gets or sets the parent of the curves collection. 
        /// This is the same object that is passed as the first 
        /// argument to the constructor.
        /// </summary>
        /// <value>Curve list parent.</value>
        public HmiObjectHandle Parent
        {
            get => parent;
            set
            {
                // if the parent has changed, modify filter
                if (parent != value)
                {
                    parent = value;

                    // if filter was found, update it, otherwise
                    // add a new filter
                    if (Collection.MemberSelector.GetFilter(typeof(ParentFilter).FullName) is ParentFilter filter)
                    {
                        // The existing ParentFilter is updated in place, so a parent change never
                        // stacks a second parent filter on the collection.
                        filter.SetHandle(parent);
                    }
                    else
                    {
                        // Only reached when no filter is registered under the ParentFilter type's
                        // full name, so one is added and later changes reuse it.
                        filter = new ParentFilter(parent);
                        Collection.MemberSelector.AddFilter(filter);
                    }
                }
            }
        }

        /// <summary>
        /// number of xy curves
        /// </summary>
        private int maxNumOfCurves = 16;

        /// <summary>
        ///     Gets or sets (for an InPlace Editor) the maximum number of curves.
        /// </summary>
        /// <value>Number of max curves.</value>
        public int MaxNumOfCurves
        {
            get => maxNumOfCurves;
            set => maxNumOfCurves = value;
        }

        /// <summary>
        /// the context of the HmiXYCurveList using for InPlace Editor,
        /// I can not find a way to get the context from the InPlace Editor, so I have to pass the context in the constructor
        /// </summary>
        private ITypeDescriptorContext typeDescr;

        private IHmiObjects manager;

        /// <summary>
        /// Initializes a new instance of the XYCurveView.ListView.ViewData class, with the specified HmiObjectManager,
        /// using the specified Parent for the
        /// retrieval of the data, using the specified columns, and optionally
        /// using the specified static list. Construcing a XYCurveView.ListView.ViewData also constructs a <see cref="XYCurveView.ListView.ObjectCollection">XYCurveView.ListView.
        /// ObjectCollection</see> object.
        /// </summary>
        /// <param name="manager">HmiObjectManager that is the source for the list data</param>
        /// <param name="parent">Parent for the data list</param>
        /// <param name="columns">Columns:  describes the columns of the
        /// data that is to be displayed by the List Control</param>
        /// <param name="curveList">List of curve handles. Only list items in this
        /// list will be shown. If this argument is null, a null reference is
        /// passed to the contructor of ObjectCollection.</param>
        /// <param name="typeDescr">the context of the HmiXYCurveList using for InPlace Editor,
        /// I can not find a way to get the context from the InPlace Editor, so I have to pass the context in the constructor</param>
        public XYCurveListViewData(IHmiObjects manager,
                                   HmiObjectHandle parent,
                                   HmiObjectColumn[] columns,
                                   IHmiObjectHandleList curveList,
                                   ITypeDescriptorContext typeDescr)
            : base(manager
                              .GetStaticCollection(null, ParentSelector.Create(parent, "SortIndex ASC"), false),
                   columns)
        {
            // Kept because OnCreate and the color lookup read typeDescr.Instance and
            // typeDescr.PropertyDescriptor without a null check.
            this.typeDescr = typeDescr;
            curves = curveList;
            if (curves != null)
            {
                // Limits the collection to the handles in the curve list, so other children of the
                // same parent stay out of the grid.
                Collection.MemberSelector.AddFilter(new XYCurvesFilter(curves));
            }

            this.manager = manager;
            this.parent = parent;
            if (Columns["SourceProp"] is HmiObjectColumn sourcePropColumn)
            {
                // Repaints the source cell when any of these referenced objects is deleted, not
                // only when the curve itself changes.
                sourcePropColumn.ReferredPropertyNames = new[]
                {
                    "Archive.Deleted",
                    "XAxisArchiveEntry.Deleted",
                    "YAxisArchiveEntry.Deleted",
                    "XAxisTrendTag.Deleted",
                    "YAxisTrendTag.Deleted",
                    "XAxisArrayTag.Deleted",
                    "YAxisArrayTag.Deleted"
                };
            }

            if (Columns["YAxis"] is HmiObjectColumn yAxisColumn)
            {
                yAxisColumn.ReferredPropertyNames = new[] { "YAxis.Deleted", "YAxis.Name" };
            }
        }

        /// <summary>
        /// Checks whether the curves number is equal to MaxNumOfCurves
        /// </summary>
        /// <returns>true for not equal, false for equal</returns>
        private bool CanCreateNewObjects
        {
            get
            {
                // With no manager there is nothing to count, so creation stays allowed.
                var testStatus = true;
                if (manager != null)
                {
                    // A fresh selector rather than the grid's own, so the count uses the exclusion
                    // filter below and not the grid's filters.
                    var memberSelector = ParentSelector.Create(parent, null);
                    if (curves != null)
                    {
                        // The exclusion filter is added only together with the curve-list filter;
                        // with a null list every child of the parent is counted.
                        memberSelector.AddFilter(new XYCurvesFilter(curves));

                        // Always exclude deleted, visible and readonly objects
                        memberSelector.AddFilter(new ExcludeFilter(true,
                                                                   true,
                                                                   true));
                    }

                    // now that we have the member selector, let's get
                    // the collection and compare the sample count
                    if (manager.GetObjectCount(memberSelector) >= MaxNumOfCurves)
                    {
                        testStatus = false;
                    }
                }

                return testStatus;
            }
        }

        /// <summary>
        /// Determines whether a new object can be created within the
        /// XYCurveView.ListView.ViewData. This links the new object to the list of the current parent,
        /// similar to how the PropertyGrid editor creates the default new object.
        /// </summary>
        /// <param name="args">A HmiObjectViewDataCreateEventArgs that contains the event data.</param>
        protected override void OnCreate(HmiObjectViewDataCreateEventArgs args)
        {
            // When the limit is reached nothing is created and base.OnCreate is not called, so no
            // row is added.
            if (manager != null && args != null && CanCreateNewObjects)
            {
                // based on the list item given, we have
                // to create a object of the same type
                var startingRowObject = ConvertToIHmiObject(args.StartingRowId);
                if (startingRowObject is IPropertyAccess hmiObjectParameterProperties)
                {
                    // we now have a XYCurve object, but we
                    // need its parameters and values
                    var props = hmiObjectParameterProperties["Properties"] as IDictionary;
                    if (props != null)
                    {
                        // make sure we have a XYCurve object
                        if (startingRowObject.BaseHmiObject is IHmiXYCurve curve)
                        {
                            // we want to find the data type of the control
                            if (typeDescr.Instance is XYTrendView trendViewCtrl)
                            {
                                // Copies the selected curve's settings, but TrendType comes from
                                // the trend view so the new curve follows the view's data source.
                                props["Display"] = curve.Display;
                                props["Line"] = curve.Line;
                                props["CurveSize"] = curve.CurveSize;
                                props["DotsStyle"] = curve.DotsStyle;
                                props["TrendType"] = trendViewCtrl.DataSourceType;
                                props["Samples"] = curve.Samples;
                                props["XAxisTrendTag"] = curve.XAxisTrendTag;
                                props["YAxisTrendTag"] = curve.YAxisTrendTag;
                                props["XAxisArrayTag"] = curve.XAxisArrayTag;
                                props["YAxisArrayTag"] = curve.YAxisArrayTag;
                                props["Archive"] = curve.Archive;
                                props["XAxisArchiveEntry"] = curve.XAxisArchiveEntry;
                                props["YAxisArchiveEntry"] = curve.YAxisArchiveEntry;
                                props["XAxisPulse"] = curve.XAxisPulse;
                                props["YAxisPulse"] = curve.YAxisPulse;
                                props["XAxisDisplayName"] = curve.XAxisDisplayName;
                                props["YAxisDisplayName"] = curve.YAxisDisplayName;


                                // This copied color is replaced after creation whenever the new
                                // object is an HmiXYCurve.
                                props["CurveColor"] = curve.CurveColor;
                                props["YAxis"] = curve.YAxis;
                            }
                        }
                    }

                    // The new curve is created with the selected curve's name; props can still be
                    // null here when the row has no Properties dictionary.
                    args.NewObject = manager.CreateHmiObject(parent,
                                                             startingRowObject.Name,
                                                             props);

                    if (args.NewObject.BaseHmiObject is HmiXYCurve hmiCurve)
                    {
                        // Gives the new curve a chart color not used by any other curve in the
                        // view.
                        var trendThemeColor = GetDefaultTrendThemeColorNoDuplicated();
                        hmiCurve.CurveColor = new ComplexColor(new SimpleColor(trendThemeColor));
                    }
                }
                else
                {
                    args.NewObject = manager.CreateHmiObject(parent);

                    if (args.NewObject.BaseHmiObject is HmiXYCurve xyCurve)
                    {
                        if (typeDescr.Instance is XYTrendView trendViewCtrl)
                        {
                            xyCurve.TrendType = trendViewCtrl.DataSourceType;
                        }
                    }
                }

                // if we have a list inside a XYTrendView, we must add
                // the new element to the curve handle list
                if (curves != null)
                {
                    // The handle list is shared with the trend view, so adding here and writing it
                    // back through the descriptor makes the new curve part of the view.
                    curves.Add(args.NewObject.Handle);

                    // now update the references
                    typeDescr.PropertyDescriptor.SetValue(typeDescr.Instance,
                                                          curves);
                }

                // at last we call the HmiObjectViewData OnCreate()
                // function to get the item placed in the list
                base.OnCreate(args);
            }
        }

        /// <summary>
        /// Retrieves a trend theme color that has not been assigned to any 
        /// other curve within the associated trend view. Assumes that every curve is assigned
        /// a distinct theme color, not no color.
        /// </summary>
        private string GetDefaultTrendThemeColorNoDuplicated()
        {
            // Holds theme colors only; curves whose color has no theme color are not added.
            HashSet<string> assignedTrendThemeColors = new();

            if (typeDescr.Instance is XYTrendView trendViewCtrl)
            {
                var curveHmiHandles = trendViewCtrl.Curves.OfType<HmiObjectHandle>();

                foreach (var curveHmiHandle in curveHmiHandles)
                {
                    // Each handle is resolved through the manager's context; handles that do not
                    // resolve to an HmiXYCurve are skipped.
                    if (curveHmiHandle.GetHmiObject(manager.Context).BaseHmiObject is HmiXYCurve curve
                        && curve.CurveColor.ContainThemeColors())
                    {
                        assignedTrendThemeColors.Add(curve.CurveColor.SimpleColor.ThemeColor);
                    }
                }
            }

            // Tries the eight chart colors in order and returns the first free one, so with chart
            // colors 1 and 2 taken it returns chart color 3.
            for (int i = 1; i <= 8; i++)
            {
                var color = $"Smart-chart-{i}";
                if (!assignedTrendThemeColors.Contains(color))
                {
                    return color;
                }
            }

            // Default return when every chart color is already assigned
            return "Smart-std-text";
        }
    }
}
