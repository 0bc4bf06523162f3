/*
 * Plain holder for a folder path, which DocumentFactory fills with the relative path it builds
 * from Guids.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Siemens.Welrator.Lang.Documents.DOL;
    using System.IO;
    using Siemens.Welrator.Lang.Documents.DOLExternal;

    class Folder : IFolder
    {
        public string Path { get; set; }
    }
}
