namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public enum ActionDataItemType
    {
        CreateItem,
        EditItem,
        ExchangeItem,
        PasteItem
    }
}
