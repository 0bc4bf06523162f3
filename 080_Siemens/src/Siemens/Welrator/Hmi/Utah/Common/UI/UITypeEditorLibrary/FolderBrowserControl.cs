using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Interfaces;
using Siemens.Welrator.Hmi.Utah.Common.InterfacesUI;
using Siemens.Welrator.Hmi.Utah.Interfaces;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using static Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.Com;
using Siemens.Welrator.Hmi.Utah.Common.UI.Localization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Editor control for folder properties; all behaviour comes from TemplateUIEditorControl.
    /// </summary>
    public class FolderBrowserControl : TemplateUIEditorControl
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderBrowserControl"/> class.
        /// </summary>
        public FolderBrowserControl()
        {
        }

        /// <summary>
        /// Contructor which has to be used.
        /// </summary>
        /// <param name="MyContext">Valid context which includes all base components</param>
        /// <param name="myPropertyName">Propertyname for ResourceManager</param>
        public FolderBrowserControl(IContext MyContext, string myPropertyName) : base(MyContext, myPropertyName)
        {
        }


        public override void Start(ITypeDescriptorContext typeContext, IContext context, Object value)
        {
            base.Start(typeContext, context, value);
        }

        /// <summary>
        /// Releases all used resources.
        /// </summary>
        /// <param name="disposing">Indicator which resources has to releases </param>
        protected override void Dispose(bool disposing)
        {
            // Call extern Base-Function
            base.Dispose(disposing);
        }
    }
}
