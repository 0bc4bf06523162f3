/*
 * Adds to ICompileUnitCollection enumeration of its ICompileUnit items and a builder lookup for
 * XML import keyed by an int reference id.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    public interface ICompileUnitCollectionInternal : ICompileUnitCollection, IEnumerable<ICompileUnit>
    {
        ICompileUnitBuilder GetBuilderForXmlImport(int refId);
    }
}
