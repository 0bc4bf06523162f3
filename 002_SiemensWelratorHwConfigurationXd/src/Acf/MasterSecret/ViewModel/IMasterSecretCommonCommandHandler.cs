/*
 * Declares how property adapters are fetched from the master secret command handler. The caller
 * gives the names of the adapters it needs and gets one property container back for all of them.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BasicsPure.DG.SecurityPlus.MasterSecret;
using Siemens.Welrator.HwConfiguration.BasicsPure.Infra;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    internal interface IMasterSecretCommonCommandHandler
    {
        IPropertyContainer GetProperties(IEnumerable<string> adapterNames);
    }
}
