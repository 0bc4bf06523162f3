// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid class DomainGrid: the domain grid
// the PLC languages' views create and configure (its base control is the grid they show).
namespace Siemens.Automation.DomainServices.DomainGrid
{
    public class DomainGrid : IDomainGrid
    {
        /// <summary>The stand-in grid keeps no rows of its own, so there is nothing to read anew.</summary>
        public void RefreshData(string attributeId)
        {
        }

        /// <summary>The stand-in grid is not shown in a control.</summary>
        public System.Windows.Forms.Control GetBaseControl()
        {
            return null;
        }
    }
}
