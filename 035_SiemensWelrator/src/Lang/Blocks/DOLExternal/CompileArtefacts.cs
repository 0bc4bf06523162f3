using System;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Describes compile artefacts.
    /// </summary>
    [Flags]
    [PublicUse]
    public enum CompileArtefacts
    {
        /// <summary>
        /// No artefacts exist.
        /// </summary>
        None          = 0x0,

        /// <summary>
        /// Artifacts are up to date.
        /// </summary>
        UpToDate      = 0x1,
        
        /// <summary>
        /// Binary artifact flag.
        /// </summary>
        Binary        = 0x2,
        
        /// <summary>
        /// TypeInfo artifact flag.
        /// </summary>
        TypeInfo      = 0x4,
       
        /// <summary>
        /// Binding artifact flag.
        /// </summary>
        Binding      = 0x8,
        
        /// <summary>
        /// PayloadAttribute artifact flag.
        /// </summary>
        PayloadAttributes = 0x10,
        
        /// <summary>
        /// DataBag artifact flag.
        /// </summary>
        DataBags = 0x20,
        
        /// <summary>
        /// Source artifact flag.
        /// </summary>
        Source = 0x40,
        
        /// <summary>
        /// Comments artifact flag.
        /// </summary>
        Comments = 0x80,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        CompiledStillOutOfDate = 129,
        DLModuleInfo = 130,
        Interface = 131,
        InterfaceCompiled = 132,
        KnowHowProtection = 133,
        MustMake = 134,
        Success = 135,        

    }
}
