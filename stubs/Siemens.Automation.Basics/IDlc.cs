// Stands in for the host framework's DLC interface: a class the DLC manager loads into a working
// context, attaches (then post-attaches) and, when it is unloaded, pre-detaches and detaches.
namespace Siemens.Automation.Basics
{
    public interface IDlc
    {
        bool Attach(IWorkingContext workingContext);

        void PostAttach();

        void PreDetach();

        void Detach();

        IDlc Clone(IWorkingContext workingContext);

        PreDetachResults CanUnload { get; }

        string ClassName { get; }

        IWorkingContext WorkingContext { get; }
    }
}
