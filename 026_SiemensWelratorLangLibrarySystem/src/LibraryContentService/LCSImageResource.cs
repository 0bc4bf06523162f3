/*
 * Holds the assembly and resource names of the small and big image lists that InternalNode looks
 * up by image resource ID.
 */
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal sealed class LCSImageResource
    {
        public string SmallImageListAssemblyName {get; internal set;}
        public string SmallImageListResourceName {get; internal set;}
        public string BigImageListAssemblyName {get; internal set;}
        public string BigImageListResourceName {get; internal set;}
        public string ImageResourceID { get; internal set; }
    }
}
