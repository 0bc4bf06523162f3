namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The item of a paste (copy or move) action: the object pasted from, besides the target it is pasted to.</summary>
    public interface IActionDataPasteItem : IActionDataItem
    {
        /// <summary>The object the pasted one is a copy of.</summary>
        IConfigBase Source { get; }
    }
}
