/*
 * Declares the contracts behind a view with a primary and a secondary grid: the shared grid base,
 * its view data hooks, a layout adapter that places both grids and a beamer control, and the enum
 * of layouts. The primary base receives its secondary through RightGridBase, and the secondary
 * holds LeftSelectHmiObjectHandle.
 */
using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
    public interface IGridBase : IDisposable
    {
        Row[] HandleGridSelection(Cell[] selectedCells);

        UtahGridAdapter DoConnectViewData(IGrid grid, IContext context);

        void PostDoOperation();

        /// <summary>
        /// HookEvents and UnHookEvents are declared as a pair, and IDisposable adds Dispose next to
        /// them.
        /// </summary>
        void HookEvents();

        void UnHookEvents();

        void SetGridColumnsWidth();

        void HandleDeviceTypeChange(object source, DeviceTypeChangeEventArgs args);

        HmiObjectHandle GetBaseHandle();

        Type HmiType { get; }

        IViewData ViewData { get; }

        string GridTitle { get; }

        ITransactionHost TransactionHost { get; set; }

        IGrid Grid { get; }

        IGrid BodyGrid { get; }

        UtahGridAdapter GridAdapter { get; }
    }

    public interface IGridBaseViewData
    {
        ColumnDescription[] GetColumnDescriptions(int nWidth);
    }

    public interface ILayoutAdapter
    {
        Control BeamerControl { get; }

        void SetControlRefereces(LabelGridControl PrimaryGridBase, LabelGridControl SecondaryGridBase, Control PriSecGridsViewBase);

        void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified, bool noViewData);

        void SetBeamer(int beamOrigin);
    }

    public interface IPrimaryGridBase : IGridBase
    {
        /// <summary>
        /// RightGridBase can only be set, so this interface gives no way to ask a primary base for
        /// its secondary.
        /// </summary>
        ISecondaryGridBase RightGridBase { set; }
    }

    public interface ISecondaryGridBase : IGridBase
    {
        object LeftSelectHmiObjectHandle { get; set; }
    }

    public interface ISecondaryGridBaseViewData
    {
        object SelectedHandle { get; set; }

        int StatusColumn { get; }
    }

    public enum LayoutKind
    {
        Vertical = 0,
        Horizontal = 1,
        /// <summary>
        /// HorizontalAssignment takes 2.
        /// </summary>
        HorizontalAssignment
    }
}
