/*
 * Contract for building a Group tree that starts at a given folder.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
    using Siemens.Welrator.Safety.Interface.FOM;

    public interface IFolderTreeBuilder
    {
        Group BuildTreeRecursive(IFolder currentFolder);
    }
}
