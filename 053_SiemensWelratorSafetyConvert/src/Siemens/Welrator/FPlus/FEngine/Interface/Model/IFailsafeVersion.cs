namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The attributes of the older version's fail-safe version entry, which the convert turns into an entry of the current
    /// model's version list (an ID of 0 means unset, the value stands in).
    /// </summary>
    public interface IFailsafeVersion : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        System.DateTime BuildTime { get; set; }
        string Description { get; set; }
        int ID { get; set; }
        int Value { get; set; }
        string Name { get; set; }
        short Type { get; set; }
    }
}
