using System.Collections.Generic;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal
{
    /// <summary>
    /// Imports the text of a network in a text FBD/LAD language into a compile unit, with its multilingual texts; gives the messages of the import.
    /// </summary>
    public interface ITextFldNetworkImporter
    {
        IEnumerable<ITextFldMessage> ImportNetwork(string content, ICompileUnit currentCompileUnit, MultiLingualTexts multiLingualText);
    }
}
