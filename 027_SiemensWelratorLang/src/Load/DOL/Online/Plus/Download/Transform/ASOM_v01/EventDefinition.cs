/*
 * Writes an event definition's initial enable flag and priority, taken from the organization-block
 * event attributes of an engineering object. TransformEStoAS checks esObject and simpleWriter,
 * gets an IEventDefinitionWriter and reads the attribute set as
 * IOrganizationBlockEventDataAttributes. Parent is a new ASObjectSimple.
 */
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using ErrorCode = Siemens.Automation.OMSPlus.Managed.ErrorCode;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class EventDefinition : Transformer<ASObjectSimple>
    {
        public EventDefinition()
        {
            Parent = new ASObjectSimple();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));

            var writer = Guard.ThrowIfArgumentIsNotOfType<IEventDefinitionWriter>(simpleWriter, nameof(simpleWriter));
            var orgAttributes = esObject.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes)) as IOrganizationBlockEventDataAttributes;
            // If the attribute set is missing or of another type, the method returns an Exception
            // error result before anything is written.
            if (orgAttributes == null)
            {
                return DataAccessResult.FromOmspErrorCode(ErrorCode.Exception);
            }

            // Enable is always written as 1. Priority is written as a byte only if that write
            // succeeds, and the result of the priority write is returned unchanged.
            var dataAccessResult = writer.SetEnableInitial(1);
            if (dataAccessResult.Failed)
            {
                return dataAccessResult;
            }

            return writer.SetPriority((byte)orgAttributes.Priority);
        }
    }
}
