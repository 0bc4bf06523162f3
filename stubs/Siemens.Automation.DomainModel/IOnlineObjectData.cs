// Stands in for the host framework's Siemens.Automation.DomainModel interface IOnlineObjectData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public interface IOnlineObjectData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>How the object compares with its counterpart (online against offline).</summary>
        OnlineCompareState OwnCompareState { get; set; }
    }
}
