/*
 * Builds a compile unit through chained setters. Each Set method returns the ICompileUnitBuilder,
 * so the calls can be written as one expression. Instance exposes the unit being built, next to
 * its parent IBlock and its core context and core object. ICompileUnitCollectionInternal hands out
 * one builder per XML import reference id.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    public interface ICompileUnitBuilder
    {
        ICoreContext CoreContextValue { get; }

        ICoreObject CoreObjectValue { get; }

        IBlock Parent { get; }

        ICompileUnit Instance { get; }

        ICompileUnitBuilder SetProgrammingContext(string context);

        ICompileUnitBuilder SetTitle(string title);

        ICompileUnitBuilder SetUnitSubtype(UnitSubtype unitSubtype);

        ICompileUnitBuilder SetComment(string comment);

        /// <summary>
        /// ProgrammingLanguage here is the BlockHandling.DOLExternal type, chosen by the using
        /// alias in the header.
        /// </summary>
        ICompileUnitBuilder SetLanguage(ProgrammingLanguage language);

        /// <summary>
        /// SetXmlData and SetAdditionalXmlData each take a Version with their XML string, whereas
        /// SetExternalXmlData takes the string alone.
        /// </summary>
        ICompileUnitBuilder SetXmlData(string xmlString, Version dataVersion);

        ICompileUnitBuilder SetExternalXmlData(string xmlString);

        ICompileUnitBuilder SetAdditionalXmlData(string xmlString, Version additionalDataVersion);

        ICompileUnitBuilder SetInheritLibVersion(bool inheritLibVersion);
    }
}
