/*
 * Holds the data for one system library persistence: its core context and persistence, and a cache
 * mapping part information to arrays of core objects. It also stores settable query expressions
 * for block data, OBs, instruction data and library types. These four queries match the four
 * QueryOptions values one to one.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  interface ISysLibResourceManagerData
  {
    ICoreContext LibCoreContext { get; }
    IQueryExpression IecplBlockDataQuery { get; set; }
    IQueryExpression IecplObQuery { get; set; }
    PEDictionary<PlcLibraryPartInformation, ICoreObject[]> BlockDataCache { get; set; }
    IQueryExpression IecplInstructionDataQuery { get; set; }
    IQueryExpression IecplLibraryTypeDataQuery { get; set; }
    ICorePersistence LibPersistence { get; set; }
  }
}
