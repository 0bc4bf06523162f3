/*
 * Chooses which system tag controller serves a selected object. A PnDriverTagController is made
 * when the object is not null and SystemTagHelper reports a PN Driver configuration for it and its
 * controller target. In every other case, including a null object, a PnDriveTagController is made,
 * and both receive the adapter passed to the factory.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller.PNDriverTagController;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    internal class TagControllerFactory : ITagControllerFactory
    {
        private readonly IPropertyAdapter m_adapter;

        internal TagControllerFactory(IPropertyAdapter adapter)
        {
            m_adapter = adapter;
        }

        ISystemTagController ITagControllerFactory.CreateTagController(ICoreObject m_CoreObject)
        {
            if (m_CoreObject != null)
            {
                var targetCpu = TagUtility.GetControllerTarget(m_CoreObject, (m_CoreObject).LoadHwcnBasicsFacadeDlc());
                if (SystemTagHelper.IsPnDriveConfiguration(m_CoreObject, targetCpu))
                {
                    return new Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller.PNDriverTagController.PnDriverTagController(m_adapter);
                }
            }

            return new PnDriveTagController(m_adapter);

        }
    }
}
