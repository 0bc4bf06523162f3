/*
 * Writes an event definition's settings from the object's IOrganizationBlockEventDataAttributes
 * set into an ASOM_v03 IEventDefinitionWriter. The settings go in a fixed order: enable initial,
 * event class number, event number, maximum buffered events, priority, and reaction without OB.
 * Unlike the other overrides shown here, it does not call the base transformation, so the ASOM_v02
 * override is not run. The parent is a new ASObjectSimple.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Utilities;
    using IEventDefinitionWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IEventDefinitionWriter;

    internal class EventDefinition : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.EventDefinition
    {
        public EventDefinition()
        {
            this.Parent = new ASObjectSimple();
        }

        /// <summary>
        ///  Transform a EventDefinition to a IASObjectSimpleWriter
        /// </summary>
        /// <param name="esObject">Object that should be transformed</param>
        /// <param name="simpleWriter">AS OM representation of <see cref="esObject"/> to write datas into</param>
        /// <param name="transformator">Transformator that is handling the transformation</param>
        /// <returns>data access result (fail, success)</returns>
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull<ICoreObject>(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull<IASObjectSimpleWriter>(simpleWriter, nameof(simpleWriter));

            // IEventDefinitionWriter resolves to the ASOM_v03 interface through the using alias at
            // the top of the file.
            var eventDefinitionWriter = Guard.ThrowIfArgumentIsNotOfType<IEventDefinitionWriter>(simpleWriter, nameof(simpleWriter));

            // Missing event data yields the ED_PluginUnsupportedObjectState error code, not an
            // exception.
            if (!(esObject.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes)) is IOrganizationBlockEventDataAttributes eventData))
            {
                return DataAccessResult.FromOmspErrorCode(ErrorCode.ED_PluginUnsupportedObjectState);
            }

            // The first setter that fails decides the result, and the values after it stay
            // unwritten.
            var result = eventDefinitionWriter.SetEnableInitial((byte)eventData.EnableInitial);
            if (result.Failed)
            {
                return result;
            }

            result = eventDefinitionWriter.SetEventClassNumber(eventData.EventClassNumber);
            if (result.Failed)
            {
                return result;
            }

            // In the default unchecked context, these narrowing casts keep only the low bits, so
            // an EventNumber of 65537 would be written as 1.
            result = eventDefinitionWriter.SetEventNumber((ushort)eventData.EventNumber);
            if (result.Failed)
            {
                return result;
            }

            result = eventDefinitionWriter.SetMaxBufferedEvents((byte)eventData.MaxBufferedEvents);
            if (result.Failed)
            {
                return result;
            }

            result = eventDefinitionWriter.SetPriority((byte)eventData.Priority);
            if (result.Failed)
            {
                return result;
            }

            // The enum cast does not check the range, so any numeric ReactionWithoutOb value is
            // passed to the writer as a Reaction.
            return eventDefinitionWriter.SetReactionWithoutOB((Reaction)eventData.ReactionWithoutOb);
        }
    }
}
