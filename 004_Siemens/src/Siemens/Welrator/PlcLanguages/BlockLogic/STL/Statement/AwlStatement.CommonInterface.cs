using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.IdentManager.DOLExternal.Interface;
using Siemens.Automation.OperationHandling.DOLExternal.Interface;
using Siemens.Automation.Platform.DOLExternal.Interface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExceptionHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.MC7;
using Siemens.Welrator.PlcLanguages.BlockLogic.MC7Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.MC7plus.Types;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Expression;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Types;
using Siemens.Welrator.PlcLanguages.BlockLogic.WorkFlow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using AwlOperator = Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator;
using ErrReportIncremental = Siemens.Welrator.PlcLanguages.PLInterface.ErrReportIncremental;
using IdentClientSyntaxCheckExtensionDataflowDirection = Siemens.Welrator.PlcLanguages.PLInterface.IdentClientSyntaxCheckExtensionDataflowDirection;
using StatementType = Siemens.Welrator.PlcLanguages.PLInterface.StatementType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    /// <summary>
    ///   This class represents any STL statement and is the base class to any STL statement.
    ///   The structure of the STL statements can be found in the Parser class.
    /// </summary>
    public partial class AwlStatement : IAwlStatement, IStatement, IBaseStatement, VelvoTroMigrationStlStatement, IEOMSTLStatement, IAwlStatementInternal, IDebugInfoSTLStatement
    {
        #region Common Interface

        #region IStatementSTLInterface

        #region EOM Related

        /// <summary>
        /// Gets the ParserOperandClass.
        /// </summary>
        /// <returns>The ParserOperandClass.</returns>
        ParserOperandClass IEOMSTLStatement.GetParserOperandClass()
        {
            // The operand set is always looked up through the international mnemonic, so the
            // result does not depend on the static Mnemonic setting.
            return Parser.GetOperandset(GetOperationString(Mnemonic.International), Mnemonic.International).OperandSet;
        }

        public string GetOperationString(Mnemonic mnemonic)
        {
            return AwlTables.GetInstance(mnemonic).OperatorString(m_Operation);
        }
        #endregion EOM Related
        /// <summary>
        ///   Gets the string.
        /// </summary>
        /// <value>The string.</value>
        public string OperandString
        {
            get
            {
                // Returns null when the first operand slot is empty or holds no operand.
                return this.Operands[0] != null && this.Operands[0].Operand != null ? this.Operands[0].Operand.Name : null;
            }
        }

        /// <summary>
        ///   Gets the string of the label (if existing)
        /// </summary>
        /// <value>The label string.</value>
        public string LabelString { get; set; }

        /// <summary>
        /// Absolute operand string
        /// </summary>
        public string AbsOperandString
        {
            get
            {
                // An empty first operand slot, or a slot without an ident, yields an empty string
                // rather than null, unlike OperandString.
                if (this.Operands[0] == null || this.Operands[0].Operand == null)
                {
                    return string.Empty;
                }

                var ident = this.Operands[0].Operand;
                if (ident is ISimpleAccess)
                {
                    return ((ISimpleAccess)ident).AbsDispString;
                }

                if (ident is IConstant)
                {
                    return ((IConstant)ident).AbsDispString;
                }

                if (ident is IInterfaceAccess)
                {
                    return ((IInterfaceAccess)ident).Display();
                }

                if (ident is IGlobalAccess)
                {
                    return ((IGlobalAccess)ident).AbsDispString;
                }

                // Only reached for idents that are none of the four access kinds above; the
                // absolute form is built from the stored DB number, range, width, byte and bit.
                // The true argument marks the operand as local so the string gets the
                // local-variable prefix.
                if (this.m_AbsoluteOperandIsPossibleForLocal)
                {
                    return StringUtilities.GetAbsString(
                        this.m_AbsoluteDbNo,
                        this.m_AbsoluteRange,
                        this.m_AbsoluteWidth,
                        this.m_AbsoluteByteNumber,
                        this.m_AbsoluteBitNumber,
                        true,
                        this.Parser.Mnemonic); // adds "#" for local variables
                }

                // Fallback when no absolute form can be built: the symbolic operand name is shown
                // instead, which may be null when the first operand slot is empty.
                return this.OperandString;
            }
        }

        /// <summary>
        ///   Gets the xref info.
        /// </summary>
        public int GetXRefInfo()
        {
            return this.m_XRefInfo;
        }

        /// <summary>
        ///   Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public StatementType Type { get; private set; }

        /// <summary>
        ///   Gets or sets a value indicating whether [log only err message].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [log only err message]; otherwise, <c>false</c>.
        /// </value>
        protected bool LogOnlyError { get; set; }


        #endregion

        #endregion Common Interface

        #region IAwlStatementInternal
        /// <summary>
        /// Get direction of a dataflow pin of an ident in an operand position.
        /// </summary>
        private PinDirection PinDirection
        {
            get
            {
                // Only the access kind of operand position 1 is considered; any kind other than
                // read, write or read-write maps to NONE.
                switch (AwlTables.Usage(Operation, 1))
                {
                    case CrossRefAccessKind.READ:
                        return PinDirection.IN;
                    case CrossRefAccessKind.WRITE:
                        return PinDirection.OUT;
                    case CrossRefAccessKind.READ_WRITE:
                        return PinDirection.IN_OUT;
                    default:
                        return PinDirection.NONE;
                }
            }
        }
        /// <summary>
        /// Get direction of a dataflow pin of an ident in an operand position for the client-sided syntax check.
        /// </summary>
        private IdentClientSyntaxCheckExtensionDataflowDirection ClientSyntaxCheckPinDirection
        {
            get
            {
                // Same mapping as PinDirection, but to the enum used by the client-sided syntax
                // check; the two switches must stay in step.
                switch (AwlTables.Usage(Operation, 1))
                {
                    case CrossRefAccessKind.READ:
                        return IdentClientSyntaxCheckExtensionDataflowDirection.IN;
                    case CrossRefAccessKind.WRITE:
                        return IdentClientSyntaxCheckExtensionDataflowDirection.OUT;
                    case CrossRefAccessKind.READ_WRITE:
                        return IdentClientSyntaxCheckExtensionDataflowDirection.IN_OUT;
                    default:
                        return IdentClientSyntaxCheckExtensionDataflowDirection.NONE;
                }
            }
        }

        #endregion
        public event ErrReportIncremental Err
        {
            // Subscribing and unsubscribing have no effect, so handlers attached here are never
            // invoked.
            add { }
            remove { }
        }
        public static IMnemonicConstants MnemonicConstantsByMnemonic(Mnemonic mn)
        {
            // UNDEF is rejected up front because there is no table for it; the message shows the
            // name and hex value, for example 0x0 if UNDEF is zero.
            if (mn == Mnemonic.UNDEF) {
                throw new ArgumentException($"Expect valid Mnemonic, but was '{mn}' (0x{(int)mn:X}).", nameof(mn));
            }

            // A new wrapper is created on every call, binding the table for this mnemonic to the
            // mnemonic itself.
            return new MnemonicConstants(AwlTables.GetInstance(mn), mn);
        }

        /// <summary>
        /// Gets the section the external member (outmost member before entering a structured external member) belongs to.
        /// For internal ident members, UNDEF is returned.
        /// Cannot be merged into existing members, because the access with a member that is practically placed in the internal section is treated as external ISimaticStorageExtended with IMember = Stat1.
        /// That means querying Ident.Section shows "externalDB" here and we need to keep this info.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns></returns>
        private Section GetExternalMemberSectionFromIdent(IIdent ident)
        {
            Section externalMemberSection = Section.UNDEF;
            var simaticStorage = ident as ISimaticStorage;
            if (simaticStorage != null)
            {
                externalMemberSection = simaticStorage.Section;
                // Multi-instance accesses count as sections themselves, so their own section is
                // returned without looking at any appended member.
                if (ident is IMultInstAccess)
                {
                    //MIA are treated like sections
                    //a MIA access with member appended makes it appear as external IMember => e.g. "fbdmi(Stat1).stat1"
                    return externalMemberSection;
                }
                var iexAccessTempVar = simaticStorage as IInterfaceAccess;
                // More than one access object means a member is appended, as in
                // "ifb1(Stat1).stat1"; the section then comes from the enclosing external member,
                // not the storage.
                if (iexAccessTempVar != null && iexAccessTempVar.AccessObjects != null && iexAccessTempVar.AccessObjects.Length > 1)
                {
                    // an access with member appended makes it appear as external IMember => e.g. "ifb1(Stat1).stat1"
                    IMember member = ((ISimaticStorage)iexAccessTempVar).GetMember();
                    if (member != null)
                    {
                        var externalMember = member.InsideExternalMember as IMember;
                        if (externalMember != null)
                        {
                            return externalMember.Section;
                        }
                    }
                }
            }

            // UNDEF when the ident is not a storage; otherwise the storage's own section, used
            // when no enclosing external member is found.
            return externalMemberSection;
        }

        /// <summary>
        /// Mnemonic used for statements.
        /// </summary>
        public static Mnemonic Mnemonic { get; set; } = Mnemonic.German;

	}
    /// <summary>
    /// Supplies mnemonic-specific range and width strings and a value formatter for one mnemonic.
    /// </summary>
    internal sealed class MnemonicConstants : IMnemonicConstants
    {
        internal MnemonicConstants(AwlTables tables, Mnemonic mnemonic)
        {
            this.m_Tables = tables;
            this.m_Mnemonic = mnemonic;
        }

        public string RangeString(OperandRange m)
        {
            return this.m_Tables.RangeString(m);
        }

        public string WidthString(OperandWidth m)
        {
            // Width strings come from a static table method and do not depend on the mnemonic,
            // unlike range strings.
            return AwlTables.WidthString(m);
        }

        public Siemens.Welrator.Lang.ValueFormatting.IValueFormatter GetValueFormatter()
        {
            // A new formatter is returned per call, tied to the mnemonic captured at construction.
            return new ValueFormatter(this.m_Mnemonic);
        }

        private readonly AwlTables m_Tables;
        private readonly Mnemonic m_Mnemonic;
    }
}
