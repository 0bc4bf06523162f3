/*
 * Container of line adapters with resets for all adapters or for one attribute; its new indexer
 * hides IPropertyContainer's indexer.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
	internal interface IVarLinePropertyContainer : IPropertyContainer
	{
        void ResetAndUpdatePropertyAdapters();
        void ResetAndUpdatePropertyAdapter(string attribute);
        new IVarLinePropertyAdapter this[string name] { get; }
	}
}
