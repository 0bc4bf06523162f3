using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// Call data kept with one STL statement: the instance DB, the callee, its own UId, template
    /// data for the ident info, and the actual parameters.
    /// </summary>
    interface ISTLCallInfoDataEOM
    {
        IIdentDataEOM InstanceDBData { get; set; }
        IIdentDataEOM CalleeData { get; set; }
        int UId { get; set; }

        // this IdentData is part of CallInfo (CallInfoData) that is normally written in <IdentInfo>       
        IIdentDataEOM IdentData { get; set; }

        //these are Template Operation/Type/Cardinalty data those will be written in <IdentInfo>
        string TemplateCompiler { get; set; }	//(ToolSpecific .NET or S7) Only if Compiler is not S7
        /// <summary>
        /// Kept as ordered key/value tuples rather than a dictionary, so entry order is preserved
        /// and the same key may appear more than once.
        /// </summary>
        IList<Tuple<string, string>> TemplateOperation { get; set; }  // List<Key,Value>
        IList<Tuple<string, string>> TemplateType { get; set; }
        IList<Tuple<string, int>> TemplateCardinality { get; set; }

        IList<IParameterDataEOM> ActualParameters { get; }

        void SetActPara(string pinName, Section section, string type, string templateReference, int uid, IEnumerable<ICommentItemEOM> comments = null, IIdentDataEOM operandData = null);
        /// <summary>
        /// Shorter overload without section, type and template reference; comments and operand data
        /// still default to null.
        /// </summary>
        void SetActPara(string pinName, int uid, IEnumerable<ICommentItemEOM> comments = null, IIdentDataEOM operandData = null);
    }
}
