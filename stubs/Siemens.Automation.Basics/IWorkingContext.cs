// Stands in for the host framework's working context: the scope (e.g. an open project) whose DLC
// manager loads the DLCs, whose resolver finds its services, and its state.
namespace Siemens.Automation.Basics
{
    public interface IWorkingContext
    {
        IDlcManager DlcManager { get; }

        IDlcResolver DlcResolver { get; }

        bool IsDetached { get; }

        bool IsDetaching { get; }

        /// <summary>Whether the context is a view on another one (a view delivers no notifications).</summary>
        bool IsViewContext { get; }

        /// <summary>The business-logic context beside a view context (a business-logic context: itself).</summary>
        IWorkingContext SiblingInBusinessLogicContext { get; }

        /// <summary>The context's scope, e.g. "Project".</summary>
        string Scope { get; }

        /// <summary>The kind of environment the context belongs to (the project, or a library).</summary>
        WorkingContextEnvironment WorkingContextEnvironment { get; }
    }
}
