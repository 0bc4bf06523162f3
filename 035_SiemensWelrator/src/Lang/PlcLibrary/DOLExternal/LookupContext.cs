#region Using Directives

using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;

#endregion

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Either tied to a block or, when built from options alone, Block stays null.
    /// </summary>
    [DebuggerDisplay("Options={Options}  inContextOf={Block?.Name}")]
    [PublicUse]
    public sealed class LookupContext
    {
        // Fields
        private LookupOption m_Options;

        // Contexts callers name: searching the PLC first and loading the concrete part are what no option changes.
        public const LookupOption SearchPlc = LookupOption.None;
        public const LookupOption LoadConcreteInfo = LookupOption.None;
        // Loading an element with its data typed concrete part (e.g. an FBT type and its base) is the default lookup too.
        public const LookupOption DataTypedImplementation = LookupOption.None;
        // Looking up the element of the version a library reference names: the reference's criteria carry the version, no option changes.
        public const LookupOption VersionGuid = LookupOption.None;
        public const LookupOption Import = LookupOption.Import;
        public const LookupOption IdeMakeBlock = LookupOption.IdeMakeBlock;
        public const LookupOption DontReuseExistingBlocks = LookupOption.DontReuseExistingBlocks;

        // Properties
        public IIECPLObject Block { get; private set; }        

        public LookupOption Options 
        {
            [DebuggerStepThrough]
            get 
            { 
                return m_Options; 
            }
            set 
            { 
                m_Options = value; 
            }
        }

        /// <summary>
        /// True if any bit of flags is set in Options, not only when all of them are.
        /// </summary>
        public bool HasAny(LookupOption flags)
        {
            return PlcLibUtilities.HasAny(Options, flags);
        }

        public bool OnlyInstancablePart
        {
            get
            {
                return HasAny(LookupOption.OnlyInstancablePart);
            }
        }

        /// <summary>
        /// Search PLC first (default) or search library only.
        /// </summary>
        internal bool SearchPlcFirst
        {
            // False only when OnlyLibrary is set.
            get
            {
                return !HasAny(LookupOption.OnlyLibrary);
            }
        }

        public string TypeOfCompiler { get; set; }

        // Constructors
        
        [DebuggerStepThrough]
        public LookupContext(IIECPLObject block, LookupOption options = LookupOption.None)
        {
            if(block == null)
            {
                throw new ArgumentNullException("block");
            }
            Block = block;
            m_Options = options;
        }

        [DebuggerStepThrough]
        public LookupContext(LookupOption options = LookupOption.None)
        {
            m_Options = options;
        }

        /// <summary>
        /// Lets a bare LookupOption be passed wherever a context is expected. The resulting context
        /// has no block.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator LookupContext(LookupOption options)
        {
            return new LookupContext(options); 
        }
    }
}
