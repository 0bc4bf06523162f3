using System;
using System.Globalization;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Spezialisiertes BisCalculationData für den Safety Block Interface Generator
    /// </summary>
    class BisCalculationData : IBisCalculationData
    {
        #region Constructor

        /// <summary>
        /// Kept protected so the coded subclass can cast it to the coded calculator interface and
        /// pass it on to child instances.
        /// </summary>
        protected IBlockInterfaceSignatureCalculatorInternal m_BlockInterfaceSignatureCalculator; 

        public BisCalculationData(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator,
            IFDataMember dataMember, ICompileInterfaceMember compileInterfaceMember)
        {
            // Verweise auf die Member im FOM und CCM aufnehmen
            m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
            // Neither member is checked for null here; every accessor below dereferences them
            // directly.
            DataMember = dataMember;
            CompileInterfaceMember = compileInterfaceMember;
        }

        #endregion

        #region IBisCalculationData

        /// <summary>
        /// FOM dataMember, welcher in der Eingangsliste ist 
        /// wichtig zum Auslesen der Ist Werte
        /// </summary>
        public IFDataMember DataMember { get; }

        /// <summary>
        /// CCC compileMember, wird aus dem Runtime Member im Calculator erzeugt
        /// beinhalted alle wichtgien Informationen
        /// </summary>
        public ICompileInterfaceMember CompileInterfaceMember { get; }

        /// <summary>
        /// Methode zum Erzeugen eines BisCalculationData Objektes anhand eines FdataMembers und eines CompileInterfaceMember
        /// </summary>
        public virtual IBisCalculationData CreateForChild(IFDataMember dataMember, 
            ICompileInterfaceMember compileInterfaceMember)
        {
            // Children share this instance's calculator, so the whole member tree uses one
            // converter and one type mapper.
            return new BisCalculationData(m_BlockInterfaceSignatureCalculator, dataMember, compileInterfaceMember);
        }

        /// <summary>
        /// Methode zum Holen des Namens eines Members im IBisCalculationData
        /// </summary>
        public string GetName()
        {
            // The name comes from the compile interface member, not the FOM data member.
            return CompileInterfaceMember.Name;
        }

        /// <summary>
        /// Methode zum holen der Section eines Member im IBiscalculationDaten
        /// </summary>
        /// <returns></returns>
        public virtual string GetSection()
        {
            // Section comes from the FOM data member; the coded variant takes it from the coded
            // member instead.
            return DataMember.Section.ToString();
        }

        /// <summary>
        /// Methode zum holen der position des Member im IBisCalculationDaten
        /// </summary>
        /// <returns></returns>
        public virtual int GetPosition()
        {
            // eigentlich ausreichend, da es nur in den Eingangsparametern die Position geben kann
            // und diese nur bei der erweiterten Bisberechnung noch den Index der zugewiesenen 
            // Variable als Position hat. Aktuell wird ausgeklammert, um KWB-Struktur zu behalten
            return -1;
        }

        /// <summary>
        /// Methode zum Holen des IST-Werts vom Member im IBisCalculationData
        /// </summary>
        public virtual string GetValue()
        {
            // in diesem Fall der beobachtete Wert vom aktuellen Member benutzt
            if (!String.IsNullOrEmpty(DataMember.Value))
            {
                // Only reached when the raw value string is non-empty; the value is read as Int64
                // and formatted by operand type, then upper-cased invariantly so the signature
                // input does not depend on the culture.
                return m_BlockInterfaceSignatureCalculator.DataMemberConverter.GetStringValue(this.DataMember.TypeData.OperandType, this.DataMember.GetValue<Int64>()).ToUpper(CultureInfo.InvariantCulture);
            }

            // An empty raw value gives an empty string, not a formatted default.
            return String.Empty;
        }

        /// <summary>
        /// Methode zum Holen des Datatypes des Member im IBisCalculationData
        /// </summary>
        public virtual string GetTypeName()
        {
            // Namedvalues wird aufgelöst.
            if (this.CompileInterfaceMember.TypeData.ReferencesNamedValueType)
            {
                // Named value types are made distinct by adding the common identifier of their
                // base type, e.g. display name "T" with base identifier "X" gives "T_base_X".
                return this.CompileInterfaceMember.TypeData.DisplayName
                        + "_base_"
                        + m_BlockInterfaceSignatureCalculator.DataTypeMapper.GetCommonDataTypeIdentifier(this.CompileInterfaceMember.TypeData.BaseOperandType, true);
            }
            else
            {
                // Keine NamedValue. Typname zurück geben.
                return this.CompileInterfaceMember.TypeData.DisplayName;
            }
        }

        /// <summary>
        /// Methode, die den explicit Wert zurückgibt, falls direkt vergeben, in der typischen Stringformatierung
        /// </summary>
        /// <param name="explicitValue">bekommt Explizit-Wert als string</param>
        /// <returns>wenn explizit-Wert vorhanden true, sonst falsch</returns>
        public virtual bool TryGetExplicitValue(out string explicitValue)
        {
            Int64 initialValue;
            // Assumes the data member also implements IInterfaceMember; if it does not, the cast
            // yields null and this call throws.
            if ((DataMember as IInterfaceMember).TryGetExplizitIdbValue(out initialValue))
            {
                // Same formatting as GetValue, so explicit and current values can be compared as
                // strings.
                explicitValue = m_BlockInterfaceSignatureCalculator.DataMemberConverter.GetStringValue(this.DataMember.TypeData.OperandType, initialValue).ToUpper(CultureInfo.InvariantCulture);
                return true;
            }

            // An out value must be set on every path, so the failure path returns an empty string.
            explicitValue = String.Empty;
            return false;
        }

        /// <summary>
        /// ob Userarray: in Folge auch ein BisCalculationData erzeugt wird und wenn ein Fehler auftritt
        /// beim Verifizieren, die MultidimensionalAccessInformation von Relevanz ist
        /// daher muss diese Information in der neu zu erzeugenden Child-BisCalculationData Instanz
        /// hinterlegt sein. Zur Auswertung reicht jedoch eine bool
        /// </summary>
        public bool IsUserArrayBased
        {
            get 
            {
                // Evaluated on every access, so it always reflects the current data member.
                return DataMember.IsUserArrayBased();
            }
        }

        /// <summary>
        /// Gibt die Größe des Arrays zurück. 
        /// 
        /// Liegt einen Array vor, so wird die gesamte Longe der Dimensionen addiert
        /// </summary>
        /// <returns></returns>
        public virtual UInt32 GetArrayLength()
        {
            // The plain variant measures the compile interface member; the coded variant measures
            // its coded counterpart.
            return ExtractArrayLength(CompileInterfaceMember.TypeData);
        }

        /// <summary>
        /// Vergleicht einen aktuellen Wert des DataMember des Objektes mit index mit dem übergebenen DataMember
        /// und gibt ein bool zurück
        /// </summary>
        public virtual bool AreDataMemberValuesEqual(IFDataMember rightFDataMember, out string leftValue)
        {
            Int64 iV;
            // If the left value cannot be read as Int64, the members count as equal. Only a
            // readable and different value reports inequality.
            if ((this.DataMember.TryGetValue<Int64>(out iV))
                && (iV != rightFDataMember.GetValue<Int64>()))
            {
                // Werterzeugen
                leftValue = m_BlockInterfaceSignatureCalculator.DataMemberConverter.GetStringValue(this.DataMember.TypeData.OperandType, iV).ToUpper(CultureInfo.InvariantCulture);

                // On inequality leftValue holds the formatted left value for the caller's message.
                return false;
            }

            leftValue = String.Empty;
            // On equality, or when the left value is unreadable, leftValue stays empty.
            return true;
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Hilfsmethode, um die Arraylänge aufgrund der gesamten Dimension zu berechnen
        /// </summary>
        protected UInt32 ExtractArrayLength(ITypeData typeData)
        {
            // With no dimensions, or only dynamic ones, the length is 0.
            UInt32 arraySize = 0;

            foreach (var entry in typeData.ArrayDimensions)
            {
                if (!entry.IsDynamic) // Dynamisches Array wird nicht berücksichtigt
                {
                    // Dimension sizes are added, not multiplied. For [0..3, 1..2] the result is 4
                    // + 2 = 6, not 8. A negative span wraps around in the unsigned cast.
                    arraySize += (UInt32)(entry.UpperBound - entry.LowerBound + 1);
                }
            }

            return arraySize;
        }

        #endregion
    }
}
