using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator
{
    /// <summary>
    /// Goes to one place of a block: opens the block in its editor at the network and unit of the reference.
    /// </summary>
    public class StandardDetailedLocationNavigator : StandardLocationNavigator
    {
        public StandardDetailedLocationNavigator(IDlcManager dlcManager, ICoreObject coreObject, int netId, int uId)
            : base(dlcManager, coreObject, CreateArguments(netId, uId))
        {
            NetId = netId;
            UId = uId;
        }

        public int NetId { get; }

        public int UId { get; }

        private static NameObjectCollection CreateArguments(int netId, int uId)
        {
            var arguments = new NameObjectCollection();
            arguments.Add("NetId", netId);
            arguments.Add("UID", uId);
            return arguments;
        }
    }
}
