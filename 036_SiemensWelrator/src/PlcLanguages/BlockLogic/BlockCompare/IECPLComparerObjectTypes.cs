/*
 * Lists the kinds of object a comparison can sort into, from block kinds and tags to library
 * items, with NotSupported and Null as members of their own. The values are implicit, so OB is 0
 * and Document is 16, and inserting a member shifts every later value.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    public enum IECPLComparerObjectTypes
    {
        OB,
        FB,
        FC,
        CB,
        MTH,
        DB,
        UDT,
        Tag,
        TagTable,
        ControllerTagsFolder,
        LibraryType,
        LibraryMasterCopy,
        LibraryVersion,
        NotSupported,
        Null,
        ProgUnit,
        Document
    };
}
