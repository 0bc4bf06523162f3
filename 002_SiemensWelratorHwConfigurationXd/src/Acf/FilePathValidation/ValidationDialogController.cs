using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UserManagement;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.FilePathValidation
{
    internal abstract class ValidationDialogController : PropertyViewControllerBase
    {
        protected abstract string PvcSectionName { get; }

        protected abstract string PvcNodeText { get; }

        protected abstract string PvcAccName { get; }

        protected abstract string AnchorID { get; }

        protected abstract string AcfName { get; }

        protected abstract string UndoTextFileDontGenerate { get; }

        protected abstract string UndoTextFileGenerate { get; }

        protected abstract string UndoTextFilePathChanged { get; }

        protected abstract string UndoTextFilePasswordChanged { get; }

        protected abstract string GetPathAttribute { get; }

        protected abstract string GetFileExtension { get; }

        protected abstract string GetFileTypeName { get; }

        protected virtual IDictionary<string, object> GetClientCallbacks()
        { return default; }

        protected virtual void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        { }

        internal virtual void OnBrowseButtonClick(object sender, EventArgs args)
        { }

        protected virtual void SetHandlerFileGenerate(PropertyAdapterBase adapter, object value)
        { }

        protected virtual void SetHandlerXdbS7RtmInstalled(PropertyAdapterBase adapter, object value)
        { }

        protected virtual void RefreshPropertyAdapter()
        { }

        public abstract object GetHandlerFilePath(PropertyAdapterBase adapter);

        protected abstract void SetHandlerFilePath(PropertyAdapterBase adapter, object value);

        protected abstract object GetHandlerFileGenerate(PropertyAdapterBase adapter);

        internal abstract bool IsFileNameDuplicate(string filepath, ref string resourceId);

        internal abstract bool ShouldModuleTested(IConfigObject configObject);
    }
}
