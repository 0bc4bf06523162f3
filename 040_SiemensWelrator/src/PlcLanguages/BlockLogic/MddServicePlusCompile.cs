/*
 * Compile-time flags for non-classic controllers. Each getter looks up its own MDD key on every
 * call. All the flags fall back to false; the one exception is LanguageLevel, which falls back to
 * 1.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.SwTarget.Base;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServicePlusCompile : 
        MddServiceCompile,
        IMDDPlusServiceCompile
    {
        #region IMDDPlusServiceCompile

        public bool NewScope
        {
            get
            {
                return GetMddPropertyOrDefault("PclFNewScope", false);
            }
        }

        /// <summary>
        /// Other code casts CompileAttributes to this type and compares LanguageLevel with 6 to
        /// choose library default versions, so changing the key or the fallback changes that
        /// choice.
        /// </summary>
        public long LanguageLevel
        {
            get
            {
                // The literal 1 makes the type argument int, so the property is read as an int and
                // widened to long; a stored value outside the int range would not be read through
                // this call.
                return GetMddPropertyOrDefault("PclLanguageLevel", 1);
            }
        }

        public bool RemaLibIsInMdd
        {
            get
            {
                return GetMddPropertyOrDefault("SnvIncludeLibraryREMA", false);
            }
        }

        public bool AppBlkSupportsAdditionalRuntimeCheck
        {
            get
            {
                return GetMddPropertyOrDefault("IecplAppBlkSupportsAdditionalRuntimeCheck", false);
            }
        }

        public bool RestrictedSemanticCheckingForPasStd
        {
            get
            {
                // Reads IecplRestrictedSemCheckingForPasStd, a shortened form of the member name.
                return GetMddPropertyOrDefault("IecplRestrictedSemCheckingForPasStd", false);
            }
        }

        public bool STVpcCommand
        {
            get
            {
                return GetMddPropertyOrDefault("IecplSTVpcCommands", false);
            }
        }

        public bool StampingAllProjectsWithComputeCode
        {
            get
            {
                return GetMddPropertyOrDefault("IecplStampingAllProjectsWithComputeCode", false);
            }
        }

        public bool SemanticCheckOfInOutOnly
        {
            get
            {
                return GetMddPropertyOrDefault("IecplSemCheckingOfInOutOnly", false);
            }
        }

        public bool MixedProgrammingWithTags
        {
            get
            {
                return GetMddPropertyOrDefault("IecplMixedProgrammingWithTags", false);
            }
        }

        public bool AcceptVariablesAsMemberIdentifier
        {
            get
            {
                return GetMddPropertyOrDefault("IecplAcceptVariablesAsMemberIdentifier", false);
            }
        }

        public bool TimedDeclarationTagDetectEdge
        {
            get
            {
                // The key IecplTDTagDetectEdge abbreviates the member name
                // TimedDeclarationTagDetectEdge.
                return GetMddPropertyOrDefault("IecplTDTagDetectEdge", false);
            }
        }

        public bool MemSwapOnly
        {
            get
            {
                return GetMddPropertyOrDefault("IecplMemSwapOnly", false);
            }
        }

        public bool HasIecPlMMResourceServiceBlock
        {
            get
            {
                // Reads IecplMMResourceServiceBlock; the member name adds the Has prefix.
                return GetMddPropertyOrDefault("IecplMMResourceServiceBlock", false);
            }
        }

        public bool IsDCPro
        {
            get
            {
                return GetMddPropertyOrDefault("IsDCPro", false);
            }
        }

        #endregion //IMDDPlusServiceCompile
        
        /// <summary>
        /// Constructs a new MDD-Service for 800, 1500, 1200 and software
        /// </summary>
        /// <param name="mddProperties"></param>
        internal MddServicePlusCompile(IMddProperties mddProperties) 
            : base(mddProperties)
        {}
    }
}
