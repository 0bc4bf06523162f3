/*
 * Wraps one block: its id, name, compile entity, underlying IIECPLObject and block class. It also
 * answers and updates the block's make level, reading its interface state and asking whether it is
 * deleted or a library element. It can delete a binary of a given PlusBinaryType and reads typed
 * IECPL expando attributes by name.
 */
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    internal interface IBlockInfo
    {
        BlockInfoId Id { get; }

        string Name { get; }

        ICompileEntity CompileEntity { get; }

        IIECPLObject IECPLObject { get; }

        BlockClass BlockClass { get; }

        bool IsDeleted();

        bool IsLibElement();

        bool HasMakeLevelRelevantForInterfaceCompile();
        
        void SetMakeLevel(MakeLevel makeLevel);

        MakeLevel GetMakeLevel();

        InterfaceState GetInterfaceState();

        void RemoveMakeLevel(MakeLevel makeLevel);

        bool ShouldMakeInterfaceWithIdents();

        bool DeleteBinary(PlusBinaryType binaryType);
        
        T GetIECPLExpandoValue<T>(string attributeName);
    }
}
