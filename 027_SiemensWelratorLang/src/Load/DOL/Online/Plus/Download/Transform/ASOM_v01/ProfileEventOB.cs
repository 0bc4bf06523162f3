/*
 * Passes each online event id resolved for a profile-event OB to SetProfileEvent. The parent OB
 * follows the object's handled hardware events and matches them by name to online events. The
 * writer then gets one call per id, in link order.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;

internal class ProfileEventOB : Transformer<OB>
{
    public ProfileEventOB()
    {
        this.Parent = new OB();
    }

    internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
    {
        Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
        Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
        Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
        // Requires the writer to implement IProfileEventOBWriter; any other writer throws here.
        IProfileEventOBWriter profileEventOBWriter = Guard.ThrowIfArgumentIsNotOfType<IProfileEventOBWriter>(simpleWriter, nameof(simpleWriter));
            
        var onlineEventLinks = this.Parent.GetEventLinks(esObject, transformator);
        // A lookup failure is passed on and no write is made.
        if (onlineEventLinks.Result.Failed)
        {
            return onlineEventLinks.Result;
        }

        // The first failed write is returned at once; an empty id list yields Success with no
        // write.
        foreach (var onlineEventLink in onlineEventLinks.ResultValue)
        {
            var setEventResult = profileEventOBWriter.SetProfileEvent((uint)onlineEventLink);
            if (setEventResult.Failed)
            {
                return setEventResult;
            }
        }

            return DataAccessResult.Success();
    }
}
