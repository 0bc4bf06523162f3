/*
 * Builds the leaf creator for a given safety view.
 */
using Siemens.Welrator.Safety.UI.Controls;

namespace Siemens.Welrator.Safety.UI
{
	internal interface ISafetyViewFactory
	{
		ILeafCreator CreateLeafCreator(ISafetyView safetyView);
	}
}
