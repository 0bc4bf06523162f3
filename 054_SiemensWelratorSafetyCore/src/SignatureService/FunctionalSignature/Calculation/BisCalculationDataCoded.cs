using System;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Spezialisiertes BisCalculationData für den Safety Block Interface Generator
    /// </summary>
    class BisCalculationDataCoded : BisCalculationData, IBisCalculationDataCoded
    {
        #region Constructor

        /// <summary>
        /// BisCalculationDataCoded constructor
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculator"></param>
        /// <param name="childrenLookup"></param>
        /// <param name="dataMember"></param>
        /// <param name="compileInterfaceMemberPlain"></param>
        /// <param name="compileInterfaceMemberCoded"></param>
        public BisCalculationDataCoded(IBlockInterfaceSignatureCalculatorInternalCoded blockInterfaceSignatureCalculator,
            IBisChildrenLookup childrenLookup, IFDataMember dataMember, ICompileInterfaceMember compileInterfaceMemberPlain, ICompileInterfaceMember compileInterfaceMemberCoded)
            : base(blockInterfaceSignatureCalculator, dataMember, compileInterfaceMemberPlain)
        {
            // Checked here because every child creation and coded name lookup depends on it. The
            // coded member itself is not checked.
            if (childrenLookup == null)
            {
                throw new ArgumentNullException("childrenLookup");
            }

            m_ChildrenLookup = childrenLookup;
            // May be null when the lookup finds no coded counterpart; GetSection and
            // GetArrayLength then fall back to the plain data.
            CompileInterfaceMemberCoded = compileInterfaceMemberCoded;
        }

        #endregion

        #region IBisCalculationDataCoded

        /// <summary>
        /// Liefert den CompileInterfaceMember im Codedteil des Interfacebaums
        /// </summary>
        public ICompileInterfaceMember CompileInterfaceMemberCoded { get; }

        #endregion

        #region Overrides

        /// <summary>
        /// Factory methode für BisCalculationDataCoded
        /// </summary>
        public override IBisCalculationData CreateForChild(IFDataMember dataMember,
            ICompileInterfaceMember compileInterfaceMember)
        {
            // Gegenstück im Codedteil holen
            ICompileInterfaceMember codedCompileInterfaceMember = CompileInterfaceMemberCoded == null ? null : m_ChildrenLookup.GetChildByName(CompileInterfaceMemberCoded,
                m_ChildrenLookup.GetCodedVariableName(compileInterfaceMember));

            // ggf. coded knoten nicht vorhanden
            return new BisCalculationDataCoded(m_BlockInterfaceSignatureCalculator as IBlockInterfaceSignatureCalculatorInternalCoded, m_ChildrenLookup, dataMember, 
                compileInterfaceMember, codedCompileInterfaceMember);
        }

        /// <summary>
        /// Gibt die Section des BisCalculationData zurück
        /// über Coded versucht, wenn dort vorhanden
        /// d.h., den SectionTyp vom Coded- wird geholt, wenn nicht vorhanden, von der FDataMember
        /// </summary>
        /// <returns></returns>
        public override string GetSection()
        {
            if (CompileInterfaceMemberCoded == null)
            {
                return DataMember.Section.ToString();
            }

            // A member that is static in FOM but an input in the coded part still reports Static.
            if (DataMember.Section == Section.Static &&
                CompileInterfaceMemberCoded.Section == Section.Input)
            {
                return Section.Static.ToString();
            }

            // In every other case the coded section wins over the FOM section.
            return CompileInterfaceMemberCoded.Section.ToString();
        }

        /// <summary>
        /// Gibt die Position des BicCalculationDataCoded zurück
        /// </summary>
        /// <returns></returns>
        public override int GetPosition()
        {        
            // Unlike the base class, which always returns -1, the position is worked out by the
            // coded calculator.
            return ((IBlockInterfaceSignatureCalculatorInternalCoded)m_BlockInterfaceSignatureCalculator).GetPosition(this);
        }

        /// <summary>
        /// Liefert den Wert des Member im BisCalculationDataCoded zurück
        /// </summary>
        public override string GetValue()
        {
            Int64 initialValue;
            // A value from the database takes priority; the FOM value is only a fallback.
            if (!((IBlockInterfaceSignatureCalculatorInternalCoded)m_BlockInterfaceSignatureCalculator).TryGetValueFromDataBase(this, out initialValue))
            {
                if (!String.IsNullOrEmpty(DataMember.Value))
                {
                    // Reached only when the database gives nothing and the FOM value string is
                    // non-empty.
                    initialValue = DataMember.GetValue<Int64>();
                }
                else
                {
                    return String.Empty;
                }
            }

            // Formats by the compile member's operand type, whereas the base class uses the data
            // member's type.
            return m_BlockInterfaceSignatureCalculator.DataMemberConverter.GetStringValue(this.CompileInterfaceMember.TypeData.OperandType, initialValue).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// expliziter, SbCalculationData überschrieben
        /// </summary>
        /// <param name="explicitValue"></param>
        /// <returns></returns>
        public override bool TryGetExplicitValue(out string explicitValue)
        {
            // abhängig vom Datatype (wurde für UDT eingebaut bei FB aber vergessen, in FB kann es dies auch geben) UDT, öffnen FOM-Interface des FB des Adresszugriffs und vergleich über Variablennamen
            if (CompileInterfaceMember.Block is IFInstanceDataBlock)
            {
                Int64 idbValue;
                IBlockInterfaceSignatureCalculatorInternalCoded codedCalculator = (IBlockInterfaceSignatureCalculatorInternalCoded)m_BlockInterfaceSignatureCalculator;

                // For instance data blocks, a database value counts as explicit only when it
                // differs from the member's value in the function block interface.
                if (codedCalculator.TryGetValueFromDataBase(this, out idbValue))
                {
                    if (m_BlockInterfaceSignatureCalculator.DataMemberResolver.Resolve<IFDataMember>(codedCalculator.GetFunctionBlockFor(CompileInterfaceMember.Block as IFInstanceDataBlock).BlockInterface, CompileInterfaceMember).GetValue<Int64>() != idbValue)
                    {
                        explicitValue = m_BlockInterfaceSignatureCalculator.DataMemberConverter.GetStringValue(CompileInterfaceMember.TypeData.OperandType, idbValue).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                        // A database value equal to the function block value falls through to
                        // return false.
                        return true;
                    }
                }
                else if (CompileInterfaceMember.TryGetExplizitIdbValue(out idbValue))
                {
                    explicitValue = m_BlockInterfaceSignatureCalculator.DataMemberConverter.GetStringValue(CompileInterfaceMember.TypeData.OperandType, idbValue).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
            }
            else
            {
                // For members outside instance data blocks the current value is always reported as
                // explicit, even when it is empty.
                explicitValue = GetValue();
                return true;
            }

            explicitValue = String.Empty;
            return false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gibt die Größe des Arrays zurück. 
        /// 
        /// Liegt einen Array vor, so wird die gesamte Longe der Dimensionen addiert
        /// </summary>
        public override UInt32 GetArrayLength()
        {
            if (CompileInterfaceMemberCoded == null)
            {
                return base.GetArrayLength();
            }

            // Dimensions come from the coded counterpart rather than the plain member.
            return ExtractArrayLength(CompileInterfaceMemberCoded.TypeData);
        }

        #endregion

        #region Members

        private readonly IBisChildrenLookup m_ChildrenLookup;
        #endregion

    }
}
