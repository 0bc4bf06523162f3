/*
 * Transforms a functional object by running the ASOM_v02 base transformation and stopping on its
 * failure. It then sets writer flag 0x80000000 unless the loadable binary is block-secure, and
 * writes the code block's IsGlobal as the register-passing setting. The parent is a new ASOM_v03
 * Block.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03;
    using Siemens.Welrator.Lang.Utilities;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Transformation Function for FunctionalObject
    /// </summary>
    internal class FunctionalObject : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.FunctionalObject
    {
        public FunctionalObject()
        {
            this.Parent = new Load.DOL.Online.Plus.Download.Transform.ASOM_v03.Block();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull<ICoreObject>(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull<IASObjectSimpleWriter>(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull<ILoadContextWithoutOms>(transformator, nameof(transformator));

            var asomFunctionalObjectWriter = Guard.ThrowIfArgumentIsNotOfType<IFunctionalObjectWriter>(simpleWriter, nameof(simpleWriter));

            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            var element = esObject.GetIECPLObject();
            // A non-null element that is not an IIECPLObject makes this cast throw; a null element
            // passes the cast and fails when LoadableBinary is read.
            var fo = (IIECPLObject)element;
            var loadBin = fo.LoadableBinary;
           
            // The flag is set when LoadableBinary is null or not secure, and cleared only for a
            // secure binary; for example, IsBlockSecure true gives SetFlag(0x80000000, false).
            simpleWriter.SetFlag(0x80000000, !(loadBin?.IsBlockSecure ?? false));

            // The element must also be an ICodeBlockInternal, or this cast throws before the
            // register-passing value is written.
            var codeBlock = (ICodeBlockInternal)element;
            return asomFunctionalObjectWriter.SetRegisterPassing(codeBlock.IsGlobal);
        }
    }
}
