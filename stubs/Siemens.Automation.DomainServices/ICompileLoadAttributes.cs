// Stands in for the host framework's Siemens.Automation.DomainServices interface ICompileLoadAttributes, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface ICompileLoadAttributes
    {
        /// <summary>Marks that the controller needs a download of its hardware and software.</summary>
        void SetHwSwDownloadRequired(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);

        /// <summary>Marks that the controller needs a download of its hardware configuration (054's settings target, when consistent upload is switched on).</summary>
        void SetHwDownloadRequired(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);
    }
}
