/*
 * Declares four small parser contracts: access to the parser context, a batch pre-parse step, the
 * native locations of an instance, and method identity data.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal interface IParserContextGetter
    {
        ICiFileObj ParserContext { get; }
    }

    internal interface IBatchPrivate : IBatch, IDlc
    {
        /// <summary>
        /// Any normal return assigns every out value, whatever the bool result, and
        /// blankVarSections defaults to false.
        /// </summary>
        bool PreParseBuffer(string buf, out int lines, out int errors, out int warnings, out ICoreObject[] blockList, out IDictionary<string, IPreParseResultBlock> preParseResult, bool blankVarSections = false);
    }

    internal interface IInstanceInfo
    {
        int NativeLocationTsV { get; }
        int NativeLocaionTsR { get; }
        int NativeLocation { get; }
        Section Section { get; }
    }

    internal interface IMethodInfoProvider
    {
        ushort MethodIndex { get; set; }
        int ClassNumber { get; set; }
        /// <summary>
        /// OwnOjectId is nullable, so an object id can be absent.
        /// </summary>
        ObjectId? OwnOjectId { get; set; }
        DateTime ParameterModified { get; set; }
        bool IsValid { get; }
    }
}
