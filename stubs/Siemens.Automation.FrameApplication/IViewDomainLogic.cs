// Stands in for the host framework's domain logic of a view: the framework hands it its view and the
// payload the view was opened with.
namespace Siemens.Automation.FrameApplication
{
    public interface IViewDomainLogic
    {
        void SetView(IView view);

        void SetPayload(object payload);
    }
}
