/*
 * Transforms one ES object into AS form through a simple writer, with the load context passed in,
 * and returns a data access result.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform
{
    internal interface ITransformer
    {
        IDataAccessResult EStoAS(ICoreObject esObject, IASObjectSimpleWriter writer, ILoadContextWithoutOms transformator);
    }
}
