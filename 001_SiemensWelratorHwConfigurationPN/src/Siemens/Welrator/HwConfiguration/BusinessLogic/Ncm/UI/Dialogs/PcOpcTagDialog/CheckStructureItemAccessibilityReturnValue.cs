/*
 * Outcomes of an item accessibility check; default value is ItemNonVisible (0).
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog
{
    public enum CheckStructureItemAccessibilityReturnValue
    {
        ItemNonVisible,
        ItemNonWritable,
        ItemFound,
        ItemNonReadable
    }
}
