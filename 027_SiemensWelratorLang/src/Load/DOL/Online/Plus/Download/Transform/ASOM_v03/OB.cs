/*
 * Writes organization block data one step beyond the base OB transform: once the base transform
 * succeeds, it records whether the block's start info is classic or symbolic. It also collects the
 * events an OB handles and turns each into its online Rid through the load context's Rid service.
 * Both methods throw on null arguments, and the transform also throws when the writer has the
 * wrong interface type.
 */
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using IOBWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.IOBWriter;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class OB : ASOM_v02.OB
    {
        /// <summary>
        /// Values written by SetStartInfoType; GetStartInfoType picks one from the block's access
        /// setting.
        /// </summary>
        private const int StartInfoTypeClassic = 1;
        private const int StartInfoTypeSymbolic = 2;

        /// <summary>
        /// Initializes a new instance of the OB class.
        /// </summary>
        public OB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }

        /// <inherits />
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));
            var obWriter = Guard.ThrowIfArgumentIsNotOfType<IOBWriter>(simpleWriter, nameof(simpleWriter));

            // obtain iecpl object
            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(esObject);
            // This check runs before the base transform, so nothing is written when the core
            // object has no IECPL object.
            if (iecplObject == null)
            {
                return DataAccessResult.FromOmspErrorCode((ErrorCode)(-3)); // E_NOINTERFACE
            }

            IDataAccessResult result = base.TransformEStoAS(esObject, simpleWriter, transformator);

            if (result.Failed)
            {
                return result;
            }

            // Reached only after the base transform succeeded; the writer's own result becomes the
            // method's result.
            int startInfoType = GetStartInfoType(iecplObject);
            return obWriter.SetStartInfoType(startInfoType);
        }

        private static int GetStartInfoType(IIECPLObject iecplObject)
        {
            // Example: OnlySymbolicAccess true gives 2, and false gives 1.
            return iecplObject.OnlySymbolicAccess ? StartInfoTypeSymbolic : StartInfoTypeClassic;
        }

        internal override (IDataAccessResult Result, System.Collections.Generic.IEnumerable<OnlineRid> ResultValue) GetEventLinks(ICoreObject esObject, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull(transformator, nameof(transformator));

            var linkedEvents = new System.Collections.Generic.List<OnlineRid>();
            using (var coreLinkedEvents = esObject.GetLinkedObjects(ControllerEventHandlerData.HandledEvent, GetLinkedObjectsFlags.IgnoreMissing))
            {
                // The query is deferred, so AddRange must enumerate it here, while the using block
                // still holds the linked-object collection open.
                linkedEvents.AddRange(from linkedEvent in coreLinkedEvents.Cast<ICoreObject>()
                                      select transformator.RidService.GetEventRid(linkedEvent));
            }

            // Always reports success; with no linked events the list is empty, since the flag
            // makes missing links be ignored.
            return (DataAccessResult.Success(), linkedEvents);
        }
    }
}
