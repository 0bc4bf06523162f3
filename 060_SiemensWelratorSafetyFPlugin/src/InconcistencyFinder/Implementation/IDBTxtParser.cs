using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TypeSystem = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    /// <summary>
    /// Parser um IDB Files zu parsen (analog der Parser im PPT Projekt) 
    /// </summary>
    public class IDBTxtParser : IIDBParser, IParser
    {
        #region members

        #region constructors

        /// <summary>
        /// instanceLine stands in for a missing first line of a single-instance file; it is tab
        /// separated, and its second field is the block name.
        /// </summary>
        public IDBTxtParser(string instanceLine = "")
        {
            m_InstanceLine = instanceLine;
        }

        #endregion constructors

        private IIdbStructTreeParser m_Plan;
        private string File { get; set; } // Speicherort des IDB Files
        private bool HasStartValuesOnly { get; set; } // Flag welches für das Remapping 
        private readonly string m_InstanceLine;

        #endregion members

        /// <summary>
        /// Lädt file in den buffer und initialisiert die Instanzliste
        /// </summary>
        /// <param name="filePath">
        /// Einer der folgenden IDB Files
        /// dataBlockTxt
        /// dataBlobkStart
        /// </param>
        public void LoadFile(string filePath)
        {
            //Load File
            StreamReader sr = new StreamReader(filePath);
            string allText = sr.ReadToEnd();
            sr.Close();
            File = allText;
        }

        /// <summary>
        /// Setzt die Intanznamen
        /// geht davon aus das bereits die zugehörigen Werte geladen wurden
        /// </summary>
        /// <param name="instanceStrings"></param>
        public List<string> GetIDBNames(Dictionary<string, List<string>> instanceStrings)
        {
            if (instanceStrings == null)
            {
                throw new ArgumentNullException(nameof(instanceStrings));
            }

            List<string> returnList = new List<string>();

            foreach (KeyValuePair<string, List<string>> entry in instanceStrings)
            {
                // The first stored line of each instance holds its tab-separated header; field 0
                // is the instance name.
                string name = entry.Value.ElementAt(0).TrimStart().Split('\t')[0];
                returnList.Add(name);
            }
            return returnList;
        }

        /// <summary>
        /// Setzt die mittels BelongingBSignature zuzuordnenden Testszenarioinstanzen
        /// geht davon aus das bereits die zugehörigen Werte geladen wurden
        /// </summary>
        /// <param name="instanceStrings"></param>
        public List<string> GetBelongingBSignatures(Dictionary<string, List<string>> instanceStrings)
        {
            if (instanceStrings == null)
            {
                throw new ArgumentNullException(nameof(instanceStrings));
            }

            List<string> returnList = new List<string>();

            foreach (KeyValuePair<string, List<string>> entry in instanceStrings)
            {
                // Field 1 of the header line is taken; a header with a single field throws
                // IndexOutOfRangeException.
                string beloningBstructure = entry.Value.ElementAt(0).TrimStart().Split('\t')[1];
                returnList.Add(beloningBstructure);
            }
            return returnList;
        }

        /// <summary>
        /// A plan must be added before SplitDBToInstances, which reads m_Plan without a null check.
        /// </summary>
        public void AddPlan(IIdbStructTreeParser plan)
        {
            m_Plan = plan;
        }
   

        /// <summary>
        /// Teilt das geladene File anhand des Plans in die zugehörigen Instanzen auf
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<string>> SplitDBToInstancesWithPlan()
        {
            //Structure of a "face value" IDB File: Value:SIGNAL(E/A?) Datentyp anfangswert istwert
            string[] lines = File.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            // The root is the text before the first dot of the first plan key, e.g. "DB1" from
            // "DB1.Prot"; a key without a dot throws.
            string rootInstanceName = m_Plan.InstanceMapping.First().Key;
            rootInstanceName = rootInstanceName.Substring(0, rootInstanceName.IndexOf("."));
            m_Plan.InstanceMapping[rootInstanceName] = new List<string>();
            MyStack<string> instanceStack = new MyStack<string>();
            instanceStack.Push(rootInstanceName);
            for (int i = 0; i < lines.Count(); i++)
            {
                string currentLine = lines[i];
                string nextLine = "";
                string currentLineTrimmed = lines[i].TrimStart();


                if (i < lines.Count() - 1)
                {
                    nextLine = lines[i + 1].TrimStart();
                }

                // A line followed by an "Input" line opens a nested instance; its name is the text
                // before the first tab and the line must contain a tab.
                if (nextLine.StartsWith("Input"))
                {
                    instanceStack.Push(currentLineTrimmed.Substring(0, currentLineTrimmed.IndexOf("\t")));
                }

                if (i == 0)
                {
                    if (!nextLine.StartsWith("Input"))
                    {
                        // A file whose first line is not an instance header gets a synthetic
                        // header line built from the plan's block names.
                        m_Plan.InstanceMapping[rootInstanceName].Add("\t" + m_Plan.Datablock + "\t" + m_Plan.Compilerblock + "\t");
                    }
                }

                string tmp = ConstructKey(instanceStack);

                //search last line
                if (m_Plan.InstanceMapping.ContainsKey(tmp) && !string.IsNullOrEmpty(currentLineTrimmed) && m_Plan.InstanceMapping[tmp].Count > 0)
                {
                    string variableName = currentLineTrimmed.Split('\t')[0];
                    string lastLine = m_Plan.InstanceMapping[tmp].FirstOrDefault(l => l.TrimStart().Split('\t')[0].Equals(variableName));
                    if(lastLine == null)
                    {
                        //try to find lnD and dnD midway of all variables due to inconsistencies when lnD and dnD should be the first variables
                        if(variableName.Equals("lnD"))
                        {
                            lastLine = m_Plan.InstanceMapping[tmp].FirstOrDefault(l => l.TrimStart().Split('\t')[0].Equals("dnD"));
                        }
                        else if(variableName.Equals("dnD"))
                        {
                            lastLine = m_Plan.InstanceMapping[tmp].FirstOrDefault(l => l.TrimStart().Split('\t')[0].Equals("lnD"));
                        }
                    }
                    //pop current tree element
                    if (lastLine != null && !currentLineTrimmed.StartsWith("END_OF_IDB"))
                    {
                        instanceStack.Pop();
                    }
                }
                tmp = ConstructKey(instanceStack);

                //remove inconsistent convention instances eg: Process_UoP is 1 Level less nested inside prot than defined in the idb plan
                while (!m_Plan.InstanceMapping.ContainsKey(tmp))
                {
                    instanceStack.PopPreviousBeforeLast();
                    tmp = ConstructKey(instanceStack);
                }
                //add current line ta accordingly parsed instanceset
                m_Plan.InstanceMapping[tmp].Add(currentLine);
            }
            return m_Plan.InstanceMapping;
        }

        /// <summary>
        /// Methode zum Erstellen eines Keyistrings um zugehörige Datatypen zu finden
        /// </summary>
        /// <param name="callstack"></param>
        /// <returns></returns>
        private string ConstructKey(MyStack<string> callstack)
        {
            string tmp = "";
            foreach (var item in callstack)
            {
                tmp = tmp + "." + item;
            }
            return tmp.Substring(1);
        }
       
        /// <summary>
        /// Methode zum überprüfen ob ein Tree/Plan des Datablocks vorhanden ist, falls nicht wird versucht es vom inputfile abzuleiten
        /// Achtung Mehrfachinstanzverschachtelung wird hier nicht korrekt parsbar sein
        /// </summary>
        /// <param name="inputfile"></param>
        /// <returns></returns>
        public Dictionary<string, List<string>> SplitDBToInstances(string inputfile)
        {
            // Without a plan, nested instances are only keyed one level deep under the root.
            if (this.m_Plan.InstanceMapping != null && m_Plan.InstanceMapping.Count > 0)
            {
                return SplitDBToInstancesWithPlan();
            }
            string rootInstanceName = "";

            Dictionary<string, List<string>> resultMap = new Dictionary<string, List<string>>();

            //Structure of a "face value" IDB File: Value:SIGNAL(E/A?) Datentyp anfangswert istwert
            string[] lines = File.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            string currentInstanceName = "";

            for (int i = 0; i < lines.Count(); i++)
            {
                string currentLine = lines[i];
                string nextLine = "";
                string currentLineTrimmed = lines[i].TrimStart();
                if (i < lines.Count() - 1)
                {
                    nextLine = lines[i + 1].TrimStart();
                }
                
                if(nextLine.StartsWith("Input"))
                {
                    currentInstanceName = currentLineTrimmed.Substring(0, currentLineTrimmed.IndexOf("\t"));
                    if (i == 0)
                    {
                        rootInstanceName = currentInstanceName;
                    }
                    else
                    {
                        currentInstanceName = rootInstanceName + "." + currentInstanceName;
                    }
                    // A repeated instance name throws ArgumentException from Dictionary.Add.
                    resultMap.Add(currentInstanceName, new List<string>());
                }

                if (i == 0)
                {
                    //if only one (superordinate) instance is found with no nested instances a input instanz string should be manually added to make the parsing compliant to following algorithm 
                    if (!nextLine.StartsWith("Input"))
                    {
                        // The dialog appears only when no instance line was passed; each empty
                        // answer falls back to the input file name.
                        if(string.IsNullOrEmpty(this.m_InstanceLine))
                        {
                            //show name dialog with datablock and comiplerblock name suggestions
                            MessageBox.Show("Achtung: In folgendem File: " + inputfile + " wurde in der ersten Zeile kein Eintrag für Datablock und Compilerblock gefunden. Werden diese beiden nicht angegeben, können Aktionen, wie z.B. die globale Verschaltung, nicht durchgeführt werden! Werden diese beiden Blöcke in weiterer Folge nicht angegeben wird der Filename als Daten bzw. Compileblock verwendet. Alternativ kann die fehlende erste Zeile auch im Source-File ergänzt werden. ");
                            string datablockName = inputfile;
                            string compilerblockName = inputfile;

                            //Prompt input dialog
                            string dbname = Prompt.ShowDialog("Datablocknamen angeben","Datablock - " + inputfile);
                            if(!string.IsNullOrEmpty(dbname))
                            {
                                datablockName = dbname;
                            }
                            dbname = Prompt.ShowDialog("Compilerblocknamen angeben", "Compilerblock - " + inputfile);
                            if (!string.IsNullOrEmpty(dbname))
                            {
                                compilerblockName = dbname;
                            }

                            currentInstanceName = datablockName;
                            rootInstanceName = currentInstanceName;
                            resultMap.Add(currentInstanceName, new List<string>());
                            resultMap[currentInstanceName].Add("\t" + datablockName + "\t" + compilerblockName + "\t");
                        }
                        else
                        {
                            // The second tab field of the supplied instance line becomes the root
                            // name.
                            currentInstanceName = this.m_InstanceLine.Split('\t')[1];
                            rootInstanceName = currentInstanceName;
                            resultMap.Add(currentInstanceName, new List<string>());
                            resultMap[currentInstanceName].Add(this.m_InstanceLine);
                        }
                    
                    }
                }
                // A non-empty first line that is not followed by "Input" was not keyed above, so
                // the root must exist by now or this throws.
                resultMap[currentInstanceName].Add(currentLine);
            }
            return resultMap;
        }

        /// <summary>
        /// Links each "_L" variable with the "_H" variable of the same base name and the reverse;
        /// variables without a counterpart keep their ContraPart unchanged.
        /// </summary>
        private List<Variable> SetContraparts(List<Variable> variables)
        {
            List<Variable> LHs = new List<Variable>();
            

            // Add Variables which end with "_L" or "_H"
            foreach (Variable var in variables)
            {
                if (var.Name.EndsWith("_L") || var.Name.EndsWith("_H"))
                {
                    LHs.Add(var);
                }
            }

            // Iterate over Variables which end with "_L" or "_H" and try to match counterparts
            foreach (Variable var in variables)
            {
                if (var.Name.EndsWith("_L") || var.Name.EndsWith("_H"))
                {
                    string conname = "";
                    if (var.Name.EndsWith("_L"))
                    {
                        // Remove "_L" and add "_H" at the end of the name and search for counterpart
                        conname = var.Name.Substring(0, var.Name.LastIndexOf("_"));
                        conname += "_H";
                    }
                    else
                    {
                        // Remove "_H" and add "_L" at the end of the name and search for counterpart
                        conname = var.Name.Substring(0, var.Name.LastIndexOf("_"));
                        conname += "_L";
                    }
                    foreach (Variable cmpVar in LHs)
                    {
                        // Set Counterpart if found
                        if (conname == cmpVar.Name)
                        {
                            var.ContraPart = cmpVar;
                        }
                    }
                }
            }
            return variables;
        }

        /// <summary>
        /// Sammelt die Variablen für jede Multiinstanz 
        /// in einem SignalObjects Container 
        /// und kapselt diese in einem IDB Objekt, welche durch das Dictionary instanceStrings angegeben werden
        /// </summary>
        /// <param name="instanceStrings"></param>
        /// <returns></returns>
        public IEnumerable<List<Variable>> GetVariablesOfMultiinstanceDB(Dictionary<string, List<string>> instanceStrings)
        {
            if(instanceStrings == null)
            {
                throw new ArgumentNullException(nameof(instanceStrings));
            }

            List<List<Variable>> VariablesList = new List<List<Variable>>();

            foreach (KeyValuePair<string, List<string>> entry in instanceStrings )
            {
                List<Variable> variables = new List<Variable>();

                // The flag is reset for every instance, so one start-values-only instance does not
                // affect the next.
                HasStartValuesOnly = false;
                

                foreach (string line in entry.Value)
                {
                    string[] lines = line.TrimStart().Split(new char[] { '\t' });

                    //skip initial lines
                    if (lines.Length >= 3 && !string.IsNullOrEmpty(lines[2]))
                    {
                        //Resolve variablename
                        Variable variable = new Variable
                        {
                            Name = lines[0]
                        };

                        // Unknown type names become Invalid rather than failing.
                        if (!Enum.TryParse<TypeSystem.TypeClass>(lines[1],true, out TypeSystem.TypeClass type))
                        {
                            type = TypeSystem.TypeClass.Invalid;
                        }
                        variable.Type = type;
                        variable.StartValue = RemoveDatatype(lines[2]);
                        variable.ActualValue = lines.Length > 3 ? RemoveDatatype(lines[3]) : string.Empty;

                        //convert time values
                        if(variable.Type.Equals(TypeSystem.TypeClass.T_Time))
                        {
                            variable.StartValue = ConvertTimeToInt(variable.StartValue);
                            variable.ActualValue = ConvertTimeToInt(variable.ActualValue);
                        }

                        variables.Add(variable);
                    }
                }

                //Check if it is option c instance with only startvalues
                foreach (Variable variable in variables)
                {
                    // An Int or DInt whose actual column holds True or False marks a file that
                    // carries start values only, with the columns shifted.
                    if (variable.Type.Equals(TypeSystem.TypeClass.Int) || variable.Type.Equals(TypeSystem.TypeClass.DInt))
                    {
                        if (variable.ActualValue.Equals("False") || variable.ActualValue.Equals("True"))
                        {
                            HasStartValuesOnly = true;
                            break;
                        }
                    }
                }

                //Handle startvalues only IDB
                if (HasStartValuesOnly)
                {
                    // In such files every actual value is replaced by a zero value of its type;
                    // types not listed keep the text read.
                    foreach (Variable variable in variables)
                    {
                        if (variable.Type.Equals(TypeSystem.TypeClass.Int) || variable.Type.Equals(TypeSystem.TypeClass.Word) || variable.Type.Equals(TypeSystem.TypeClass.DInt))
                        {
                            //no actual value but types are int give zero value since it is a timer
                            variable.ActualValue = "0";
                        }
                        else if (variable.Type.Equals(TypeSystem.TypeClass.Bool))
                        {
                            //write false as initial
                            variable.ActualValue = "FALSE";
                        }
                        else if (variable.Type.Equals(TypeSystem.TypeClass.Byte))
                        {
                            variable.ActualValue = "0";
                        }
                        else if (variable.Type.Equals(TypeSystem.TypeClass.DWord))
                        {
                            variable.ActualValue = "0";
                        }
                        else if (variable.Type.Equals(TypeSystem.TypeClass.ULInt))
                        {
                            variable.ActualValue = "0";
                        }
                    }                    
                }
                // Set contraparts where needed
                variables = SetContraparts(variables);
                VariablesList.Add(variables);

            }
            return VariablesList;
        }

        /// <summary>
        /// Converts a time literal to milliseconds, e.g. "1H_2M_3S_4MS" gives 3600000+120000+3000+4
        /// = 3723004; more than about 596 hours overflows int.
        /// </summary>
        private string ConvertTimeToInt(string valueInTime)
        {
            Dictionary<TimeType, int> tmpList = GetListOfTimeValues(valueInTime);
            int result = 0;
            foreach (KeyValuePair<TimeType, int> entry in tmpList)
            {
                switch (entry.Key)
                {
                    case TimeType.H:
                        int tmpH = entry.Value;
                        tmpH = tmpH * 3600000;
                        result += tmpH;
                        break;
                    case TimeType.M:
                        int tmpM = entry.Value;
                        tmpM = tmpM * 60000;
                        result += tmpM;
                        break;
                    case TimeType.S:
                        int tmpS = entry.Value;
                        tmpS = tmpS * 1000;
                        result += tmpS;
                        break;
                    case TimeType.MS:
                        int tmpMS = entry.Value;
                        result += tmpMS;
                        break;
                }
            }

            return result.ToString();
        }

        private Dictionary<TimeType, int> GetListOfTimeValues(String tString)
        {
            Dictionary<TimeType, int> bruteResultMap = new Dictionary<TimeType, int>();

            if (tString.ToUpper(CultureInfo.InvariantCulture).StartsWith("T#"))
            {
                tString = tString.Substring(2);
            }

            tString = tString.Replace("_", "");

            int tmpInt = 0;

            int msPos = tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.MS.ToString());
            int sPos = tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.S.ToString());
            int mPos = tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.M.ToString());
            int hPos = tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.H.ToString());

            // "MS" contains an M and an S, so matches that are only part of MS are discarded.
            if (mPos.Equals(msPos))
            {
                mPos = -1;
            }
            if (sPos.Equals(msPos + 1))
            {
                sPos = -1;
            }

            //################ H ################
            if (!hPos.Equals(-1))
            {
                if (int.TryParse(tString.Substring(0, tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.H.ToString())), out tmpInt))
                {
                    bruteResultMap.Add(TimeType.H, tmpInt);
                }
                // Each unit is cut off after it is read so the next search starts behind it.
                tString = tString.Substring(hPos + TimeType.H.ToString().Length);
            }

            //################ M ################
            if (!mPos.Equals(-1))
            {
                int mStringLength = tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.M.ToString());
                if (int.TryParse(tString.Substring(0, tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.M.ToString())), out tmpInt))
                {
                    bruteResultMap.Add(TimeType.M, tmpInt);
                }
                tString = tString.Substring(mStringLength + TimeType.M.ToString().Length);
            }

            //################ S ################
            if (!sPos.Equals(-1))
            {
                int sStringLength = tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.S.ToString());
                if (int.TryParse(tString.Substring(0, tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.S.ToString())), out tmpInt))
                {
                    bruteResultMap.Add(TimeType.S, tmpInt);
                }
                tString = tString.Substring(sStringLength + TimeType.S.ToString().Length);
            }

            //################ MS ################
            if (!msPos.Equals(-1))
            {
                if (int.TryParse(tString.Substring(0, tString.ToUpper(CultureInfo.InvariantCulture).IndexOf(TimeType.MS.ToString())), out tmpInt))
                {
                    bruteResultMap.Add(TimeType.MS, tmpInt);
                }
            }

            // A value without any unit is read as plain milliseconds; an unparsable one gives 0.
            if (bruteResultMap.Count.Equals(0))
            {
                int.TryParse(tString, out tmpInt);
                bruteResultMap.Add(TimeType.MS, tmpInt);
            }
            return (bruteResultMap);
        }

        /// <summary>
        /// Entfernt die Datatypeinformationen aus der .idb literaltypen sind nach diesem Format:
        /// 2#0101010 - Binary
        /// 16#00F0   - Hex
        /// 8#777     - Octal
        /// 34        - Int
        /// 5.6734    - Float
        /// P#M0.0    - Pointer
        /// 'RFID Reader' - String
        /// true      - Bool
        /// TIME#18_5H_39M_8S145MS - Time
        /// DINT#60000  - DInt
        /// DWORD#152   - Dword
        /// BYTE#02     - Byte
        /// 
        /// nur der hexwert korrekt bearbeitet std_conv versteht stattdessen 16#7C009C98 - datatypen schaden aber zumindest nicht bzw. stört Verarbeitung der libs 
        /// 
        /// D#2017-03-12-15:43:02 - DateTime
        /// D#2017-03-12 - Date
        /// 
        /// </summary>
        public static string RemoveDatatype(string value)
        {
            // Keeps only what follows the last '#', e.g. "16#00F0" gives "00F0" and "TIME#1S"
            // gives "1S"; text without '#' is returned unchanged.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (value.Contains("#"))
            {
                value = value.Substring(value.LastIndexOf("#") + 1);
            }
            return value;
        }
    }
}
