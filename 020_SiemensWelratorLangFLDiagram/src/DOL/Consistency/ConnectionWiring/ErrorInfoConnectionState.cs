/*
 * Undef is the zero default; Error, Warning and Fixed follow as 1 to 3.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConnectionWiring
{
	public enum ErrorInfoConnectionState { Undef, Error, Warning, Fixed }
} // namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConnectionWiring
