using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;
using TypeSystem = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    ///<summary>
    /// Implementation of the CodedProtection Checker.
    /// Coded protection is the main mechanism implemented to ensure memory error detection.
    ///</summary>
    public class CodedProtection : ICodedProtection
    {
        #region fields

        // Coding operators
        private const long A_INV = -657371051610587363L; //inverse of A, also from plinterface (D x A_INV x A = const = 1)
        /// <summary>
        /// Coding multiplies an uncoded value by A and adds the bsignature and Ln_D (see IntToFInt
        /// and DintToFDInt), so a coded value minus its signatures must be a multiple of A.
        /// CheckValidCoded tests exactly that. A_INV is used instead of A when converting without
        /// division.
        /// </summary>
        private const long A = 31541; // 4-byte "A": greatest prime-number that is less than 2^15 (32768) from http://primes.utm.edu/notes/faq/15_bit_primes.html  // 2-Byte "A"

        // Separator to separate attributes from each other in strings
        private const string B_SEPARATOR = " : ";

        // different Errors (they are presented in different cells of DataGridView)
        private const string E_OVFL = "Möglicher Unter/Überlauf im Wert";
        private const string E_UNDEF = "Nicht spezifizierbare Fehlerursache";
        private const string E_NOMATCH = "(Un-) codierter Wert passt nicht zusammen";
        private const string E_LASTCYC = "Codierung entspr. letztem Zyklus (Dedating)";
        
        private int m_ICodedError;

        #endregion

        #region properties

        /// <summary>
        /// Represents the DataGridView of the view-component of the MVC-Design pattern.
        /// </summary>
        public System.Windows.Forms.DataGridView DataView { get; set; }

        /// <summary>
        /// List of images to display depending on the consistency
        /// </summary>
        public System.Windows.Forms.ImageList ImageList { get; set; }

        /// <summary>
        /// Current IDB which is used to extract values and names for miscellaneous checks in different methods. Is set in the checkConsistency method.
        /// </summary>
        public IIDB CurrentIDB { get; set; }

        /// <summary>
        /// Is set in CheckConsistency. It's true if CALLCHECK is not fulfilled
        /// </summary>
        public bool IsIDBSkipped { get; private set; }
        #endregion

        #region constructors

        //The ShowHex checkbox of the fPluginUI has to change any showing fields in codedProtection
        private readonly bool m_BShowHex = true;

        /// <summary>
        /// Constructor of the CodedProtection class.
        /// </summary>
        /// <param name="bShowHex">Sets the display value to hex or dec.</param>
        public CodedProtection(bool bShowHex)
        {
            m_BShowHex = bShowHex;
        }

        #endregion

        #region methods
        private void SetCodedValues(Variable variable)
        {
            int startValueCell = DataView.Columns["m_startValueCoded"].Index;
            int currentValueCell = DataView.Columns["m_currentValueCoded"].Index;
            // The coded columns are shown in hex with the variable's width when hex display is on,
            // otherwise as raw decimal strings.
            DataView.Rows[DataView.RowCount - 1].Cells[startValueCell].Value = m_BShowHex ? DecToHex(variable.StartValue, variable.Type) : variable.StartValue;
            DataView.Rows[DataView.RowCount - 1].Cells[currentValueCell].Value = m_BShowHex ? DecToHex(variable.ActualValue, variable.Type) : variable.ActualValue;
        }

        private void SetUncodedValues(Variable variable, bool bLight = false)
        {
            int startValueCell = DataView.Columns["m_startValueUncoded"].Index;
            int currentValueCell = DataView.Columns["m_currentValueUncoded"].Index;

            var result = GetHexRepresentation(variable.StartValue, variable.Type);
            if (variable.Type.Equals(TypeSystem.TypeClass.Bool))
            {
                result += " (" + DecToHex(variable.StartValue, variable.Type) + ")";
            }
            DataView.Rows[DataView.RowCount - 1].Cells[startValueCell].Value = result;

            result = GetHexRepresentation(variable.ActualValue, variable.Type);
            if (variable.Type.Equals(TypeSystem.TypeClass.Bool))
            {
                result += " (" + DecToHex(variable.ActualValue, variable.Type) + ")";
            }
            DataView.Rows[DataView.RowCount - 1].Cells[currentValueCell].Value = result;

            if (bLight)
            {
                // Values reconstructed from the coded value are greyed out, so they stand apart
                // from values read from the block.
                DataView.Rows[DataView.RowCount - 1].Cells[startValueCell].Style.ForeColor = DataView.Rows[DataView.RowCount - 1].Cells[currentValueCell].Style.ForeColor = System.Drawing.Color.LightGray;    
            }
        }

        /// <summary>
        /// AddEntry handles the addition of the coded protection variable to the DataGridView.
        /// </summary>
        /// <param name="variable">Coded variable to add.</param>
        private int AddEntry(Variable variable)
        {
            int length = 0;
            try
            {
                this.DataView.Rows.Add(new object[] { variable.Name });
                length = variable.Name.Length;
            }
            catch (NullReferenceException e)
            {
                // A null variable or name surfaces here as a parse error of the IDB.
                throw new ArgumentException(@"Parameter darf nicht null sein! Möglicher Fehler im Parsevorgang des IDB." + e.StackTrace);
            }
            return length;
        }

        /// <summary>
        /// Set protection values in view for uncoded variables.
        /// </summary>
        /// <param name="uncoded">The uncoded variable.</param>
        /// <param name="associatedBSignatures">BSignatures used to calculate the coded values.</param>
        /// <param name="startwert">True for start values, false for current values.</param>
        /// <param name="coded">The respective coded variable.</param>
        private void SetCodedSoll(Variable uncoded, List<BSignature> associatedBSignatures, bool startwert, Variable coded)
        {
            IEnumerable<string> bSignatures = CalculateCoded(uncoded, associatedBSignatures, startwert, coded);
            string tooltip = "";
            string bSignCol = "";
            foreach (string signature in bSignatures)
            {
                // Each entry is built by CalculateCoded as "signature info : coded value". Every
                // line of the two cells lines up with one bsignature, which is why the row height
                // grows with their count.
                string[] arry = signature.Split(new string[] { B_SEPARATOR }, StringSplitOptions.None);
                bSignCol += arry[0] + Environment.NewLine;
                tooltip += arry[1] + Environment.NewLine;
            }
            int correctCodedCol = startwert
                ? DataView.Columns["m_correctCodedStartValue"].Index
                : DataView.Columns["m_correctCodedCurrentValue"].Index; //Counter shows index of the current column 
            DataView.Rows[DataView.RowCount - 1].Cells[correctCodedCol].Value = bSignCol;
            // The tooltip column must sit immediately right of the correct-coded column in the
            // grid layout.
            DataView.Rows[DataView.RowCount - 1].Cells[correctCodedCol + 1].Value = tooltip;
        }

        /// <summary>
        /// Finds out if LnD is 0 (or not found), meaning it has to be compared to ISig. 
        /// </summary>
        /// <param name="lnD">Contains the actual value of Ln_D.c, 0 if variable can not be found. </param>
        /// <param name="dnD">If Ln_D is different from 0 set as Ln_D. Else set as lnD.</param>
        /// <param name="dnBI">If Ln_D is different from 0 set as ISig. Else set as lnD.</param>
        /// <param name="pLocal">Set as Dn_P_LOCAL.act if Dn_P_LOCAL is present and not 0</param>
        /// <param name="peLocal">Set as the expected value of Dn_P_LOCAL (Dn_PE_LOCAL plus Ln_D)</param>
        /// <returns>Returns the result of ComparePLocalWithExpected.</returns>
        public int GetSignatures(out string lnD, out string dnD, out string dnBI, out string pLocal, out string peLocal)
        {
            // set signature
            lnD = CurrentIDB.GetLnD().ToString();

            // if Ln_D.act != 0 : dnD -> Ln_D.act ; dnBI -> ISig
            if (!lnD.Equals("0"))
            {
                // Cast to int so that dnD shows only the lower 32 bits of Ln_D, as a Dint.
                dnD = (int)CurrentIDB.GetLnD() + "";
                dnBI = CurrentIDB.ISig + "";
            }
            else
                //if Ln_D.act is 0, because variable can not be found or cannot be used for signature, no dnD and dnBI are set
                dnD = dnBI = lnD;

            //Check Dn_P_LOCAL / peLocal
            int dPPeDifference = 0;
            int result = ComparePLocalWithExpected(CurrentIDB, ref dPPeDifference);
            if (result>=0)
            {
                pLocal = m_BShowHex
                    ? DecToHex(CurrentIDB.DnP_LOCAL.ActualValue, TypeSystem.TypeClass.Dint)
                    : CurrentIDB.DnP_LOCAL.ActualValue;
                peLocal = m_BShowHex ? DecToHex("" + dPPeDifference, TypeSystem.TypeClass.Dint) : "" + dPPeDifference;
            }
            else
                pLocal = peLocal = "";

            if (m_BShowHex)
            {
                lnD = DecToHex(lnD, TypeSystem.TypeClass.Lint) + "";
                dnD = DecToHex(dnD, TypeSystem.TypeClass.Dint) + "";
                dnBI = DecToHex(dnBI, TypeSystem.TypeClass.Dint) + "";
            }
            return result;
        }

        /// <summary>
        /// Returns the current coded error level if Dn_P_LOCAL matches the expected value, 1 if it deviates by at most 255,
        /// 2 otherwise and -1 if Dn_P_LOCAL is missing or 0.
        /// </summary>
        /// <param name="currentIDB">The IDB to check.</param>
        /// <param name="result">Receives the expected value of Dn_P_LOCAL.</param>
        /// <returns>The comparison result.</returns>
        public int ComparePLocalWithExpected(IIDB currentIDB, ref int result) // less restrictive version that should always avoid faulty warnings in respect to overflow.
        {
            if (currentIDB == null)
            {
                throw new ArgumentNullException("currentIDB");
            }
            // -1 tells GetSignatures to leave pLocal and peLocal empty.
            if (currentIDB.DnP_LOCAL == null || currentIDB.DnP_LOCAL.ActualValue.Equals("0")) // If Null, no improvements, if 0, Dn_P_LOCAL already up to date. 
            {
                return -1;
            }

            try
            {
                int uiDPValue = int.Parse(currentIDB.DnP_LOCAL.ActualValue);

                result = currentIDB.DnPE_LOCAL + (int)currentIDB.GetLnD();
                // Blocks whose bsignature starts with one of these prefixes expect Dn_P_LOCAL to
                // be 20 above Dn_PE_LOCAL plus Ln_D.
                if (currentIDB.BelongingBsignature.StartsWith("F_PS_OUT_") || currentIDB.BelongingBsignature.StartsWith("F_PS_INOUT_S_") || currentIDB.BelongingBsignature.StartsWith("F_PS_IN_"))
                {
                    result += 20;
                }

                if (result == uiDPValue)
                {
                    // A match returns the worst error collected so far, not 0, so callers see the
                    // accumulated state for the IDB.
                    return m_ICodedError;
                }
                // A difference of at most 255 is taken as a counter overflow in one of the two
                // values and is reported as level 1, not 2. For example, an expected 1000 against
                // a stored 1200 gives 1.
                if (Math.Abs(result - uiDPValue) <= 255) // Tolerant comparison (Assumes there is a overflow in one of the two systems at least (dp or pe) )
                {
                    return 1;
                }
            }
            catch
            {
                // Any failure in the block is rethrown as an InvalidDataException. That covers an
                // unparsable Dn_P_LOCAL and any other exception, such as a null
                // BelongingBsignature.
                throw new InvalidDataException("Konvertierung von D fehlgeschlagen (Methode: comparePLocalWithExpected, Module: CodedProtction.cs)");
            }
            return 2;
        }

        //CodedProtection is used as a method to compare variables which end with "_C"
        public string CheckConsistency(IIDB currentIDB)
        {
            if (currentIDB == null)
            {
                throw new ArgumentNullException("currentIDB");
            }
            CurrentIDB = currentIDB;
            // This must run before the loop. It decides whether signatures without offset or flags
            // are tried for current values that have no regular match.
            IsIDBSkipped = DetermineIsIDBSkipped();
            foreach (Variable variable in currentIDB.Variables)
            {
                //find coded variable
                if (!variable.Name.EndsWith("_C") || variable.Name.StartsWith("dnD_") || string.IsNullOrEmpty(variable.ActualValue))
                {
                    continue;
                }

                bool isFCLocal = false;
                AddEntry(variable);
                var cellStart = DataView.Rows[DataView.RowCount - 1].Cells["m_matchingUncodedStartValue"];
                var cellCurrent = DataView.Rows[DataView.RowCount - 1].Cells["m_matchingUncodedCurrentValue"];
                var img = new System.Drawing.Bitmap(1, 1);
                // A 1x1 bitmap fills the image cells, so rows that are never compared do not show
                // a missing-image placeholder.
                cellCurrent.Value = cellStart.Value = img;
                SetCodedValues(variable);
                Variable uncodedVariable = GetUncoded(currentIDB.Variables, variable);
                List<BSignature> associatedBSignatureStart = GetBSignatures(currentIDB.BelongingBSignatures, variable);
                List<BSignature> validBSignatureStart = CheckValid(variable, associatedBSignatureStart, true), validBSignatureCurr = CheckValid(variable, GetBSignatures(currentIDB.BelongingBSignatures, variable), false);
                // Fallback to plain copies of the signatures (GlobalOffset and flags left at their
                // defaults). It is only for current values when the call check shows the IDB was
                // skipped.
                if (validBSignatureCurr.Count == 0 && IsIDBSkipped)
                {
                    //It's the only case that isIDBSkipped makes sense.
                    validBSignatureCurr = CheckValid(variable, GetBSignatures(currentIDB.BelongingBSignatures, variable, true), false);    
                }
                if (uncodedVariable==null)
                {
                    // In FC blocks, and for the call check, the uncoded value is rebuilt from the
                    // coded one. Any other coded variable without a plain counterpart gets no
                    // further processing, and its row is left partly filled.
                    if (currentIDB.Name.StartsWith("FC") || variable.Name.Equals("dnCALLCHECK_C"))
                    {
                        // There is no uncoded variable, so it is derived from the coded value
                        isFCLocal = true;
                        long uncodedTmp = 0;
                        uncodedVariable = new Variable();
                        // Drops the first prefix character and the trailing "_C". For example,
                        // "dnX_C" gives "nX".
                        uncodedVariable.Name = variable.Name.Substring(1, variable.Name.Length - 3);
                        uncodedVariable.StartValue = uncodedVariable.ActualValue = "0";
                        // This does basically also work for booleans as optimization should always set booleans to 0i or 1i in the FC object.                        
                        if (validBSignatureStart.Count != 0)
                        {
                            ConvertCodedToUncoded(variable,
                                validBSignatureStart.FirstOrDefault(),
                                ref uncodedTmp,
                                true,
                                true);
                            // Keeps the low 8 hex digits for Lint, or the low 4 digits otherwise,
                            // to match the Dword or Word type set below.
                            uncodedVariable.StartValue = string.Format("{0:X16}", uncodedTmp)
                                .Substring(variable.Type.Equals(TypeSystem.TypeClass.Lint) ? 8 : 12);    
                        }
                        if (validBSignatureCurr.Count != 0)
                        {
                            // uncodedTmp is also used as the input offset, so it must be zero
                            // again before the second conversion.
                            uncodedTmp = 0;
                            ConvertCodedToUncoded(variable,
                                validBSignatureCurr.FirstOrDefault(),
                                ref uncodedTmp,
                                false,
                                true);
                            uncodedVariable.ActualValue = string.Format("{0:X16}", uncodedTmp)
                                .Substring(variable.Type.Equals(TypeSystem.TypeClass.Lint)?8:12);
                        }
                        uncodedVariable.Type = variable.Type.Equals(TypeSystem.TypeClass.Lint)? TypeSystem.TypeClass.Dword: TypeSystem.TypeClass.Word;
                    }
                    else
                    {
                        continue;
                    }
                }
                //true coded start- and current-value
                bool isGlobal = associatedBSignatureStart.Any(b => { return b.IsGlobal; });
                DataView.Rows[DataView.RowCount - 1].Cells["m_trueCodedStart"].Value = EffBSignature(variable,
                    isGlobal,
                    validBSignatureStart.FirstOrDefault(),
                    true);
                DataView.Rows[DataView.RowCount - 1].Cells["m_trueCodedCurrent"].Value = EffBSignature(variable,
                    isGlobal,
                    validBSignatureCurr.FirstOrDefault(),
                    false);

                int iError = 0;
                // The start comparison only fills its cells. Only a failed current-value
                // comparison raises the worst error level.
                CompareCodedToUncoded(uncodedVariable, variable, validBSignatureStart.FirstOrDefault(), 0, true, out iError);
                if (!CompareCodedToUncoded(uncodedVariable, variable, validBSignatureCurr.FirstOrDefault(), 0, false, out iError))
                {
                    // m_ICodedError keeps the highest error over every IDB this instance checks,
                    // and it is never reset here.
                    m_ICodedError = Math.Max(m_ICodedError, iError);
                }
                SetUncodedValues(uncodedVariable, isFCLocal);
                if (isFCLocal)
                {
                    var cellMatchUStart = DataView.Rows[DataView.RowCount - 1].Cells["m_trueUncodedStart"];
                    var cellMatchUCurrent = DataView.Rows[DataView.RowCount - 1].Cells["m_trueUncodedCurrent"];
                    var cellTrueUStart = DataView.Rows[DataView.RowCount - 1].Cells["m_trueUncodedStartInvA"];
                    var cellTrueUCurrent = DataView.Rows[DataView.RowCount - 1].Cells["m_trueUncodedCurrentInvA"];
                    // Reconstructed FC values would always match themselves, so the true and
                    // inverse columns are cleared.
                    cellTrueUCurrent.Value = cellTrueUStart.Value = cellMatchUStart.Value = cellMatchUCurrent.Value = "";
                    if (validBSignatureStart.Count == 0)
                    {
                        DataView.Rows[DataView.RowCount - 1].Cells["m_startValueUncoded"].Value = "";
                    }
                    if (validBSignatureCurr.Count == 0)
                    {
                        DataView.Rows[DataView.RowCount - 1].Cells["m_currentValueUncoded"].Value = "";
                    }
                }
                if (!associatedBSignatureStart.Any()) // When no associated BSignature exists, set the height to 15
                {
                    DataView.Rows[DataView.RowCount - 1].Height = 15;
                }
                else
                {
                    // One text line per associated signature when no valid one exists for start or
                    // current, otherwise a single line.
                    DataView.Rows[DataView.RowCount - 1].Height =
                        15*(Math.Min(validBSignatureStart.Count, validBSignatureCurr.Count) == 0
                            ? associatedBSignatureStart.Count()
                            : 1);
                }
                //possible coded values
                SetCodedSoll(uncodedVariable, validBSignatureStart.Count != 0 ? validBSignatureStart : associatedBSignatureStart, true, variable);
                SetCodedSoll(uncodedVariable, validBSignatureCurr.Count != 0 ? validBSignatureCurr : associatedBSignatureStart, false, variable);
            }
            // Results go only into DataView and m_ICodedError. The return value is always null.
            return null;
        }

        /// <summary>
        /// Determines whether the IDB is skipped by checking the call check signature.
        /// </summary>
        /// <returns>True only if no regular bsignature but a skipped bsignature is valid for the call check variable.</returns>
        private bool DetermineIsIDBSkipped()
        {
            Variable dncallcheckc = CurrentIDB.Variables.Where(v => v.Name.Equals("dnCALLCHECK_C")).FirstOrDefault();
            if (dncallcheckc == null)
            {
                return false;
            }
            // A skip is detected only when the call check has signatures, none valid in their
            // regular form, but at least one valid as a plain copy.
            List<BSignature> dncallcheckcassociatedBSignatureCurr = GetBSignatures(CurrentIDB.BelongingBSignatures, dncallcheckc);
            if (dncallcheckcassociatedBSignatureCurr.Count == 0)
            {
                return false;
            }
            List<BSignature> dncallcheckcValidBSignatureCurr = CheckValid(dncallcheckc, dncallcheckcassociatedBSignatureCurr, false);
            if (dncallcheckcValidBSignatureCurr.Count > 0)
            {
                return false;
            }
            List<BSignature> dncallcheckcassociatedBSignatureSkip = GetBSignatures(CurrentIDB.BelongingBSignatures, dncallcheckc, true);
            List<BSignature> dncallcheckcValidBSignatureSkip = CheckValid(dncallcheckc, dncallcheckcassociatedBSignatureSkip, false);
            return dncallcheckcValidBSignatureSkip.Count > 0;
        }

        /// <summary>
        /// Converts a boolean value to a string in the right format.
        /// </summary>
        /// <param name="var">Boolean value of a variable as a string type.</param>
        /// <returns>String representation of the variable in the corresponding format.</returns>
        private string GetBoolRepresentation(string var)
        {
            if (var == "0")
                var = "False";
            else if (var == "1")
                var = "True";
            return var;
        }

        /// <summary>
        /// Converts a value to its hex representation.
        /// </summary>
        /// <param name="var">Uncoded value of a variable as a string type.</param>
        /// <param name="type">Type of the variable.</param>
        /// <returns>String representation of the variable in the corresponding format.</returns>
        private string GetHexRepresentation(string var, TypeSystem.TypeClass type)
        {
            // first iteration: string format for different datatypes (x.y), so all values have the same number of bytes/bits displayed 
            if (type.Equals(TypeSystem.TypeClass.Byte))
            {
                // Trims byte values to two hex digits: "0x12" or a three-character value keeps the
                // last two, and a single digit gets a leading zero.
                if (var.Length == 4)
                    var = var.Substring(2);
                else if (var.Length == 3)
                    var = var.Substring(1);
                else if (var.Length == 1)
                    var = "0" + var;
            }
            else if (type.Equals(TypeSystem.TypeClass.Word))
            {
                // Pads to a fixed width, then keeps the rightmost digits. For example, "5" becomes
                // "0005".
                var = "0000" + var;
                var = var.Substring(var.Length - 4);
            }
            else if (type.Equals(TypeSystem.TypeClass.Dword))
            {
                var = "00000000" + var;
                var = var.Substring(var.Length - 8); // Eight zeros
            }
            // second iteration: all strings are presented in hex format (x.y) 
            if (type.Equals(TypeSystem.TypeClass.Byte) || type.Equals(TypeSystem.TypeClass.Word) || type.Equals(TypeSystem.TypeClass.Dword))
                var = "0x" + var.ToUpper(CultureInfo.InvariantCulture);
            return var;
        }

        /// <summary>
        /// Check for inadmissible under-/overflow.
        /// </summary>
        /// <param name="uncodedType">Type of the uncoded variable.</param>
        /// <param name="coded">Coded variable.</param>
        /// <param name="bSig">BSignature value.</param>
        /// <param name="startValue">Is it about the start value? True if so, false if current value.</param>
        /// <returns>0 for normal case, else it returns 1 for overflow and 2 for undefined error</returns>
        private int Check(TypeSystem.TypeClass uncodedType, Variable coded, BSignature bSig, bool startValue)
        {
            long xMin = 0;
            int maxBit = 8;
            switch (uncodedType)
            {
                case (TypeSystem.TypeClass.Word):
                    maxBit = 16;
                    break;
                case (TypeSystem.TypeClass.Int):
                    // Offset for 16-bit signed values. It is subtracted before the inverse
                    // multiplication so that valid negative Int values end up non-negative and
                    // pass the shift test below.
                    xMin = -1033535488;
                    maxBit = 16;
                    break;
                case (TypeSystem.TypeClass.Dword):
                    maxBit = 32;
                    break;
                case (TypeSystem.TypeClass.Dint):
                case (TypeSystem.TypeClass.Time):
                    if (coded.Type.Equals(uncodedType))
                    {
                        xMin = -1033535488;
                        maxBit = 16;
                    }
                    else
                    {
                        // The offset for a Dint or Time held in a wider coded type.
                        // ConvertCodedToUncoded subtracts it before multiplying by A_INV, so the
                        // shifted result lands at or above zero for values that are in range.
                        xMin = -67733781741568; //-67.733.781.741.568
                        maxBit = 32;
                    }
                    break;
                case (TypeSystem.TypeClass.Lint):
                    xMin = long.MinValue;
                    maxBit = 64;
                    break;
                case (TypeSystem.TypeClass.Real):
                    break;
                case (TypeSystem.TypeClass.Date):
                    break;
                case (TypeSystem.TypeClass.TimeOfDay):
                    break;
            }
            ConvertCodedToUncoded(coded, bSig, ref xMin, startValue, false);
            // The converted value is shifted right by the type's bit width, so anything left over
            // lies outside the uncoded range. For example, with maxBit 16 a converted value of
            // 0x1_0005 leaves 1, which is reported as an overflow (1). 0x1234_0005 leaves 0x1234,
            // which is above 255 and is reported as undefined (2). Negative values turn into large
            // unsigned numbers here, so they fall into the undefined case unless xMin has moved
            // them up.
            ulong result = maxBit >= 64 ? 0UL : (ulong)xMin >> maxBit;
            if (result == 0)
                return 0; // no error
            if (result <= 255) // overflow if result less than max or min-overflow
                return 1;
            return 2; // undefined error
        }
        
        /// <summary>
        /// Check if the coded and uncoded variable fit together.
        /// First converts the coded variable to uncoded, second changes format to certain system format.
        /// (hex, dec, oct, bin).
        /// Last, it compares start/current value of uncoded with converted value of the coded variable.
        /// </summary>
        /// <param name="uncoded">Uncoded variable.</param>
        /// <param name="coded">Coded variable.</param>
        /// <param name="bSig">BSignature value.</param>
        /// <param name="startValue">Is it about the start value? True if so, false if it is about the current value.</param>
        /// <param name="lnDOffset">LnD correction offset</param>
        /// <param name="iError">Out parameter for different error types; 1 if overflow, 2 if undefined error / no match found</param>
        /// <returns>True if they fit together, otherwise false.</returns>
        private bool CompareCodedToUncoded(Variable uncoded, Variable coded, BSignature bSig, long lnDOffset, bool startValue, out int iError)
        {
            iError = 0;
            if (uncoded == null) //fb-local variables no uncoded counterpart
            {
                return false;
            }
            int matchingUCol = startValue
                ? DataView.Columns["m_matchingUncodedStartValue"].Index
                : DataView.Columns["m_matchingUncodedCurrentValue"].Index;
            //Display matched value
            int trueUCol = startValue
                ? DataView.Columns["m_trueUncodedStart"].Index
                : DataView.Columns["m_trueUncodedCurrent"].Index;
            //Display true value
            int trueUColInvA = startValue
                ? DataView.Columns["m_trueUncodedStartInvA"].Index
                : DataView.Columns["m_trueUncodedCurrentInvA"].Index;
            
            string uncodedValue = GetValueOfCoded(uncoded, startValue);
            string codedValue = GetValueOfCoded(coded, startValue);
            bool isMatch = false;
            if (bSig != null) //If there is a matching signature that fulfills all criteria
            {
                long xMin = 0;
                string convertedCodedValue = ConvertCodedToUncoded(coded, bSig, ref xMin, startValue, true, lnDOffset);

                if (uncoded.Type.Equals(TypeSystem.TypeClass.Bool))
                {
                    bool bTValue, bUValue;
                    isMatch = bool.TryParse(GetBoolRepresentation(convertedCodedValue), out bTValue) &&
                              bool.TryParse(GetBoolRepresentation(uncodedValue), out bUValue) && bTValue == bUValue;
                }

                if (uncoded.Type.Equals(TypeSystem.TypeClass.Int) ||
                    uncoded.Type.Equals(TypeSystem.TypeClass.Dint)||
                    uncoded.Type.Equals(TypeSystem.TypeClass.Dword)||
                    uncoded.Type.Equals(TypeSystem.TypeClass.Lint) ||
                    uncoded.Type.Equals(TypeSystem.TypeClass.Time))
                {
                    isMatch = convertedCodedValue == uncodedValue;
                    if (!isMatch && CurrentIDB.BelongingBsignature.Equals("F_CTRL_1")) // Special Treatment fuer F_Ctrl_1
                    {
                        if (uncoded.Name.StartsWith("dwF_TIM_SFC") ||
                            uncoded.Name.StartsWith("dnF_TIM_SFC_ALT")) // 1 Tick = 125 ms
                        {
                            isMatch = convertedCodedValue == ((int)((uncoded.Name.StartsWith("dw")
                                ? HexToDec(uncodedValue)
                                : ConvertStringToInt64(uncodedValue))*125)).ToString();
                        }
                        else if (uncoded.Name.StartsWith("dnS_TIM") ||
                                 uncoded.Name.StartsWith("dnF_TIM"))
                        {
                            isMatch = convertedCodedValue == (ConvertStringToInt64(uncodedValue)&0x7FFF).ToString();
                        }
                    }
                }

                if (uncoded.Type.Equals(TypeSystem.TypeClass.Byte) || uncoded.Type.Equals(TypeSystem.TypeClass.Word))
                {
                    int convertedCodedInt;
                    try
                    {
                        convertedCodedInt = int.Parse(convertedCodedValue);
                    }
                    catch
                    {
                        throw new InvalidDataException(
                            string.Format(
                                "Konvertierung von uncoded Wert (Byte | Word) fehlgeschlagen (Methode: compareCodedToUncoded, Module: CodedProtction.cs)"));
                    }
                    convertedCodedValue = DecToHex(convertedCodedInt);
                    int hexToDec = HexToDec(uncodedValue);
                    uncodedValue = DecToHex(hexToDec);
                    isMatch = uncodedValue == convertedCodedValue;
                }

                bool bBackwards = false;
                if (!isMatch && !startValue && lnDOffset == 0 && CurrentIDB.GetLnD() != 0)
                {
                    int iTmp = 0;
                    // 1885684513 is the step this class uses for Ln_D between cycles. If the
                    // current value only matches with Ln_D moved one step either way, the coding
                    // belongs to the neighbouring cycle. The recursive calls pass a non-zero
                    // offset, so they return early and never recurse again.
                    if (CompareCodedToUncoded(uncoded, coded, bSig, lnDOffset + 1885684513L, startValue, out iTmp) ||
                        CompareCodedToUncoded(uncoded, coded, bSig, lnDOffset - 1885684513L, startValue, out iTmp))
                    {
                        bBackwards = true;
                    }
                }
                else if (lnDOffset != 0)
                {
                    // Only reached inside the recursive neighbour-cycle probe. It must return
                    // before any cell is written, so the probe does not overwrite the row's icons
                    // and tooltips.
                    return isMatch;
                }

                int retCheck = Check(uncoded.Type, coded, bSig, startValue);

                var trueUncodedCell = DataView.Rows[DataView.RowCount - 1].Cells[trueUCol];

                trueUncodedCell.Value =
                    (uncoded.Type.Equals(TypeSystem.TypeClass.Bool) || uncoded.Type.Equals(TypeSystem.TypeClass.Dword))//If it's "safe to convert" to a different format, do it
                        ? DecToHex(convertedCodedValue, uncoded.Type)
                        : GetHexRepresentation(convertedCodedValue, uncoded.Type);

                if (isMatch)
                {
                    Console.WriteLine("AFTER CONVERSION " + codedValue + "(" + coded.Name + ")IS EQUAL TO " +
                                      uncodedValue + "(" + uncoded.Name + ")");
                    DataView.Rows[DataView.RowCount - 1].Cells[matchingUCol].Value = ImageList.Images[5];
                }
                else
                {
                    Console.WriteLine("AFTER CONVERSION " + codedValue + "(" + coded.Name + ")IS NOT EQUAL TO " +
                                      uncodedValue + "(" + uncoded.Name + ")");
                    Console.WriteLine("Uncoded Sollwert: " + convertedCodedValue);
                    if (bBackwards)
                    {
                        DataView.Rows[DataView.RowCount - 1].Cells[matchingUCol].ToolTipText = E_LASTCYC;
                        // A coding from the previous cycle is shown with the overflow severity
                        // (1), not as a mismatch (2), so it raises the worst error level less.
                        retCheck = 1;
                    }
                    else if (retCheck == 0)
                    {
                        DataView.Rows[DataView.RowCount - 1].Cells[matchingUCol].ToolTipText = E_NOMATCH;
                        retCheck += 2;
                    }
                    else if (retCheck == 1)
                        DataView.Rows[DataView.RowCount - 1].Cells[matchingUCol].ToolTipText = E_OVFL;
                    else if (retCheck == 2)
                        DataView.Rows[DataView.RowCount - 1].Cells[matchingUCol].ToolTipText = E_UNDEF;

                    // The image index follows the severity. Index 5 is a match, so retCheck 1 or 2
                    // selects 6 or 7. The ImageList therefore needs at least eight images in this
                    // order.
                    DataView.Rows[DataView.RowCount - 1].Cells[matchingUCol].Value = ImageList.Images[retCheck + 5];
                    iError = retCheck;
                }
                long minTmp = 0;
                convertedCodedValue = ConvertCodedToUncoded(coded, bSig, ref minTmp, startValue, false);

                if (uncoded.Type.Equals(TypeSystem.TypeClass.Byte) || uncoded.Type.Equals(TypeSystem.TypeClass.Word) || uncoded.Type.Equals(TypeSystem.TypeClass.Dword))
                {
                    // Only the low 32 bits of minTmp are shown, so Dword values with the high bit
                    // set keep their bit pattern.
                    convertedCodedValue = DecToHex(unchecked((int)minTmp));
                }
                var trueInvCell = DataView.Rows[DataView.RowCount - 1].Cells[trueUColInvA];
                trueInvCell.Value =
                    uncoded.Type.Equals(TypeSystem.TypeClass.Bool) //If it's "safe to convert" to a different format, do it
                        ? DecToHex(convertedCodedValue, uncoded.Type)
                        : GetHexRepresentation(convertedCodedValue, uncoded.Type);

                return isMatch;
            }
            else if (bSig == null || (CurrentIDB.DnP_LOCAL != null && !CurrentIDB.DnP_LOCAL.ActualValue.Equals("0")))
            {
                //No match found, no error handling
                DataView.Rows[DataView.RowCount - 1].Cells[matchingUCol].Value = ImageList.Images[7];
                DataView.Rows[DataView.RowCount - 1].Cells[matchingUCol].ToolTipText = "Keine passende B-Signatur vorhanden";
                iError = 2;
            }
            return isMatch;
        }
        #endregion

        #region helper-methods

        /// <summary>
        /// Converts a hex value to decimal.
        /// </summary>
        /// <param name="hexValue">Hex value (as a string). </param>
        /// <returns>Decimal value (as an int).</returns>
        private int HexToDec(string hexValue)
        {
            // for boolean conversion
            if (hexValue.ToLower(CultureInfo.InvariantCulture) == "false")
                hexValue = "0";
            else if (hexValue.ToLower(CultureInfo.InvariantCulture) == "true")
                hexValue = "1";
            string[] hexArray = hexValue.Split('_');
            string hexString = "";
            foreach (string hexCharacter in hexArray)
            {
                hexString += hexCharacter;
            }
            int hexInteger = 0;
            // Underscores are removed first, so grouped input such as "12_34" parses as 0x1234.
            // "true" and "false" become 1 and 0.
            if (int.TryParse(hexString, NumberStyles.HexNumber, new CultureInfo("en-US"), out hexInteger))
                return hexInteger;
            throw new InvalidDataException("Konvertierung von Wert " + hexValue + " fehlgeschlagen (Methode: HexToDec, Module: CodedProtection.cs)");
        }

        /// <summary>
        /// Converts a dec value to hex.
        /// </summary>
        /// <param name="decValue">Decimal value.</param>
        /// <returns>Hex value.</returns>
        private string DecToHex(int decValue)
        {
            try
            {
                return string.Format("{0:x}", decValue);
            }
            catch
            {
                throw new InvalidDataException(
                    string.Format(
                        "Konvertierung von Wert {0} fehlgeschlagen (Methode: DecToHex, Module: CodedProtection.cs)",
                        decValue));
            }
        }

        /// <summary>
        /// Converts a dec value to hex.
        /// </summary>
        /// <param name="value">Decimal value as well as in other cases invalid boolean values (which are checked in the internal method).</param>
        /// <param name="type">Type of the respective value. Used for conversion.</param>
        /// <returns>Hex value with "0x" prefix.</returns>
        private string DecToHex(string value, TypeSystem.TypeClass type)
        {
            try
            {
                long intValue = 0;
                if (value.ToLower(CultureInfo.InvariantCulture).Equals("false"))
                {
                    intValue = 0;
                }
                else if (value.ToLower(CultureInfo.InvariantCulture).Equals("true"))
                {
                    intValue = 1;
                }
                else
                {
                    intValue = long.Parse(value);
                }
                // The 16-digit two's complement is cut to its low 8 digits, 4 for Bool, or all 16
                // for Lint. For example, -1 as a Dint gives "0xFFFFFFFF".
                return "0x" + string.Format("{0:X16}", intValue)
                    .Substring(type.Equals(TypeSystem.TypeClass.Lint) ? 0 : type.Equals(TypeSystem.TypeClass.Bool) ? 12 : 8);
            }
            catch
            {
                throw new InvalidDataException("Konvertierung von Wert " + value +
                                               " fehlgeschlagen (Methode: DecToHex2, Module: CodedProtection.cs)");
            }
        }

        private List<BSignature> CheckValid(Variable coded, List<BSignature> associatedBSignatures, bool startValue)
        {
            List<BSignature> validBSignatures = new List<BSignature>();
            foreach (BSignature bSignature in associatedBSignatures)
            {
                // Current values may also be valid with Ln_D one cycle step ahead or behind. Start
                // values are only checked at the stored Ln_D.
                if (CheckValidCoded(coded, bSignature, startValue) ||
                    (!startValue && (CheckValidCoded(coded, bSignature, false, 1885684513L) ||
                                     CheckValidCoded(coded, bSignature, false, -1885684513L))))
                {
                    validBSignatures.Add(bSignature);
                }
            }
            return validBSignatures;
        }

        /// <summary>
        /// Converts the String value of the variable into Int64.
        /// </summary>
        /// <param name="coded">Coded variable.</param>
        /// <param name="startValue">Is it about the start value? True if so, false if it is about the current value.</param>
        /// <returns>The value of the coded variable as a 64 bit integer.</returns>
        private long GetIntValueOfCoded(Variable coded, bool startValue)
        {
            if (coded == null)
            {
                return 0L;
            }
            string value = startValue ? coded.StartValue : coded.ActualValue;
            return ConvertStringToInt64(value);
        }

        private string GetValueOfCoded(Variable coded, bool startValue)
        {
            return startValue ? coded.StartValue : coded.ActualValue;
        }

        /// <summary>
        /// Gets the BSignatures to a corresponding coded variable. The variables of the belongings bsignature 
        /// are represented in the IDB as a name without letters (like aln, w, b) and the coded variable can 
        /// be found in the IDB as wCoded or something similar.
        /// </summary>
        /// <param name="bSignatures">All belonging BSignatures of the IDB.</param>
        /// <param name="coded">Variable to the value of a coded variable.</param>
        /// <param name="bSkip">If true, copies without global offset and flags are returned.</param>
        /// <returns>Corresponding BSignatures to the coded variable; empty if none are found.</returns>
        private List<BSignature> GetBSignatures(List<BSignature> bSignatures, Variable coded, bool bSkip = false)
        {
            string name = "";
            if (coded.Name.EndsWith("_C"))
                name = coded.Name.Substring(0, coded.Name.LastIndexOf("_"));
            else
                name = coded.Name;
            List<BSignature> relevantSignatures = new List<BSignature>();
            foreach (BSignature bSig in bSignatures.Where(b => b.Name.EndsWith("_B")))
            {
                // Matches an exact variable name, or a signature name that ends a dotted path. For
                // example, "S.X" matches the signature of "X".
                if (bSig.VariableName != name && !name.EndsWith("." + bSig.VariableName)) continue;
                if (!bSkip)
                {
                    relevantSignatures.Add(bSig);
                    continue;
                }
                // A skipped variant keeps only index, name, variable and value, so GlobalOffset,
                // NoBI and IsGlobal keep their defaults.
                BSignature bSigTmp = new BSignature();
                bSigTmp.Index = bSig.Index;
                bSigTmp.Name = bSig.Name;
                bSigTmp.VariableName = bSig.VariableName;
                bSigTmp.Value = bSig.Value;
                relevantSignatures.Add(bSigTmp);
            }
            return relevantSignatures;
        }

        /// <summary>
        /// Tries to filter a lookup the uncoded variable to the corresponding coded variable.
        /// </summary>
        /// <param name="variables">List of variables.</param>
        /// <param name="coded">Variable to which the uncoded variable should be found.</param>
        /// <returns>Returns the corresponding uncoded variable or null if not found.</returns>
        private Variable GetUncoded(List<Variable> variables, Variable coded)
        {
            foreach (Variable variable in variables)
            {
                // The result of this call is discarded, and variable.Name is not changed by it.
                RemovePrefix(variable.Name);
                if (variable.Type.Equals(TypeSystem.TypeClass.Byte) && !string.IsNullOrEmpty(variable.StartValue)) // Only if .act/.c are non-empty
                    variable.Name = ExtractIndexFromByteArrayName(variable.Name);
                // A variable whose stripped name equals the coded name is the coded one itself, so
                // it is not returned as its own counterpart.
                if (CompareCodedAndUncodedNames(variable, coded) && !coded.Name.Equals(RemovePrefix(variable.Name)))
                {
                    return variable;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the Index from the Index of the name of a byte array and present it in the format in which coded bytes are saved (name_index).
        /// </summary>
        /// <param name="name">name of array (inclusive .act/.c).</param>
        /// <returns>index of byte array</returns>
        private string ExtractIndexFromByteArrayName(string name)
        {
            if (!name.Contains("["))
            {
                return name;
            }
            // Uses the first '[' and ']' for the index but the last '[' for the base. For example,
            // "byA[3]" becomes "byA_3".
            int indexstart = name.IndexOf("[") + 1, sublength = name.IndexOf("]") - indexstart;
            string index = name.Substring(indexstart, sublength);
            return name.Substring(0, name.LastIndexOf("[")) + "_" + index;
        }

        /// <summary>
        /// Compares the variables name against the name of the coded variable.
        /// </summary>
        /// <param name="uncoded">The variable to compare.</param>
        /// <param name="coded">Variable to be compared.</param>
        /// <returns>True if the names match.</returns>
        private bool CompareCodedAndUncodedNames(Variable uncoded, Variable coded)
        {
            string uncodedString = RemovePrefix(uncoded.Name);
            string codedString = RemovePrefix(coded.Name);
            codedString = RemoveC(codedString);
            codedString = codedString.Replace("_C.", ".");
            return uncodedString == codedString;
        }

        /// <summary>
        /// Removes ending of coded variable.
        /// </summary>
        /// <param name="var">Name of coded variable.</param>
        /// <returns>The name of the coded variable without the ending (_x).</returns>
        private string RemoveC(string var)
        {
            // Throws if the name contains no underscore, because LastIndexOf returns -1.
            var = var.Substring(0, var.LastIndexOf("_"));
            return var;
        }

        /// <summary>
        /// Removes prefix of variable.
        /// </summary>
        /// <param name="var">Name of variable.</param>
        /// <returns>The name of the variable without the corresponding prefix for the type (aln, ln, adn, dn, adw, dw, aby, by, wCoded, bCoded, etc.).</returns>
        private string RemovePrefix(string var)
        {
            // The order matters: three-letter prefixes go before two-letter ones, and those before
            // single letters. Otherwise "dn" would be treated as "d" plus the rest. Any name
            // starting with b, n or w loses its first letter, even when that letter is not a
            // prefix.
            if (var.StartsWith("aln") || var.StartsWith("adn") || var.StartsWith("adw") || var.StartsWith("aby"))
                var = var.Substring(3);
            else if (var.StartsWith("ln") || var.StartsWith("dn") || var.StartsWith("dw") || var.StartsWith("by"))
                var = var.Substring(2);
            else if (var.StartsWith("b") || var.StartsWith("n") || var.StartsWith("w"))
                var = var.Substring(1);
            return var;
        }

        /// <summary>
        /// Converts a string to the integer type Int64.
        /// </summary>
        /// <param name="value">Value as full string, corresponding to several types.</param>
        /// <returns>Signed 64-bit integer: -2^63 bis 2^63 -1</returns>
        private long ConvertStringToInt64(string value)
        {
            long result = 0;
            try
            {
                // TryParse never throws, so an unparsable value silently becomes 0.
                long.TryParse(value, out result);
            }
            catch
            {
                throw new InvalidDataException(
                    string.Format(
                        "Konvertierung von Int64 Wert fehlgeschlagen (Methode: convertStringToInt64, Module: CodedProtction.cs)"));
            }
            return result;
        }

        /// <summary>
        /// Consider the corresponding signatures in the calculation. Returns the coded value without applied signatures.
        /// </summary>
        /// <param name="value">Start/current value depending on the boolean getStart.</param>
        /// <param name="bSignature">BSignature of the block.</param>
        /// <param name="dnD">Signature. If Ln_D not equal zero this is Ln_D. Else this is the signature of the block (iSig).</param>
        /// <returns>Coded boolean value without applied signatures.</returns>
        private short GetCodedBoolWithoutSignatures(string value, int bSignature, long dnD)
        {
            return (short)((short)ConvertStringToInt64(value) - bSignature - dnD);
        }

        /// <summary>
        /// Consider the corresponding signatures. Returns the coded value without applied signatures.
        /// </summary>
        /// <param name="value">Start/current value depending on the boolean getStart.</param>
        /// <param name="bSignature">BSignature of the block.</param>
        /// <param name="dnD">Signature. If Ln_D not equal zero this is Ln_D. Else this is the signature of the block (iSig).</param>
        /// <returns>Coded integer value without applied signatures.</returns>
        private int GetCodedIntWithoutSignatures(string value, int bSignature, long dnD)
        {
            return (int)((int)ConvertStringToInt64(value) - bSignature - dnD);
        }

        /// <summary>
        /// Consider the corresponding signatures. Returns the coded value without applied signatures.
        /// </summary>
        /// <param name="value">Start/current value depending on the boolean getStart.</param>
        /// <param name="bSignature">BSignature of the block.</param>
        /// <param name="lnD">Signature. If Ln_D not equal zero this is Ln_D. Else this is the signature of the block (iSig).</param>
        /// <returns>Coded double integer value without applied signatures.</returns>
        private long GetCodedDIntWithoutSignatures(string value, int bSignature, long lnD)
        {
            long intVal = 0;
            long.TryParse(value, out intVal);
            return intVal - bSignature - lnD;
        }

        /// <summary>
        /// Convert a coded variable to an uncoded variable considering the belonging bsignatures. On the one hand are Function Blocks (FB) and Function (FC) 
        /// variables stored in the corresponding function block instance while global variables (global namespace) are only calculated with the signature 
        /// (.sig) of the bsignature and send.
        /// </summary>
        /// <param name="variable">Coded variable to be converted to the uncoded variable.</param>
        /// <param name="xMin">Offset subtracted before the conversion; receives the converted value.</param>
        /// <param name="startValue">Is this for the start BSignature</param>
        /// <returns>The uncoded variable or null if it can't be converted.</returns>
        private string ConvertCodedToUncoded(Variable variable, BSignature bSignature, ref long xMin, bool startValue,
            bool bDivA, long lnDOffset = 0)
        {
            string value = GetValueOfCoded(variable, startValue);
            long lnD = GetIntValueOfCoded(CurrentIDB.LnD, startValue) + lnDOffset;
            // Fix displaying
            if (lnD == 0 && bSignature.Value != CurrentIDB.ISig) // Only possible if global variable
                lnD = CurrentIDB.ISig;
            // Incorporate GlobalOffset from Taskparameter and delete BI if NoBI was set to true
            lnD += bSignature.GlobalOffset - (bSignature.NoBI ? CurrentIDB.ISig : 0);
            if (variable.Type.Equals(TypeSystem.TypeClass.Int))
            {
                short converted = GetCodedBoolWithoutSignatures(value, bSignature.Value, lnD);
                if (bSignature.IsGlobal && !startValue) // Ln_D with BI minus ISig);
                {
                    converted = GetCodedBoolWithoutSignatures(value, bSignature.Value, lnD - CurrentIDB.ISig);
                }
                // xMin is both input and output. On entry it is the offset to subtract; on return
                // it holds the converted number. Callers such as Check rely on reading the result
                // back through it.
                converted -= Convert.ToInt16(xMin);
                if (bDivA)
                    converted /= 31541;
                else
                    converted *= 16157;
                xMin = converted;
                return converted.ToString();
            }
            else if (variable.Type.Equals(TypeSystem.TypeClass.Dint))
            {
                int converted = GetCodedIntWithoutSignatures(value, bSignature.Value, lnD);
                if (bSignature.IsGlobal && !startValue)
                {
                    converted = GetCodedIntWithoutSignatures(value, bSignature.Value, lnD - CurrentIDB.ISig);
                }
                converted -= Convert.ToInt32(xMin);
                if (bDivA)
                    converted /= 31541;
                else
                    converted *= -283099363;
                xMin = converted;
                return converted.ToString();
            }
            else if (variable.Type.Equals(TypeSystem.TypeClass.Lint))
            {
                long converted = GetCodedDIntWithoutSignatures(value, bSignature.Value, lnD);
                if (bSignature.IsGlobal && !startValue)
                {
                    converted = GetCodedDIntWithoutSignatures(value, bSignature.Value, lnD - CurrentIDB.ISig);
                }
                converted -= xMin;

                if (bDivA)
                    converted /= A;
                else
                    converted *= A_INV;
                xMin = converted;
                return converted.ToString();
            }
            return null;
        }

        /// <summary>
        /// Variant of convertCodedToUncoded just to investigate.
        /// </summary>
        /// <returns> True if bsignature for coded variable is valid</returns>
        private bool CheckValidCoded(Variable variable, BSignature bSignature, bool startValue, long lnDOffset = 0)
        {
            string value = GetValueOfCoded(variable, startValue);
            long lnD = GetIntValueOfCoded(CurrentIDB.LnD, startValue) + lnDOffset;
            // Fix displaying
            if (lnD == 0 && bSignature.Value != CurrentIDB.ISig && !bSignature.IsGlobal) // Only possible if global variable
                lnD = CurrentIDB.ISig;
            // Incorporate GlobalOffset from Taskparameter and delete BI if NoBI was set to true
            lnD += bSignature.GlobalOffset - (bSignature.NoBI ? CurrentIDB.ISig : 0);
            if (variable.Type.Equals(TypeSystem.TypeClass.Int))
            {
                short converted = GetCodedBoolWithoutSignatures(value, bSignature.Value, lnD);
                if (bSignature.IsGlobal && !startValue)
                {
                    converted = GetCodedBoolWithoutSignatures(value, bSignature.Value, lnD - CurrentIDB.ISig);
                }
                
                // The check is valid only if the signatures removed leave an exact multiple of A.
                // Int uses short arithmetic, so the subtraction wraps at 16 bits before the
                // remainder is taken.
                return converted % 31541 == 0;
            }
            else if (variable.Type.Equals(TypeSystem.TypeClass.Dint))
            {
                long converted = GetCodedIntWithoutSignatures(value, bSignature.Value, lnD);
                if (bSignature.IsGlobal && !startValue) //Logicaddress Start Value(x) never Ln_D with BI minus ISig);
                {
                    converted = GetCodedIntWithoutSignatures(value, bSignature.Value, lnD - CurrentIDB.ISig);
                }
                return converted % A == 0;
            }
            else if (variable.Type.Equals(TypeSystem.TypeClass.Lint))
            {
                long converted = GetCodedDIntWithoutSignatures(value, bSignature.Value, lnD);
                if (bSignature.IsGlobal && !startValue)
                {
                    converted = GetCodedDIntWithoutSignatures(value, bSignature.Value, lnD - CurrentIDB.ISig);
                }
                return converted % A == 0;
            }
            return false; // Shouldnt happen randomly
        }

        /// <summary>
        /// Calculates the effective bsignature of a coded variable for display.
        /// </summary>
        /// <param name="variable">Coded variable.</param>
        /// <param name="isGlobal">True if one of the associated bsignatures is global.</param>
        /// <param name="bSig">BSignature whose global offset is considered; may be null.</param>
        /// <param name="startValue">True for the start value, false for the current value.</param>
        /// <returns>The effective bsignature or -1 for unsupported types.</returns>
        private short EffBSignature(Variable variable, bool isGlobal, BSignature bSig, bool startValue) //Only used for display
        {
            string value = GetValueOfCoded(variable, startValue);
            long lnD = GetIntValueOfCoded(CurrentIDB.LnD, startValue);
            // Unlike the conversion methods, this substitutes ISig for any zero Ln_D, whatever the
            // signature. The value is only displayed.
            if (lnD == 0) // Only possible if global variable
                lnD = CurrentIDB.ISig;
            if (isGlobal)
            {
                lnD -= CurrentIDB.ISig;
            }
            if (bSig != null) // Adding the GlobalOffset of the bSig and subtracting ISig if NoBI
                lnD += bSig.GlobalOffset - (bSig.NoBI ? CurrentIDB.ISig : 0);
            if (variable.Type.Equals(TypeSystem.TypeClass.Int))
            {
                // With a bsignature of 0, the remainder mod A is the bsignature that was actually
                // applied to the coded value. For example, 5*31541 + 1200 leaves 1200.
                return (short)Math.Abs(GetCodedBoolWithoutSignatures(value, 0, lnD)%31541);
            }
            else if (variable.Type.Equals(TypeSystem.TypeClass.Dint))
            {
                return (short)Math.Abs(GetCodedIntWithoutSignatures(value, 0, lnD) % A);
            }
            else if (variable.Type.Equals(TypeSystem.TypeClass.Lint))
            {
                return (short)Math.Abs(GetCodedDIntWithoutSignatures(value, 0, lnD)%A);
            }
            return -1; // shouldnt happen x)
        }

        /// <summary>
        /// Converts an int to a coded int.
        /// </summary>
        /// <param name="value">Uncoded value.</param>
        /// <param name="bSignature">Signature value.</param>
        /// <param name="dnD">WLine value.</param>
        /// <returns>Coded integer value.</returns>
        private int IntToFInt(string value, int bSignature, long dnD)
        {
            // Reverse of the division in ConvertCodedToUncoded: uncoded*A + bsignature + Ln_D,
            // truncated to 32 bits.
            return (int)((int)ConvertStringToInt64(value)*A + bSignature + dnD);
        }

        /// <summary>
        /// Converts a word to a coded word.
        /// </summary>
        /// <param name="value">Uncoded value.</param>
        /// <param name="bSignature">Signature value.</param>
        /// <param name="dnD">WLine value.</param>
        /// <returns>Coded integer value.</returns>
        private int WordToFWord(string value, int bSignature, long dnD)
        {
            return (int)(HexToDec(value)*A + bSignature + dnD);
        }

        /// <summary>
        /// Converts an integer to a coded integer.
        /// </summary>
        /// <param name="value">Uncoded value.</param>
        /// <param name="bSignature">Signature value.</param>
        /// <param name="lnD">WLine value.</param>
        /// <returns>Coded integer value.</returns>
        private long DintToFDInt(string value, int bSignature, long lnD)
        {
            return ConvertStringToInt64(value)*A + bSignature + lnD;
        }

        /// <summary>
        /// Converts an word to a coded word.
        /// </summary>
        /// <param name="value">Uncoded value.</param>
        /// <param name="bSignature">Signature value.</param>
        /// <param name="lnD">WLine value.</param>
        /// <returns>Coded integer value.</returns>
        private long DwordToFDWord(string value, int bSignature, long lnD)
        {
            // HexToDec returns an int, so the product is computed in 32 bits before it is widened
            // to long.
            return HexToDec(value)*A + bSignature + lnD;
        }

        /// <summary>
        /// Calculates a variable value on the basis of the coded and uncoded value without a belonging bsignature.
        /// </summary>
        /// <param name="uncoded">Uncoded variable object.</param>
        /// <param name="bSignatures">Belonging BSignature</param>
        /// <param name="startValue">true if start values are to be computed</param>
        /// <returns>Array of calculated variable values.</returns>
        private IEnumerable<string> CalculateCoded(Variable uncoded, List<BSignature> bSignatures, bool startValue, Variable coded)
        {
            string value = GetValueOfCoded(uncoded, startValue);
            long lnD = GetIntValueOfCoded(CurrentIDB.LnD, startValue);
            long lnDTmp = lnD;
            List<string> bSignaturesStrings = new List<string>();
            string bSignString;
            foreach (BSignature bSignature in bSignatures)
            {
                bSignString = "";
                // GlobalOffset and the NoBI correction are applied per signature from the
                // untouched base lnDTmp, so the signatures do not accumulate each other's offsets.
                lnD = lnDTmp + bSignature.GlobalOffset - (bSignature.NoBI ? CurrentIDB.ISig : 0);
                // Fix displaying
                if (lnD == 0 && bSignature.Value != CurrentIDB.ISig && !bSignature.IsGlobal) // Only possible if local variable
                    lnD = CurrentIDB.ISig;
                if (uncoded.Type.Equals(TypeSystem.TypeClass.Int) || (uncoded.Type.Equals(TypeSystem.TypeClass.Dint) && coded.Type.Equals(TypeSystem.TypeClass.Dint)))
                {
                    int tmp = IntToFInt(value, bSignature.Value, lnD);
                    if (bSignature.IsGlobal && !startValue) // Ln_D with BI minus ISig);
                    {
                        tmp = IntToFInt(value, bSignature.Value, lnD - CurrentIDB.ISig);
                    }
                    bSignString = tmp + "";
                }
                else if (uncoded.Type.Equals(TypeSystem.TypeClass.Word) || uncoded.Type.Equals(TypeSystem.TypeClass.Byte)
                    || uncoded.Type.Equals(TypeSystem.TypeClass.Bool))
                {
                    int tmp = WordToFWord(value, bSignature.Value, lnD);
                    if (bSignature.IsGlobal && !startValue) // Ln_D with BI minus ISig);
                    {
                        tmp = WordToFWord(value, bSignature.Value, lnD - CurrentIDB.ISig);
                    }
                    bSignString = tmp + "";
                }
                else if (uncoded.Type.Equals(TypeSystem.TypeClass.Dint) || uncoded.Type.Equals(TypeSystem.TypeClass.Time)
                    || uncoded.Type.Equals(TypeSystem.TypeClass.Lint) || uncoded.Type.Equals(TypeSystem.TypeClass.Udint))
                {
                    long tmp = DintToFDInt(value, bSignature.Value, lnD);
                    if (bSignature.IsGlobal && !startValue) // Ln_D with BI minus ISig);
                    {
                        // Like the Int and Word branches, global current values get the ISig
                        // correction here.
                        tmp = DintToFDInt(value, bSignature.Value, lnD - CurrentIDB.ISig);
                    }
                    bSignString = tmp + "";
                }
                else if (uncoded.Type.Equals(TypeSystem.TypeClass.Dword))
                {
                    long tmp = DwordToFDWord(value, bSignature.Value, lnD);
                    if (bSignature.IsGlobal && !startValue) // Ln_D with BI minus ISig);
                    {
                        tmp = DwordToFDWord(value, bSignature.Value, lnD - CurrentIDB.ISig);
                    }
                    bSignString = tmp + "";
                }

                string tooltip = "";
                //tooltip shows info about BSignature
                tooltip = bSignature.Value.ToString() + " (" + bSignature.Name + (bSignature.IsGlobal ? " - GLOBAL)" : ")") + B_SEPARATOR +
                          (m_BShowHex
                              ? DecToHex(bSignString, coded.Type)
                              : bSignString);
                bSignaturesStrings.Add(tooltip);
            }
            return bSignaturesStrings;
        }
        #endregion
    }
}
