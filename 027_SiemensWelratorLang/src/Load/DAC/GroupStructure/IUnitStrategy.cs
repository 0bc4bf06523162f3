/*
 * A named unit that resolves system folders and checks that they exist, using an identifier
 * string.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
    internal interface IUnitStrategy
    {
        string Name { get; }
        ICoreObject GetSystemFolder(string identifier);
        bool FolderExists(string identifier);
    }
}
