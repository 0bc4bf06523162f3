/*
 * Writes each online event id linked to a peripheral-access-error OB into its writer. The parent
 * OB resolves the hardware events that the object handles into online ids. Each id is then passed
 * to SetPeripheralAccessError in order.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class PeripheralAccessErrorOB : Transformer<OB>
{
    public PeripheralAccessErrorOB()
    {
        this.Parent = new OB();
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        // Throws unless the writer implements IPeripheralAccessErrorOBWriter.
        IPeripheralAccessErrorOBWriter peripheralAccessErrorOBWriter = Guard.ThrowIfArgumentIsNotOfType<IPeripheralAccessErrorOBWriter>(simpleWriter, nameof(simpleWriter));

        // A failed lookup is returned before any write takes place.
        var onlineEventLinks = this.Parent.GetEventLinks(esObject, transformator);
        if (onlineEventLinks.Result.Failed)
        {
            return onlineEventLinks.Result;
        }

        // Stops at the first failed write, and earlier writes are not undone here. With no links
        // nothing is written and Success is returned.
        foreach (var onlineEventLink in onlineEventLinks.ResultValue)
        {
            var setEventResult = peripheralAccessErrorOBWriter.SetPeripheralAccessError((uint)onlineEventLink);
            if (setEventResult.Failed)
            {
                return setEventResult;
            }
        }

        return DataAccessResult.Success();
    }
}
