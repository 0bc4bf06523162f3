/*
 * Builds the target-side form of a time-error OB. It first runs the inherited v02 transform, then
 * gets or creates the max-cycle-time-error event through the load context, sets that event's
 * properties to fixed values and links it to the OB writer. Each step hands back the first failed
 * result at once, so later steps never run on a failure. On success, the event writer's rid is
 * registered with the load context as a download item action.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;

internal class TimeErrorOB : ASOM_v02.TimeErrorOB
{
  /// <summary>
  /// This runs after the base constructor, so this assignment replaces any Parent the base set.
  /// </summary>
  public TimeErrorOB() => Parent = new OB();

  internal override IDataAccessResult TransformEStoAS(
    ICoreObject esObject,
    IASObjectSimpleWriter simpleWriter,
    ILoadContextWithoutOms transformator)
  {
    Guard.ThrowIfArgumentIsNull(esObject, nameof (esObject));
    Guard.ThrowIfArgumentIsNull(simpleWriter, nameof (simpleWriter));
    Guard.ThrowIfArgumentIsNull(transformator, nameof (transformator));
    // The type check throws before any transform work, and the typed writer is needed later as the
    // link target.
    ITimeErrorOBWriter scalar = Guard.ThrowIfArgumentIsNotOfType<ITimeErrorOBWriter>((object) simpleWriter, nameof (simpleWriter));
    // The base transform runs first, so a failure there stops the method before the event is
    // created or changed.
    IDataAccessResult dataAccessResult = base.TransformEStoAS(esObject, simpleWriter, transformator);
    if (dataAccessResult.Failed)
      return dataAccessResult;
    IMaxCycleTimeErrorWriter writer;
    (dataAccessResult, writer) = this.CreateMaxCycleTimeErrorEvent(transformator);
    if (dataAccessResult.Failed)
      return dataAccessResult;
    IDataAccessResult scalar1 = writer.AddLink(scalar);
    if (scalar1.Failed)
      return scalar1;
    // The rid is read through the base writer interface, and the rid of the event, not of the OB,
    // is the one registered.
    uint rid = ((IASObjectSimpleWriter) writer).GetRid();
    transformator.SetActionForDownloadItem((Siemens.Welrator.PlcLanguages.Online.OnlineRid) rid);
    return scalar1;
  }

  /// <summary>
  /// The writer comes back null on every failure except the last setter's. That result is returned
  /// with the writer, so the caller must check it.
  /// </summary>
  private (
    IDataAccessResult dataAccessResult,
    IMaxCycleTimeErrorWriter writer) CreateMaxCycleTimeErrorEvent(
    ILoadContextWithoutOms transformator)
  {
    (IDataAccessResult dataAccessResult, IASObjectSimpleWriter writer) = transformator.EnsureExistsAndGetMaxCycleTimeErrorWriter();
    if (dataAccessResult.Failed)
      return (dataAccessResult: dataAccessResult, writer: (IMaxCycleTimeErrorWriter) null);
    IMaxCycleTimeErrorWriter scalar = Guard.ThrowIfArgumentIsNotOfType<IMaxCycleTimeErrorWriter>((object) writer, "simpleWriter");
    // The casts pick the v01 or v03 IEventDefinitionWriter, depending on which version declares
    // each setter.
    dataAccessResult = ((Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01.IEventDefinitionWriter) scalar).SetEnableInitial((byte) 9);
    if (dataAccessResult.Failed)
      return (dataAccessResult: dataAccessResult, writer: (IMaxCycleTimeErrorWriter) null);
    dataAccessResult = ((Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IEventDefinitionWriter) scalar).SetEventClassNumber((byte) 80);
    if (dataAccessResult.Failed)
      return (dataAccessResult: dataAccessResult, writer: (IMaxCycleTimeErrorWriter) null);
    dataAccessResult = ((Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01.IEventDefinitionWriter) scalar).SetPriority((byte) 22);
    if (dataAccessResult.Failed)
      return (dataAccessResult: dataAccessResult, writer: (IMaxCycleTimeErrorWriter) null);
    dataAccessResult = ((Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IEventDefinitionWriter) scalar).SetReactionWithoutOB((Reaction) 4);
    if (dataAccessResult.Failed)
      return (dataAccessResult: dataAccessResult, writer: (IMaxCycleTimeErrorWriter) null);
    dataAccessResult = ((Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IEventDefinitionWriter) scalar).SetMaxBufferedEvents((byte) 1);
    return (dataAccessResult: dataAccessResult, scalar);
  }
}
