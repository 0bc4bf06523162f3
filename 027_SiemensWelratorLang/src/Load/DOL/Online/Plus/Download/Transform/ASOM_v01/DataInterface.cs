/*
 * Writes a block's interface data into a data-interface writer in three steps: the
 * interface-modified timestamp, the interface description and the line comments.
 * IDataInterfaceWriter resolves through the using alias to the ASOM_v06 interface, not to the
 * ASOM_v01 namespace imported above it. The description and the comments come from the load
 * context's IfrManager for the object returned by GetIECPLObject. The first failed step is
 * returned and the later steps are skipped, while the last step's result is returned directly.
 * Parent is a new SWObject.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using IDataInterfaceWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06.IDataInterfaceWriter;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
    internal class DataInterface : Transformer<SWObject>
    {
        public DataInterface()
        {
            Parent = new SWObject();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            var writer = Guard.ThrowIfArgumentIsNotOfType<IDataInterfaceWriter>(simpleWriter, nameof(simpleWriter));
            var plusCodeBlock = IecplUtilities.GetIECPLObject(esObject);
            var result = writer.SetInterfaceModified(plusCodeBlock.TimeStamps.InterfaceModified);
            if (result.Failed)
            {
                return result;
            }

            var ifrData = transformator.IfrManager.GetIFRForInterfaceDescription(plusCodeBlock).GetBuffer();
            result = writer.SetInterfaceDescription(ifrData);
            if (result.Failed)
            {
                return result;
            }

            var commentIFRData = transformator.IfrManager.GetIfrForLineComments(plusCodeBlock);
            return writer.SetLineComments(commentIFRData);
        }
    }
}
