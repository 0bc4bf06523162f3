using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.V1;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    [Flags]
    public enum MemberSection
    {
        Undef   = 0x00,
        Input   = 0x01,
        Output  = 0x02,
        /// <summary>
        /// InOut is 0x03, that is Input (0x01) | Output (0x02). HasFlag(Input) is therefore true
        /// for InOut members.
        /// </summary>
        InOut   = 0x03,
        Static  = 0x04,
        /// <summary>
        /// Dynamic is 0x05, that is Input | Static. It shares bits with both, so compare for
        /// equality rather than test flags.
        /// </summary>
        Dynamic = 0x05,
        /// <summary>
        /// Operand is 0x07 and covers Input, Output and Static. Every non-global member section
        /// tests true against it with HasFlag.
        /// </summary>
        Operand = 0x07,
        /// <summary>
        /// Global is 0x10, a separate bit. The SystemGlobal values combine it with the low section
        /// bits, for example 0x11 = Global | Input.
        /// </summary>
        Global = 0x10,
        SystemGlobalInputs = 0x11,
        SystemGlobalOutputs = 0x12,
        SystemGlobalInOuts = 0x13,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        InDB = 32,
        Inout = InOut,
        None = 64,
        Outputs = 128,
        Return = 256,
        Stat = 512,
        SystemInOut = 1024,
        SystemInput = 2048,
        SystemOutput = 4096,
        Temp = 8192,
        Temporaries = 16384,
    }

    /// <summary>
    /// Interface providing API for safety blocks<br/> 
    /// It's represents a block's interface member e.g.:<br/>
    ///     - Input/Output/InOut/Static sections<br/>
    ///     - Parameters<br/>
    /// A safety system block is supplied by a block's interface it means compiler gets answers about block's structure
    /// </summary>
    public interface IMemberInfo : ICloneable
    {
        /// <summary>
        /// IAlgorithmAttribute is an interface whose implementation let you know attributes defined for the safety block's interface member
        /// </summary>
        IAlgorithmAttribute AlgorithmAttribute { get; }

        string Name { get; }

        MemberSection Section { get; }

        MemberTypeEnum MemberType { get; }

        CreationConditionEnum CreationCondition { get; }

        WiringRestrictionsEnum WiringRestrictions { get; }

        TypeClass DataType { get; }

        /// <summary>
        /// Tells whether the Original* properties are meaningful for this member.
        /// </summary>
        bool HasOriginalMemberInfo { get; }

        /// <summary>
        /// Section that the member had before any remapping. Read it only when
        /// HasOriginalMemberInfo is true.
        /// </summary>
        MemberSection OriginalSection { get; }

        /// <summary>
        /// Array bounds. The shown code does not say what these hold for scalar members.
        /// </summary>
        int LowerBound { get; }
        
        int UpperBound { get; }

        int OriginalSectionIndex { get; }

        string DefaultValue { get; }

        /// <summary>
        /// Check this before using DefaultValue.
        /// </summary>
        bool HasDefaultValue { get; }

        MultiLanguageString CommentText { get; }

        /// <summary>
        /// Check this before using CommentText.
        /// </summary>
        bool HasCommentText { get; }

        IEnumerable<IGctxEntry> GctxEntries { get; }

        VariableSettings VariableSettings { get; }
    }
}
