/*
 * Extends the base peripheral access error transform by writing the event's access error mode. The
 * base transform runs first, and its failure is passed back unchanged. Only then is the mode read
 * from the core object's peripheral access error attribute set and handed to the writer.
 */
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using IPeripheralAccessErrorWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IPeripheralAccessErrorWriter;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class PeripheralAccessError : ASOM_v02.PeripheralAccessError
    {
        /// <summary>
        /// Initializes a new instance of the PeripheralAccessError class.
        /// </summary>
        public PeripheralAccessError()
        {
            this.Parent = new SWEventDefinition();
        }

        /// <inherits />
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            var tWriter = Guard.ThrowIfArgumentIsNotOfType<IPeripheralAccessErrorWriter>(simpleWriter, nameof(simpleWriter));

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);

            if (result.Failed)
            {
                return result;
            }

            // Without this attribute set a generic failure is returned, although the base
            // transform has already written its values.
            IPeripheralAccessErrorEventData attributeSet = esObject.GetAttributeSet(typeof(IPeripheralAccessErrorEventData)) as IPeripheralAccessErrorEventData;
            if (attributeSet == null)
            {
                return DataAccessResult.Failure();
            }

            // The writer's result is returned as is, so a failed write reaches the caller.
            return tWriter.SetAccessErrorMode(attributeSet.AccessErrorMode);
        }
    }
}
