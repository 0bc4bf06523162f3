/*
 * Declares a contract that maps a name string to a namespace-compatible name string.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.UI.NewBlock.Provider.Interface
{
    interface INamespaceConformantNameConverter
    {
        string GetNamespaceCompatableName(string name);
    }
}
