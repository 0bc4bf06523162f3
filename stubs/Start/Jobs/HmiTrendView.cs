// Job of the HMI group's graphics (085): the project's repair step run on a trend view screen item and its curves,
// made through the project's managers, as the host runs it when a project is opened.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Curve;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.GraphX;

namespace Start.Jobs
{
    static class HmiTrendView
    {
        [Job("hmi-repair-trend-view", "[nohost] INDEX... - makes a trend view screen item through the project's managers whose curves hold a curve of each sort index INDEX in turn (x: a handle that resolves to no curve), "
            + "runs the project's trend view repair on the project's context and prints each curve's sort index after it (-: the unresolved handle): the curves that resolve are numbered 0, 1, 2 ... in list order; "
            + "with nohost the repair is given a context without the project's managers and repairs nothing")]
        static string RepairTrendView(string[] args)
        {
            bool noHost = args.Length > 0 && args[0] == "nohost";
            args = args.Skip(noHost ? 1 : 0).ToArray();
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-repair-trend-view [nohost] INDEX...");
            }
            // The project's manager context and its manager host with the screen items' and the curves' managers.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(TypeResolver.ScreenItem, new ScreenItemManager());
            managers.Add(TypeResolver.Curve, new HmiObjectManager(TypeResolver.Curve));
            var itemManager = (HmiObjectManager)managers[TypeResolver.ScreenItem];
            var curveManager = (HmiObjectManager)managers[TypeResolver.Curve];
            var view = (TrendView)itemManager.CreateHmiObject(HmiObjectHandle.Empty, "Trend view_1", null, CopyOptions.Default, Guid.Empty, typeof(TrendView));
            var curves = new List<IHmiCurve>();
            foreach (string arg in args)
            {
                if (arg == "x")
                {
                    // A handle of a curve the curve manager does not hold.
                    view.Curves.Add(new HmiObjectHandle(TypeResolver.Curve, Guid.NewGuid()));
                    curves.Add(null);
                    continue;
                }
                var curve = (IHmiCurve)curveManager.CreateHmiObject(view.Handle, null);
                curve.SortIndex = int.Parse(arg, CultureInfo.InvariantCulture);
                view.Curves.Add(((IHmiObject)curve).Handle);
                curves.Add(curve);
            }
            IContext repairContext = noHost ? new Context(null, null) : context;
            new Siemens.Welrator.Hmi.Utah.GraphX.RepairTrendView().Repair(repairContext, false, null, null);
            string indexes = string.Join(" ", curves.Select(c => c == null ? "-" : c.SortIndex.ToString(CultureInfo.InvariantCulture)));
            return noHost
                ? $"{view.Name} (sub type {view.SubType?.Name}): no manager host in the context, nothing repaired: {indexes}"
                : $"{view.Name} (sub type {view.SubType?.Name}): {indexes}";
        }
    }
}
