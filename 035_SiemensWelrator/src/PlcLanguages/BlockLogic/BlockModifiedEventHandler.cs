/*
 * Handler signature that receives the sender, an attribute set name and an attribute name.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public delegate void BlockModifiedEventHandler(object sender, string attributeSet, string attributeName);
}
