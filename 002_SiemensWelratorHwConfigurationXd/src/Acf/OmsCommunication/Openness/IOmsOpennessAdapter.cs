/*
 * Declares a public lookup of a property adapter by its adapter name.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Openness
{
    public interface IOmsOpennessAdapter
    {
        IPropertyAdapter GetPropertyAdapter(string adapterName);
    }
}
