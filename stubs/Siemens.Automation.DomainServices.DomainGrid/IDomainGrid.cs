// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid interface IDomainGrid, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.DomainGrid
{
    /// <remarks>A domain grid is the target of its own commands (e.g. scrolling to a row).</remarks>
    public interface IDomainGrid : Siemens.Automation.CommonServices.ICommandTarget
    {
        /// <summary>Reads the rows anew from the grid's collection (the attribute of the given id, or all where it is empty).</summary>
        void RefreshData(string attributeId);

        /// <summary>The control the grid is shown in; null while it is not shown.</summary>
        System.Windows.Forms.Control GetBaseControl();

        /// <summary>Reads the grid's column configuration from the file at the path (and the column settings the user stored); true when it was read.</summary>
        bool ConfigureGrid(string configurationPath);
        bool ConfigureGrid(string configurationPath, string columnSettings);

        void CreateGrid(System.Resources.ResourceManager resourceManager);
        void RecreateGrid(string configurationPath);
        void DisposeGrid();

        /// <summary>Fills the grid from the collection its policy names.</summary>
        void DoOperation();

        void SetWorkingContext(Siemens.Automation.Basics.IWorkingContext workingContext);
        void SetViewFrame(Siemens.Automation.FrameApplication.IViewFrame viewFrame);
        void SetContextObject(object contextObject);
        void SetCollectionPolicy(string serviceId, string policy);
        void SetFilterCondition(string serviceId, object filterCondition);
        void SetLocation(int top, int left, int width, int height);

        void ShowColumn(string columnId);
        void HideColumn(string columnId);
        bool IsColumnVisible(string columnId);

        void InvokeAction(string actionId);
        void InvokeGridAction(string actionId);

        /// <summary>The layout of the columns, as a string the grid can be configured with again.</summary>
        string StoreLayout();

        /// <summary>The grid's column description.</summary>
        System.Xml.XmlDocument GetDOM();

        object GetService(System.Type serviceType);
    }
}
