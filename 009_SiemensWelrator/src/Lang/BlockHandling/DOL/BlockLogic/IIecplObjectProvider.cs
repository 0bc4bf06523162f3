/*
 * Exposes the block logic object that an implementer holds, read-only.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic
{
    internal interface IIecplObjectProvider
    {
        IIECPLObject IecplObject { get; }
    }
}
