namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    public enum RuntimegroupExtensionInfo
    {
        Control1IDB,
        Control2IDB,
        ControlDIDB,
        RuntimegroupExtensionInfoToRuntimegroupInfo
    }
}
