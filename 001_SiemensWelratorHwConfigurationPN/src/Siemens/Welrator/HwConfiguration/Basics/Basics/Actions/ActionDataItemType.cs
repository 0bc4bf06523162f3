namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public enum ActionDataItemType
    {
        CreateItem,
        EditItem,
        ExchangeItem,
        PasteItem,
        /// <summary>An object the exchange deletes (e.g. a module the new one replaces without being exchanged).</summary>
        DeleteItem
    }
}
