using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;
using Siemens.Welrator.Safety.FPlugin.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    using TypeSystem = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    /// <summary>
    /// Ein IDB-Objekt dient quasi als Container um die zu einer einzelnen Multiinstanz gehörenden Variablen zu halten
    /// </summary>
    public class IDB : IIDB
    {
        /// <summary>
        /// Holds the variables of one multi-instance and derives its signature figures from them.
        /// </summary>
        public Variable LnD { get; set; }
        public Variable DnP_LOCAL { get; set; }
        public int DnPE_LOCAL { get; set; }
        public string BelongingBsignature { get; set; }
        public string Name { get; set; }
        public int ISig { get; set; }
        

        public List<Variable> Variables { get; set; }
        public List<BSignature> BelongingBSignatures { get; set; }
        public IDB Parent { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// Variable names are shortened by the instance path, e.g. path "A\tB" becomes "A.B" and
        /// "A.B.lnD" becomes "lnD", so later lookups by short name such as "lnD" or "dnP_LOCAL"
        /// match.
        /// </summary>
        public void InitializeIDB(List<Variable> variables, List<BSignature> belongingBsignatures, string pathName, string childName, string instanceName)
        {
            // A null variable list becomes empty so the loops below and in FinalizeIDB can run.
            this.Variables = variables ?? new List<Variable>();
            this.BelongingBSignatures = belongingBsignatures;
            this.BelongingBsignature = instanceName;
            //if no path is set take value from childName
            if (string.IsNullOrEmpty(pathName))
            {
                this.Path = childName;
            }
            else
            {
                this.Path = pathName;
            }
            //remove current instance name
            string correctName = this.Path.Replace("\t", ".");
            for (int i = 0; i < this.Variables.Count; i++)
            {
                if (this.Variables[i].Name.StartsWith(correctName + "."))
                {
                    this.Variables[i].Name = this.Variables[i].Name.Substring(correctName.Length + 1);
                }
            }
            this.Name = childName;
            // Runs before FinalizeIDB so LnD is available right after initialisation.
            this.SetDSignatures();
        }

        /// <summary>
        /// For each coded variable "x..._n_C" with no plain counterpart, adds a bool "b..._n" taken
        /// from bit n of the matching plain byte variable; the lower-case type prefix is ignored
        /// when matching names.
        /// </summary>
        private void AddAdditionalVariables()
        {
            //select all the parameters with postfix "_C" since we need to create the according non coded variables on whose these variables are based on
            IEnumerable<Variable> codedVariables = Variables.Where(i => i.Name.EndsWith("_C"));
            IEnumerable<Variable> uncodedVariables = Variables.Where(i => !i.Name.EndsWith("_C"));

            List<Variable> newVariables = new List<Variable>();
            List<Variable> tmpUncoded = new List<Variable>();

            foreach (Variable var in uncodedVariables)
            {
                //remove Prefix
                string tmpName = removePrefix(var.Name);

                Variable tmpVariable = new Variable();
                tmpVariable.Name = tmpName;
                tmpVariable.Type = var.Type;
                tmpVariable.StartValue = var.StartValue;
                tmpVariable.ActualValue = var.ActualValue;
                tmpUncoded.Add(tmpVariable);
            }

            // Matching names are compared after removePrefix and removeC, e.g. "bySig_3_C" becomes
            // "Sig_3", which has no plain twin, then "Sig" which must be a Byte.
            foreach (Variable var in codedVariables)
            {
                //remove Prefix
                string tmpName = removePrefix(var.Name);
                tmpName = removeC(tmpName);
                //Check if there is no variable in both lists with the actual name
                if (tmpUncoded.Count(i => i.Name.Equals(tmpName)) == 0)
                {
                    //only do something if there are more than one variable, since it is a coded signal with interlock type system
                    if (tmpName.Contains("_"))
                    {
                        tmpName = removeC(tmpName);

                        //find byte variable in one of the variable lists
                        Variable byteVar = tmpUncoded.FirstOrDefault(i => i.Name.Equals(tmpName));
                        if (byteVar != null)
                        {
                            //Check if it is a byte and generate bit dependence on it
                            if (byteVar.Type.Equals(TypeSystem.TypeClass.Byte))
                            {
                                newVariables.Add(createBoolFromByte(byteVar, var));
                            }
                        }
                    }
                }
            }

            // New variables are added after both loops so the source lists are not changed while
            // being enumerated.
            Variables.AddRange(newVariables);
        }

        private Variable createBoolFromByte(Variable uncoded, Variable coded)
        {
            Variable tmpVariable = new Variable();
            string tmpName = removePrefix(coded.Name);
            tmpName = removeC(tmpName);
            tmpVariable.Name = "b" + tmpName;
            tmpVariable.Type = TypeSystem.TypeClass.Bool;
            // The bit index is read from the number after the last underscore, e.g. "Sig_3" gives
            // bit 3.
            tmpVariable.StartValue = getBoolFromByteValue(uncoded.StartValue, getIndex(tmpName));
            tmpVariable.ActualValue = getBoolFromByteValue(uncoded.ActualValue, getIndex(tmpName));
            return tmpVariable;
        }

        private int getIndex(String uncoded)
        {
            try
            {
                //Parse the variable name
                return Int32.Parse(uncoded.Substring(uncoded.LastIndexOf("_") + 1));
            }
            catch
            {
                // A name whose part after the last underscore is not an integer aborts with
                // InvalidDataException.
                throw new InvalidDataException("Konvertierung von ArrayIndex fehlgeschlagen (Methode: getIndex, Module: IDB.cs)");
            }
        }

        /// <summary>
        /// Cuts everything from the last underscore on; a name without an underscore throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private String removeC(String var)
        {
            //remove "_C"
            var = var.Substring(0, var.LastIndexOf("_"));
            return var;
        }

        private String removePrefix(String var)
        {
            int i = 0;
            //remove all leading lowercase from the variable name
            while (i < var.Length && Char.IsLower(var, i)) i++;
            return var.Substring(i);
        }

        /// <summary>
        /// Bit 0 is the rightmost binary digit: hex "A4" is 10100100, so index 2 gives "1" and
        /// index 0 gives "0".
        /// </summary>
        private string getBoolFromByteValue(string value, int index)
        {
            // A single hex digit is padded to two characters; an empty string becomes "0".
            if (value.Length < 2)
            {
                value = "0" + value;
            }
            //Convert the Hexstring to binary
            string binString = Convert.ToString(Convert.ToInt64(value, 16), 2);
            //Add missing Zero's
            if (binString.Length < 8)
            {
                int numberOfZeros = 8 - binString.Length;
                for (int i = 0; i < numberOfZeros; i++)
                {
                    binString = "0" + binString;
                }
            }
            //Return the Bit on the specific index
            return binString.ElementAt(7 - index).ToString();
        }

        public void SetBelongingBSignatures(List<BSignature> belongingBSignatures)
        {
            this.BelongingBSignatures = belongingBSignatures;
        }

        public void CalculateISig()
        {
            this.SetISig();
        }

        /// <summary>
        /// Berechnet die Anzahl der Zyklen
        /// </summary>
        /// <returns></returns>
        public UInt64 GetCycles()
        {
            // Integer division of LnD by 1885684513, e.g. LnD 3771369030 gives 2 cycles; a
            // negative LnD wraps to a large unsigned value before dividing.
            return (UInt64)GetLnD() / 1885684513L;
        }

        /// <summary>
        /// Gibt den LnD Wert als long zurück
        /// </summary>
        /// <returns></returns>
        public long GetLnD()
        {
            // A missing LnD, or one without an actual value, counts as 0.
            if (LnD == null || string.IsNullOrEmpty(LnD.ActualValue))
            {
                return 0;
            }
            try
            {
                return Int64.Parse(LnD.ActualValue);
            }
            catch
            {
                throw new InvalidDataException("Fehler in lnD Berechung (Methode: getLnD, Module: IDB.cs)");
            }
        }

        private void SetISig()
        {
            // ISig is the remainder of LnD modulo 1885684513, e.g. 3771369031 gives 5; the
            // remainder is always below int.MaxValue, so the cast to int cannot overflow.
            UInt64 lang = (UInt64)GetLnD();
            this.ISig = (int)(lang % 1885684513);
        }

        /// <summary>
        /// Setzt den P_LOCAL Wert von dieser Instanz
        /// </summary>
        private void SetP_LOCAL()
        {
            foreach (Variable var in this.Variables)
            {
                if (var.Name.Equals("dnP_LOCAL"))
                {
                    this.DnP_LOCAL = var;
                }
            }
        }

        /// <summary>
        /// When several entries carry the name, the last one wins; BelongingBSignatures must not be
        /// null here.
        /// </summary>
        public void SetPE_LOCAL()
        {
            foreach (BSignature bSig in this.BelongingBSignatures)
            {
                if (bSig.Name.Equals("_dnPE_LOCAL"))
                {
                    this.DnPE_LOCAL = bSig.Value;
                }                
            }
        }

        /// <summary>
        /// Order matters: the path is normalised, LnD is found before ISig uses it, and the extra
        /// bool variables are built before array names are rewritten, so names like "Item_C[2]" are
        /// not yet matched as coded variables there.
        /// </summary>
        public void FinalizeIDB()
        {
            //correct path (replace tabulators) in order to be able to find the instance while searching the signature in getDSignature()
            Path = Path.Replace("\t", ".");
            //Try to find the signature
            SetDSignatures();
            //Calculate ISig from LnD
            SetISig();
            SetP_LOCAL();
            SetPE_LOCAL();
            AddAdditionalVariables();
            //Convert Array variables
            ConvertArrayNames();
        }

        private string ExtractIndexFromByteItem(Variable byteItem)
        {
            string tmpName = byteItem.Name;
            //Get Index x in Item name: Item_C[x]
            int startIndex = tmpName.IndexOf("[") + 1;
            int length = tmpName.IndexOf("]") - startIndex;
            string arrayIndex = tmpName.Substring(startIndex, length);

            //Get Name without arrayindex and brackets
            string variableName = tmpName.Substring(0, tmpName.LastIndexOf("_C"));
            return variableName + "_" + arrayIndex + "_C";
        }

        /// <summary>
        /// Converts all Array Parameters with the following typesytem
        /// 
        /// originalname: Item_C[2]
        /// newname: Item_2_C
        /// </summary>
        private void ConvertArrayNames()
        {
            foreach (Variable var in Variables)
            {
                if (var.Name.EndsWith("]") && var.Name.Contains("_C["))
                {
                    var.Name = ExtractIndexFromByteItem(var);
                }
            }
        }

        /// <summary>
        /// A direct "lnD" variable wins, with the last one used if several exist; otherwise each
        /// "dnD" value becomes a new ULInt lnD with start value "0".
        /// </summary>
        public void SetDSignatures()
        {
            LnD = null;
            foreach (Variable var in Variables.Where(v => v.Name.Equals("lnD")))
            {
                LnD = var;
            }
            if (LnD == null)
            {
                foreach (Variable var in Variables.Where(v => v.Name.Equals("dnD")))
                {
                    Variable newVar = new Variable();
                    long actualValue;
                    try
                    {
                        // An unparsable or null dnD actual value aborts with InvalidDataException.
                        actualValue = Int64.Parse(var.ActualValue);
                    }
                    catch
                    {
                        throw new InvalidDataException("Fehler beim Parsen des aktuellen lnD Werts (Methode: setDSignatures, Module: IDB.cs)");
                    }
                    newVar.Name = "lnD";
                    newVar.Type = TypeSystem.TypeClass.ULInt;
                    newVar.StartValue = "0";
                    newVar.ActualValue = actualValue.ToString();
                    LnD = newVar;
                }
            }
        }
    }
}
