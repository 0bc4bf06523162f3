namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The attributes of the older version's runtime group extension information: the stored name of the runtime group's
    /// first control instance DB.
    /// </summary>
    public interface IRuntimegroupExtensionInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        string Control1IDBSymbol { get; set; }
    }
}
