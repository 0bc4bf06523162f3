using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;
using System.IO;
using System.Windows.Forms;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation;
using Siemens.Welrator.Lang.Types.DOLExternal;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    /// <summary>
    /// Reads a structure file and builds the instance plan: one key per nested instance path,
    /// prefixed with the data block name, each mapped to an empty line list that the text parser
    /// fills later.
    /// </summary>
    public class IdbStructTreeParser : IIdbStructTreeParser
    {
        private List<string> m_List;
        public Dictionary<string, List<string>> InstanceMapping { get; private set; }
        public string Datablock { get; private set; }
        public string Compilerblock { get; private set; }

        /// <summary>
        /// Initialisiert die benötigten Strukturen
        /// </summary>
        public void Initialize()
        {
            //Init members
            this.m_List = new List<string>();
            // Initialize must run before LoadFileWithForceVariables, since the load clears m_List
            // and fills InstanceMapping without creating them.
            this.InstanceMapping = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// Lädt eine IdbStruct file mit Force Variables und gibt ein Dictionary wobei der Key
        /// der Name der Instanz ist und der Value die Menge der zu dieser Instanz gehörigen
        /// Variablen
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public Dictionary<string, List<string>> LoadFileWithForceVariables(string filepath)
        {
            // Clearing keeps lines from an earlier load out of this parse; InstanceMapping is not
            // cleared, so keys from earlier files stay.
            this.m_List.Clear();
            //Lade Datei
            StreamReader sr = new StreamReader(filepath);
            string allText = sr.ReadToEnd();
            sr.Close();

            //Spalte die gelesende Datei in ihre Zeilen
            string[] lines = allText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            // All double quotes are stripped here, so later matches such as "BEGIN" compare
            // against unquoted text.
            foreach (string line in lines)
            {
                //Speicher die gelesenen Zeilen in einer Liste zum einfacheren parsen
                this.m_List.Add(line.Replace("\"", ""));
            }

            // Datablock must be set before BuildTree, because every instance key is prefixed with
            // it.
            SetInstanceName();
            this.SetBlockName();

            //Baue den Baum auf
            return BuildTree();
        }

        private void SetInstanceName()
        {
            //Überprüft welche zeile nach dem Start der Instanzvariablendeklaration (=DATA_BLOCK) gefunden wurde und entnimmt
            //den Instance Namen daraus
            string instanceLine = this.m_List.FirstOrDefault(instance => { return instance.Contains("DATA_BLOCK"); });
            // The block name is taken as the second space-separated token of the first line
            // containing DATA_BLOCK; a file without such a line, or with no token after it, throws
            // here.
            string[] idb_identifier = instanceLine.Split(' ');
            //Remove quotes
            Datablock = idb_identifier[1].Replace("\"", "");
        }

        /// <summary>
        /// Takes the nearest non-empty line above the first line that is exactly "BEGIN" as the
        /// compiler block name; if none is found, Compilerblock keeps its previous value.
        /// </summary>
        private void SetBlockName()
        {
            bool bFound = false;
            for (int i = 0; i < this.m_List.Count; i++)
            {
                //suche nach der zumindest ersten BEGIN zeile
                if (this.m_List[i].Equals("BEGIN"))
                {
                    //gehe eine zeile nach oben und entnehme den Blocknamen als Compilerblock
                    for (int j = (i - 1); j >= 0; j--)
                    {
                        // The loop includes index 0, so a name on the very first line is also
                        // picked up.
                        if (!string.IsNullOrEmpty(m_List[j]))
                        {
                            Compilerblock = m_List[j];
                            bFound = true;
                            break;
                        }
                    }
                }
                // Only the first BEGIN is used; later BEGIN lines are ignored.
                if(bFound)
                {
                    break;
                }
            }
        }

        private Dictionary<string, List<string>> BuildTree()
        {
            //Entferne unnötige erste zeilen
            while (this.m_List.Count > 0)
            {
                // Removes lines from the front until "BEGIN" is first.
                if (this.m_List[0].Equals("BEGIN"))
                {
                    break;
                }
                this.m_List.RemoveAt(0);
            }

            //Entferne leere Zeilen und markiere die Instanzen in der Tree datei
            List<string> instances = m_List.Where<string>(line => line.Contains(".")).ToList<string>();
            for (int i = 0; i < instances.Count(); i++)
            {
                instances[i] = instances[i].TrimStart();
                // The dot is guaranteed by the filter above, so LastIndexOf never returns -1 here.
                instances[i] = instances[i].Substring(0, instances[i].LastIndexOf("."));
                //prefix with datablockname
                instances[i] = this.Datablock + "." + instances[i];
            }

            // Several variables share one instance, so duplicates are removed before creating the
            // keys.
            List<string> uniqueInstances = instances.Distinct().ToList<string>();
            foreach (string instance in uniqueInstances)
            {
                // Assigning by index overwrites an existing key, which replaces any lines already
                // collected for it with an empty list.
                this.InstanceMapping[instance] = new List<string>();
            }

            Console.WriteLine(uniqueInstances);
            return InstanceMapping;
        }
    }
}
