// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid class DomainGrid: the domain grid
// the PLC languages' views create and configure (its base control is the grid they show).
namespace Siemens.Automation.DomainServices.DomainGrid
{
    public class DomainGrid : Siemens.Automation.CommonServices.AbstractCommandTarget, IDomainGrid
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

        /// <summary>The stand-in grid is not shown in a control.</summary>
        public System.Windows.Forms.Control GetBaseControl()
        {
            return null;
        }
    }
}
