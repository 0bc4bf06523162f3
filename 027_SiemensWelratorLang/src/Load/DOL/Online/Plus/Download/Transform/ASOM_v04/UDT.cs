/*
 * ASOM_v04 UDT transformation: runs the ASOM_v03 base transformation and stops on its failure. It
 * then asks the transformator for the type info of the object returned by GetIECPLObject and
 * writes it through an IUDTWriter. The parent is a new DataType.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04 
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Utilities;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class UDT : Load.DOL.Online.Plus.Download.Transform.ASOM_v03.UDT
    {
        public UDT()
        {
            this.Parent = new DataType();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull<ICoreObject>(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull<IASObjectSimpleWriter>(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull<ILoadContextWithoutOms>(transformator, nameof(transformator));

            // The writer type is checked before the base call, so a wrong writer throws before
            // anything is written.
            var udtWriter = Guard.ThrowIfArgumentIsNotOfType<IUDTWriter>(simpleWriter, nameof(simpleWriter));
            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            var typeInfo = transformator.GetTypeInfo(esObject.GetIECPLObject());

            // The writer's result for the type info is the method's result.
            return udtWriter.SetTypeInfo(typeInfo);
        }
    }
}
