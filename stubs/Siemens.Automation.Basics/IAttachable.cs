// Stand-in for the host framework: a service the working context attaches (then post-attaches) when
// it creates it, handing it the context it lives in.
namespace Siemens.Automation.Basics
{
    public interface IAttachable
    {
        bool Attach(IWorkingContext workingContext);

        void PostAttach();
    }
}
