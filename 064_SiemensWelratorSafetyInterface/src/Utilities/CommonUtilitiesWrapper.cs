using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Wraps the static <see cref="CommonUtilities"/> behind <see cref="ICommonUtilities"/>, so that its users
    /// (e.g. the instruction profile's special access use case) can be given another one in tests;
    /// callers take the one instance from <see cref="GetInstance"/>.
    /// </summary>
    public class CommonUtilitiesWrapper : ICommonUtilities
    {
        private static readonly CommonUtilitiesWrapper s_Instance = new CommonUtilitiesWrapper();

        public static ICommonUtilities GetInstance()
        {
            return s_Instance;
        }

        public bool IsOnlineCodeBlockDataBlockOrUdt(ICoreObject obj)
        {
            return obj != null
                   && (obj.IsTypeOf(typeof(OnlineCodeBlockData))
                       || obj.IsTypeOf(typeof(OnlineDataBlockData)) && !obj.IsInstanceDB()
                       || obj.IsTypeOf(typeof(OnlineUserTypeData)));
        }

        public ICoreObjectCollection GetAllCoreObjectsOfType(TypeId typeId, IWorkingContext workingContext, bool searchOnlyContextLocally = false, CollectionFlag collectionFlag = 0)
        {
            return CommonUtilities.GetAllCoreObjectsOfType(typeId, workingContext, searchOnlyContextLocally, collectionFlag);
        }
    }
}
