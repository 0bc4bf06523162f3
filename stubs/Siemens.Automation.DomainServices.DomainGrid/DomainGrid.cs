// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid class DomainGrid: the domain grid
// the PLC languages' views create and configure (its base control is the grid they show).
namespace Siemens.Automation.DomainServices.DomainGrid
{
    public class DomainGrid : Siemens.Automation.CommonServices.AbstractCommandTarget, IDomainGrid, System.IServiceProvider
    {
        /// <summary>The stand-in grid shows no rows, so it takes no command of its own.</summary>
        public override bool IsResponsible(Siemens.Automation.CommonServices.ICommand command)
        {
            return false;
        }

        public override Siemens.Automation.CommonServices.CommandResult Execute(Siemens.Automation.CommonServices.ICommand command)
        {
            return new Siemens.Automation.CommonServices.CommandResult(Siemens.Automation.CommonServices.CommandReturnCodes.NotHandled);
        }

        public override bool UpdateCommandUI(Siemens.Automation.CommonServices.ICommand command, Siemens.Automation.CommonServices.ICommandUIUpdate updateUI)
        {
            return false;
        }

        /// <summary>The stand-in grid keeps no rows of its own, so there is nothing to read anew.</summary>
        public void RefreshData(string attributeId)
        {
        }

        private Siemens.Automation.UI.Controls.Grid.Grid m_Grid;

        /// <summary>The grid control CreateGrid made (it shows no rows); none before.</summary>
        public System.Windows.Forms.Control GetBaseControl()
        {
            return m_Grid;
        }

        private readonly System.Collections.Generic.HashSet<string> m_HiddenColumns = new System.Collections.Generic.HashSet<string>();
        private string m_ColumnSettings;

        public string ConfigurationPath { get; private set; }

        public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; private set; }

        public Siemens.Automation.FrameApplication.IViewFrame ViewFrame { get; private set; }

        public object ContextObject { get; private set; }

        public string CollectionServiceId { get; private set; }

        public string CollectionPolicy { get; private set; }

        public object FilterCondition { get; private set; }

        public System.Drawing.Rectangle Bounds { get; private set; }

        /// <summary>The stand-in keeps the path and settings it is configured with; it reads no file.</summary>
        public bool ConfigureGrid(string configurationPath)
        {
            return ConfigureGrid(configurationPath, null);
        }

        public bool ConfigureGrid(string configurationPath, string columnSettings)
        {
            ConfigurationPath = configurationPath;
            m_ColumnSettings = columnSettings;
            return true;
        }

        public void CreateGrid(System.Resources.ResourceManager resourceManager)
        {
            if (m_Grid == null)
            {
                m_Grid = new Siemens.Automation.UI.Controls.Grid.Grid();
                m_Grid.Create();
            }
        }

        public void RecreateGrid(string configurationPath)
        {
            ConfigureGrid(configurationPath, m_ColumnSettings);
        }

        public void DisposeGrid()
        {
        }

        /// <summary>Releases the grid (as DisposeGrid).</summary>
        public void Dispose()
        {
            DisposeGrid();
        }

        /// <summary>The name the grid gives to accessibility clients.</summary>
        public string AccessibilityName { get; private set; }

        public void SetAccessibilityName(string accessibilityName)
        {
            AccessibilityName = accessibilityName;
        }

        public void DoOperation()
        {
        }

        public void SetWorkingContext(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public void SetViewFrame(Siemens.Automation.FrameApplication.IViewFrame viewFrame)
        {
            ViewFrame = viewFrame;
        }

        public void SetContextObject(object contextObject)
        {
            ContextObject = contextObject;
        }

        public void SetCollectionPolicy(string serviceId, string policy)
        {
            CollectionServiceId = serviceId;
            CollectionPolicy = policy;
        }

        public void SetFilterCondition(string serviceId, object filterCondition)
        {
            CollectionServiceId = serviceId;
            FilterCondition = filterCondition;
        }

        public void SetLocation(int top, int left, int width, int height)
        {
            Bounds = new System.Drawing.Rectangle(left, top, width, height);
        }

        public void ShowColumn(string columnId)
        {
            m_HiddenColumns.Remove(columnId);
        }

        public void HideColumn(string columnId)
        {
            m_HiddenColumns.Add(columnId);
        }

        public bool IsColumnVisible(string columnId)
        {
            return !m_HiddenColumns.Contains(columnId);
        }

        /// <summary>The stand-in grid has no actions of its own.</summary>
        public void InvokeAction(string actionId)
        {
        }

        public void InvokeGridAction(string actionId)
        {
        }

        /// <summary>The column settings the grid was configured with (the stand-in has no other layout).</summary>
        public string StoreLayout()
        {
            return m_ColumnSettings ?? string.Empty;
        }

        public System.Xml.XmlDocument GetDOM()
        {
            return new System.Xml.XmlDocument();
        }

        /// <summary>The working context it was given and the grid CreateGrid made, as the interfaces that grid implements; no other services.</summary>
        public object GetService(System.Type serviceType)
        {
            if (serviceType == typeof(Siemens.Automation.Basics.IWorkingContext))
            {
                return WorkingContext;
            }
            return serviceType.IsInterface && serviceType.IsInstanceOfType(m_Grid) ? m_Grid : null;
        }
    }
}
