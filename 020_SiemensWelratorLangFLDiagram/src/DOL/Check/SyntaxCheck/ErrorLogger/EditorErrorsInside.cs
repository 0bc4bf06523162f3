namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger
{
	/// <summary>
	/// Messages of the editor about the energy flow inside a network (energy wired to an element, energy coming from
	/// outside), which do not count as errors of the element. Their numbers share the message numbers of the
	/// <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError"/> messages, so they take the lowest
	/// values no BlockLogicError member holds.
	/// </summary>
	internal enum EditorErrorsInside
	{
		EnergyWired = 2,
		EnergyFromOutside = 3,
	}
}
