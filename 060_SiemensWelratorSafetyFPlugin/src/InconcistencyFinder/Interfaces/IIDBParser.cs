/*
 * Parser for multi-instance DB files.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IIDBParser : IParser
    {
        /// <summary>
        /// SplitDBToInstances turns a file into a string-keyed dictionary of string lists, and the
        /// next three queries take that dictionary to produce variables, B-signatures and IDB
        /// names.
        /// </summary>
        Dictionary<string, List<string>> SplitDBToInstances(string inputfile);
        IEnumerable<List<Implementation.Variable>> GetVariablesOfMultiinstanceDB(Dictionary<string, List<string>> instanceStrings);
        List<string> GetBelongingBSignatures(Dictionary<string, List<string>> instanceStrings);
        List<string> GetIDBNames(Dictionary<string, List<string>> instanceStrings);

        void AddPlan(IIdbStructTreeParser plan);
    }
}
