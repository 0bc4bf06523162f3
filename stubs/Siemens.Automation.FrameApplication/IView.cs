// Stands in for the host framework's view (an editor or tool window) that shows a domain logic's data.
using System.Windows.Forms;
namespace Siemens.Automation.FrameApplication
{
    public interface IView : System.IServiceProvider
    {
        bool CanClose();
        void Close();
        void SetPayload(object payload);
        void SetDomainLogic(IViewDomainLogic domainLogic);
        Control Control { get; }

        /// <summary>The frame (editor or tool window) that shows the view; the framework sets it when it opens the view.</summary>
        IViewFrame ViewFrame { get; set; }
    }
}
