/*
 * Handlers of a project display-mode change receive the sender and member-less event arguments.
 */
namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	public delegate void ProjectDisplayModeEventHandler(object sender, ProjectDisplayModeEventArgs args);
}
