// The source editors of 082's table columns and 095's XY curves as the property grid opens them on a selected column or
// curve: the source property's type editor makes its control, and starts it with the property's type adapter (the
// object, its context), the object's context and the property's value.
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Start.Jobs
{
    static class HmiColumnCurveControls
    {
        /// <summary>
        /// The source editor of a table column (a real-time column: no device tells another source type) made by its manager
        /// under a table view made by its own.
        /// </summary>
        internal static Control TableColumnSource()
        {
            var managers = ProjectManagers();
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView), new HmiObjectManager(typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView)));
            managers.Add(TypeResolver.TableColumn, new Siemens.Welrator.Hmi.Utah.TableColumn.TableColumnManager());
            IHmiObject view = managers[typeof(Siemens.Welrator.Hmi.Utah.TableColumn.TableView)].CreateHmiObject(HmiObjectHandle.Empty, "Table view_1");
            return SourceEditor(managers[TypeResolver.TableColumn].CreateHmiObject(view.Handle, "Column_1").BaseHmiObject);
        }

        /// <summary>The source editor of an XY curve (of tags, the curve's own kind) made by its manager under an XY trend view made by its own.</summary>
        internal static Control XYCurveSource()
        {
            var managers = ProjectManagers();
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView), new HmiObjectManager(typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView)));
            managers.Add(TypeResolver.XYCurve, new Siemens.Welrator.Hmi.Utah.XYCurve.XYCurveManager());
            IHmiObject view = managers[typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView)].CreateHmiObject(HmiObjectHandle.Empty, "XY trend view_1");
            return SourceEditor(managers[TypeResolver.XYCurve].CreateHmiObject(view.Handle, "Curve_1").BaseHmiObject);
        }

        /// <summary>A project's manager context with its manager host.</summary>
        static ManagerHost ProjectManagers()
        {
            var project = new Context(null, null);
            var managers = new ManagerHost(project);
            project.AddService(typeof(IManagerHost), managers);
            return managers;
        }

        /// <summary>The control of the object's source property's type editor, started as the editor starts it.</summary>
        static Control SourceEditor(IHmiObject hmiObject)
        {
            const string property = "SourceProp";
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(hmiObject)[property];
            var editor = (HmiUITypeEditor)descriptor.GetEditor(typeof(UITypeEditor));
            IHmiUITypeEditorControl control = editor.EditorControl;
            control.Start(new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter.UITypeAdapter(null, hmiObject.Context, hmiObject, property), hmiObject.Context, descriptor.GetValue(hmiObject));
            return (Control)control;
        }
    }
}
