using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;

/// <summary>The view's grid, its adapter and its project context, as the derived views read them.</summary>
public abstract partial class GridViewBase
{
    protected IGrid Grid => grid;

    protected UtahGridAdapter GridAdapter => gridAdapter;

    protected IContext Context => context;
}
