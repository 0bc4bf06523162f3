using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The compile units (networks) of a code block, in their order.
    /// </summary>
    public interface ICompileUnitCollection : IEnumerable<ICompileUnit>
    {
        int Count { get; }

        ICompileUnit this[int index] { get; set; }

        /// <summary>The compile unit of the core object; null where the collection holds none for it.</summary>
        ICompileUnit this[Siemens.Automation.ObjectFrame.ICoreObject coreObject] { get; }

        IBlock Parent { get; }

        int IndexOf(ICompileUnit unit);

        ICompileUnit InsertNewCompileUnitAt(int index, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language);

        ICompileUnit TryGetCompileUnit(int netID);

        bool InsertCompileUnitAt(int index, ICompileUnit compileUnit);

        bool DeleteAll();

        ICompileUnit GetCompileUnit(int netID);

        bool DeleteCompileUnitAt(int index);
    }
}
