/*
 * Holds the call details of one STL call statement for export: ident data for the called
 * interface, the instance DB and the callee, template lists as tuples, and the actual parameters.
 * StatementDataEOM.CreateCallInfo creates it and the factory fills it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
    internal class STLCallInfoDataEOM : ISTLCallInfoDataEOM
    {
        /// <summary>
        /// The template lists start empty, so they are not null before the factory assigns its
        /// copied lists.
        /// </summary>
        public STLCallInfoDataEOM()
        {
            TemplateCardinality = new List<Tuple<string, int>>();
            TemplateOperation = new List<Tuple<string, string>>();
            TemplateType = new List<Tuple<string, string>>();
            ActualParameters = new List<IParameterDataEOM>();
        }

        public IIdentDataEOM InstanceDBData { get; set;  }

        public IIdentDataEOM CalleeData { get; set; }

        public int UId { get; set; }

        public IIdentDataEOM IdentData { get; set; }

        public string TemplateCompiler { get; set; }

        public IList<Tuple<string, string>> TemplateOperation { get; set; }

        public IList<Tuple<string, string>> TemplateType { get; set; }

        public IList<Tuple<string, int>> TemplateCardinality { get; set; }

        /// <summary>
        /// There is no setter, so the list created in the constructor stays for the object's
        /// lifetime, and SetActPara appends to it in call order.
        /// </summary>
        public IList<IParameterDataEOM> ActualParameters { get; }

        /// <summary>
        /// Short form for non-generic calls: section is Undefined, and type and template reference
        /// are null.
        /// </summary>
        public void SetActPara(string pinName, int uid, IEnumerable<ICommentItemEOM> comments = null, IIdentDataEOM operandData = null)
        {
            SetActPara(pinName, Section.Undefined, null, null, uid, comments, operandData);
        }

        public void SetActPara(string pinName, Section section, string type, string templateReference, int uid, IEnumerable<ICommentItemEOM> comments = null, IIdentDataEOM operandData = null)
        {
            ActualParameters.Add(new ParameterDataEOM(pinName, section, type, templateReference, uid, comments, operandData));
        }
    }
}
