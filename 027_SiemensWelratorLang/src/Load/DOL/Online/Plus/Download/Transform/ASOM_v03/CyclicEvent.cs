/*
 * Transforms a cyclic event into an ICyclicEventWriter by running the ASOM_v02 base transformation
 * first and stopping on its failure. It then reads the object's
 * IOrganizationBlockEventDataAttributes set and writes its Threshold. The parent is a new
 * SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Utilities;

    internal class CyclicEvent : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.CyclicEvent
    {
        public CyclicEvent()
        {
            this.Parent = new SWEventDefinition();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull<ICoreObject>(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull<IASObjectSimpleWriter>(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull<ILoadContextWithoutOms>(transformator, nameof(transformator));

            // The writer type is checked before the base call, so a wrong writer throws before
            // anything is written.
            var asomCyclincEventWriter = Guard.ThrowIfArgumentIsNotOfType<ICyclicEventWriter>(simpleWriter, nameof(simpleWriter));
            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            // A missing attribute set yields a generic failure, not an error code.
            if (!(esObject.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes)) is IOrganizationBlockEventDataAttributes cyclicAttributes))
            {
                return DataAccessResult.Failure();
            }

            // In the default unchecked context the byte cast keeps only the low eight bits, so a
            // Threshold of 300 would be written as 44.
            return asomCyclincEventWriter.SetThreshold((byte)cyclicAttributes.Threshold);
        }
    }
}
