/*
 * Before conversion, copies the current name of each runtime group's Control1 instance data block
 * into the group's stored Control1IDBSymbol. It does this for every RuntimegroupExtensionInfo
 * object the collector offers for upgrade.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.FPlus.FEngine.Interface.Model;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CoordinateProvider.CoordApiV1InternalServices.ComponentNamesCoordInternalServices;
using Siemens.Welrator.Safety.Interface.CoordinateProvider.CoordApiV1SDKServices.ComponentNamesCoordSDKServiceData;
using Siemens.Welrator.Safety.Tia.Model.Converting;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PreConvert
{
    class StoreUserDefinedSystemBlockNames : BaseConvertTask<PreConvertContext>
    {
        public override void Run()
        {
            SearchAndStoreUserDefinedNames();
        }

        void SearchAndStoreUserDefinedNames()
        {
            foreach (var coRtgExtInfo in Context.ObjectCollector.GetObjectsToUpgrade(typeof(RuntimegroupExtensionInfo)))
            {
                CheckRuntimegroup(coRtgExtInfo);
            }
        }

        void CheckRuntimegroup(ICoreObject coRtgExtInfo)
        {
            var coControl1 = coRtgExtInfo.GetLinkedObject(RuntimegroupExtensionInfo.Control1IDB);
            // A group without a linked Control1 block keeps its stored symbol unchanged.
            if (coControl1 != null)
            {
                var control1Name = coControl1.GetCoreAttributes(true).Name;
                // The attribute is written only when the stored symbol differs from the block's
                // name, so groups whose names already agree are not modified.
                if (coRtgExtInfo.GetAttributeSet<IRuntimegroupExtensionInfo>().Control1IDBSymbol != control1Name)
                {
                    coRtgExtInfo.GetAttributeSet<IRuntimegroupExtensionInfo>().Control1IDBSymbol = control1Name;
                }
            }
        }
    }
}
