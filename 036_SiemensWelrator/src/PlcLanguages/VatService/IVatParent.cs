/*
 * Gives a node in a table hierarchy its line collection, table, parent, disposal state and grid
 * object.
 */
using Siemens.Automation.DomainServices;
namespace Siemens.Welrator.PlcLanguages.VatService
{
    public interface IVatParent
    {
        IVarLineCollection LineCollection { get; }
        IVarTable Table { get; }
        IVatParent Parent { get; }
        bool IsDisposed { get; }
        IDomainGridObject DomainGridObject { get; }
    }
}
