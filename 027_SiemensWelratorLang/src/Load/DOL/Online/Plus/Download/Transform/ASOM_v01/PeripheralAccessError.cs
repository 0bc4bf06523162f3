/*
 * Sets the access error mode on a peripheral-access-error writer to the fixed value 4, with a new
 * SWEventDefinition as parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using IPeripheralAccessErrorWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IPeripheralAccessErrorWriter;
using Siemens.Welrator.Lang.Utilities;

internal class PeripheralAccessError : Transformer<SWEventDefinition>
{
    public PeripheralAccessError()
    {
        this.Parent = new SWEventDefinition();
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

        IPeripheralAccessErrorWriter peripheralAccessErrorWriter = Guard.ThrowIfArgumentIsNotOfType<IPeripheralAccessErrorWriter>(simpleWriter, nameof(simpleWriter));

        // The writer's result is returned as it is, whether it succeeded or failed.
        return peripheralAccessErrorWriter.SetAccessErrorMode(4);
    }
}
