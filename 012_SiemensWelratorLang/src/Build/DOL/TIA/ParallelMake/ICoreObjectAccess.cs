using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake
{
    internal interface ICoreObjectAccess
    {
        /// <summary>
        /// Set the MakeLevel to the iecpl object representing a block.
        /// See <see cref="GetMakeLevel"/> and <see cref="RemoveMakeLevel"/>.
        /// </summary>
        void SetMakeLevel(IIECPLObject iecplObject, MakeLevel makeLevel);

        /// <summary>
        /// Gets the MakeLevel to the iecpl object representing a block.
        /// See <see cref="SetMakeLevel"/> and <see cref="RemoveMakeLevel"/>
        ///.</summary>
        MakeLevel GetMakeLevel(IIECPLObject iecplObject);

        /// <summary>
        /// Reports the interface state of the block.
        /// </summary>
        InterfaceState GetInterfaceState(IIECPLObject iecplObject);

        /// <summary>
        /// Removes the MakeLevel to the iecpl object representing a block.
        /// See <see cref="SetMakeLevel"/> and <see cref="GetMakeLevel"/>.
        /// </summary>
        void RemoveMakeLevel(IIECPLObject iecplObject, MakeLevel makeLevel);

        /// <summary>
        /// Whether the block's interface should be made with idents.
        /// </summary>
        bool ShouldMakeInterfaceWithIdents(IIECPLObject iecplObject);

        bool HasMakeLevelRelevantForInterfaceCompile(IIECPLObject iecplObject);

        bool IsLibElement(IIECPLObject iecplObject);

        bool IsDeleted(IIECPLObject iecplObject);
    }
}
