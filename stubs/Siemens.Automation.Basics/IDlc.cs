// Stands in for the host framework's Siemens.Automation.Basics.IDlc.
namespace Siemens.Automation.Basics
{
    public interface IDlc
    {
        IWorkingContext WorkingContext { get; }
        PreDetachResults CanUnload { get; }
        string ClassName { get; }
        bool Attach(IWorkingContext workingContext);
        void PostAttach();
        void PreDetach();
        void Detach();
        IDlc Clone(IWorkingContext workingContext);
    }
}
