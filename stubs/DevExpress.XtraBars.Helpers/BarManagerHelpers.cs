// Stands in for the DevExpress control library (no registry serves it): the helpers of a bar manager: the
// docking and recent-items helpers and the painters of its controls and of the editors in its links, one
// painter per kind.
using System;
using System.Collections.Generic;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars.Painters;
using DevExpress.XtraBars.Utils;
using DevExpress.XtraEditors.Painters;
using DevExpress.XtraEditors.Persistent;
namespace DevExpress.XtraBars.Helpers
{
    public class BarManagerHelpers
    {
        private readonly Dictionary<Type, CustomPainter> controlPainters = new Dictionary<Type, CustomPainter>();
        private readonly Dictionary<Type, PainterBaseEdit> editorPainters = new Dictionary<Type, PainterBaseEdit>();

        public BarManagerHelpers(BarManager manager)
        {
            Manager = manager;
            DockingHelper = new BarManagerDockingHelper(manager);
            RecentHelper = new BarManagerRecentHelper(manager);
        }

        public BarManager Manager { get; }

        public BarManagerDockingHelper DockingHelper { get; }

        public BarManagerRecentHelper RecentHelper { get; }

        public virtual CustomPainter GetControlPainter(Type controlType)
        {
            CustomPainter painter;
            if (!controlPainters.TryGetValue(controlType, out painter))
            {
                painter = CreateControlPainter(controlType);
                controlPainters.Add(controlType, painter);
            }
            return painter;
        }

        // Menus and popups draw their links as rows; bars draw a background, a drag handle and their links.
        protected virtual CustomPainter CreateControlPainter(Type controlType)
        {
            if (typeof(CustomPopupBarControl).IsAssignableFrom(controlType)) return new BarSubMenuPainter(Manager);
            if (typeof(CustomBarControl).IsAssignableFrom(controlType)) return new BarPainter(Manager);
            return new CustomPainter(Manager);
        }

        // The layout of a bar control, by its kind.
        public virtual DevExpress.XtraBars.ViewInfo.CustomControlViewInfo CreateControlViewInfo(CustomControl control)
        {
            if (control is DockedDockWindowControl) return new DockedDockWindowControlViewInfo(Manager.DrawParametersCore, control);
            if (control is CustomLinksControl) return new DevExpress.XtraBars.ViewInfo.CustomLinksControlViewInfo(Manager.DrawParametersCore, control);
            return new DevExpress.XtraBars.ViewInfo.CustomControlViewInfo(Manager.DrawParametersCore, control);
        }

        // The painter of the editor that a link shows, by the kind of its settings.
        public virtual PainterBaseEdit GetLinkEditorPainter(PersistentBaseEdit properties)
        {
            Type type = properties == null ? typeof(PersistentBaseEdit) : properties.GetType();
            PainterBaseEdit painter;
            if (!editorPainters.TryGetValue(type, out painter))
            {
                painter = CreateEditorPainter(properties);
                editorPainters.Add(type, painter);
            }
            return painter;
        }

        protected virtual PainterBaseEdit CreateEditorPainter(PersistentBaseEdit properties)
        {
            if (properties is PersistentCheckEdit) return new PainterCheckEdit();
            if (properties is PersistentMemoExEdit) return new PainterMemoExEdit();
            if (properties is PersistentLookUpEdit) return new PainterLookUpEdit();
            if (properties is PersistentImageEdit) return new PainterImageEdit();
            if (properties is PersistentColorEdit) return new PainterColorEdit();
            if (properties is PersistentPopupBase) return new PainterPopup();
            if (properties is PersistentButtonEdit) return new PainterButtonEdit();
            if (properties is PersistentMemoEdit) return new PainterMemoEdit();
            if (properties is PersistentTextEdit) return new PainterTextEdit();
            return new PainterBaseEdit();
        }
    }
}
