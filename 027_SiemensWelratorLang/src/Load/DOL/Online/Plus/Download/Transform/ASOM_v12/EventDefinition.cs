/*
 * Extends the ASOM_v11 event definition transform for ASOM_v12 by also writing a task group name.
 * It first lets the base write its part; then, only when the multi-core feature is enabled and the
 * event's class number is a key of the MDD multi-core dictionary, it writes the TaskGroupName from
 * the ES object's organization block event attributes. In every other case the base result decides
 * the outcome.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class EventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.EventDefinition
    {
        /// <summary>
        /// The Parent is the ASOM_v12 ASObjectSimple, whose own Parent is null.
        /// </summary>
        public EventDefinition() : base()
        {
            Parent = new ASObjectSimple();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            // Casting to the ASOM_v12 writer before calling the base means a writer of the wrong
            // type throws before anything is written.
            var eventDefinitionWriter = Guard.ThrowIfArgumentIsNotOfType<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v12.IEventDefinitionWriter>(simpleWriter, "simpleWriter");

            // A base failure is returned unchanged, and the task group step is then skipped.
            IDataAccessResult transformEStoAS = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (transformEStoAS.Failed)
                return transformEStoAS;

            // The feature check comes before any attribute read, so with the feature disabled the
            // attribute set is never fetched.
            if (!FeatureMultiCore.IsFeatureEnabled())
                return DataAccessResult.Success();
            IOrganizationBlockEventDataAttributes attributes = esObject.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes)) as IOrganizationBlockEventDataAttributes;
            // Example: for an event class number that is not a key of MultiCoreDictionary, the
            // method returns success and writes no task group name.
            if (!((IMDDPlusServiceEdit)transformator.MddService.EditAttributes).MultiCoreDictionary.ContainsKey((int)attributes.EventClassNumber))
                return DataAccessResult.Success();

            // The writer's result becomes the method's result, so a failure here fails the whole
            // transform even though the base part was already written.
            return eventDefinitionWriter.SetTaskGroupName(attributes.TaskGroupName);
        }
    }
}
