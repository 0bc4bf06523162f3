using System.IO;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Data;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.FilePathValidation
{
    internal abstract class AcfFilePathValidation : AcfBase
    {
        protected abstract IAcf GetExchangeAcf { get; }

        protected abstract bool ShouldFileGenerate { get; }

        protected abstract string GetExchangeFeatureLossID { get; }

        protected abstract PropertyViewControllerBase CreateDialogController();

        protected abstract string DefaultFeedbackServiceId { get; }

        protected abstract void MethodGetPropertyViewControlId(IMethodData methodData);

        protected abstract void MethodCheckConsistency(IMethodData methodData);

        protected virtual void CheckConsistency(ICheckConsistencyMethodData methodData)
        { }

        protected abstract void OnCreateMain(int stepNo, IActionData data);

        protected abstract void OnCopyMain(int stepNo, IActionData data);

        protected abstract void OnExchangeMain(int stepNo, IActionData data);

        protected abstract void PrintMain(int step, IActionData data);
    }
}
