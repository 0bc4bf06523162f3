/*
 * Declares a method that receives a sequence of dependent property adapters.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    interface IPasswordDialogDepedentAdapter
    {
        void DependentPropertyAdapters(IEnumerable<IPropertyAdapter> dependentAdapters);
    }
}
