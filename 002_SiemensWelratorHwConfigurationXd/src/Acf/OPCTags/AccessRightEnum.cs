namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>The access an OPC UA client has to a tag, as the tag settings give it.</summary>
    internal enum AccessRightEnum
    {
        NoAccess,
        ReadAccess,
        ReadWrite
    }
}
