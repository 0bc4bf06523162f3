// Stands in for the host framework's working context: the scope (e.g. an open project) whose DLC
// manager loads the DLCs, whose resolver finds its services, and its state; services can be added to it.
namespace Siemens.Automation.Basics
{
    public interface IWorkingContext : System.ComponentModel.Design.IServiceContainer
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

        /// <summary>The context this one was opened in (e.g. the project's, for a library's); null for a context of its own.</summary>
        IWorkingContext ParentWorkingContext { get; }

        /// <summary>The id of the application the context runs in (e.g. a test or a library build).</summary>
        object ApplicationId { get; }

        /// <summary>Raised when the context starts to close.</summary>
        event System.EventHandler WorkingContextClosingEvent;

        /// <summary>Raised when the context has closed.</summary>
        event System.EventHandler WorkingContextClosedEvent;

        /// <summary>Raised when a service (e.g. a DLC being unloaded) is removed from the context, before it is detached.</summary>
        event ServiceChangedEventHandler ServiceRemovedEvent;
    }
}
