using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Interface for element of Plc library.
    /// </summary>
    [PublicUse]
    public interface VelvoTroLibElementInstanciateInfo
    {
        /// <summary>
        /// Block name prefix, e.g. IECSFC for Setp and so on
        /// </summary>
        string NamePrefix { get; }

        /// <summary>
        /// True if the library element is a TechnologyObject
        /// </summary>
        bool IsTechnologyObject { get; }

        /// <summary>
        /// Block name postfix, e.g. $t1016$stp for FBs which got instantiated as TO`s. 
        /// Is the Base part of the TO-Postfix when building an instance database, but can also be used as separator or connecting element in other parts of the block name.
        /// </summary>
        string DBSubtypePostFix { get; }

        /// <summary>
        /// In case of the not nested structured text (not S7-1200) the instance db become subroutines or function so that the iecpl knows how to handle context
        /// </summary>
        ProgrammingLanguage DBLanguage { get; }

        /// <summary>
        /// The SPL (iec pl) folder where the instance db should be called into.      
        /// </summary>
        SplFolder Folder { get; }

    }
}
