using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// A stored sub record of a local access in a global context that keeps the type of its item.
    /// </summary>
    [DataContract(Name = "GlobalContextAccessSubRecordWithType", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public abstract class GlobalContextAccessSubRecordWithTypeStorageBase : GlobalContextAccessSubRecordStorageBase
    {
        [DataMember(Name = "ItemType")]
        private readonly GlobalContextLocalAccessSubItemType m_ItemType;

        public GlobalContextLocalAccessSubItemType ItemType { get { return this.m_ItemType; } }

        protected GlobalContextAccessSubRecordWithTypeStorageBase(GlobalContextLocalAccessSubItemType itemtype)
        {
            this.m_ItemType = itemtype;
        }
    }
}
