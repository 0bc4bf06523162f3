/*
 * Maps a command and a grid to the command target for supervision columns.
 */
namespace Siemens.Welrator.Lang.ProDiagSv.UI.CommandHandling
{
  using Automation.CommonServices;
  using Siemens.Automation.UI.Controls.Grid;

  public interface ISupervisionColumnCommandProvider
  {
    ICommandTarget GetSupervisionColumnCommandTarget(ICommand command, IGrid grid);
  }
}
