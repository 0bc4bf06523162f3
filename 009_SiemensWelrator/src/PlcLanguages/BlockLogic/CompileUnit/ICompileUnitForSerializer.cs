using System.Globalization;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    /// <summary>
    /// Interface for the objects, which need access to BaseCompileUnit resources.
    /// </summary>
    internal interface ICompileUnitForSerializer
    {
        /// <summary>
        /// Gets the parent of the CompileUnit.
        /// </summary>
        IBlock Parent { get; }

        /// <summary>
        /// Gets the ref id of the coil, it is use during statement list writing.
        /// </summary>
        int RefID { get;}

        /// <summary>
        /// Gets the programming language of coil.
        /// </summary>
        Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage ProgrammingLanguage { get; }

        /// <summary>
        /// Gives the serializer access to the compile unit's core object, content and XML streams.
        /// </summary>
        ICoreObject CoreObject { get; }

        bool IsEmpty { get; }

        string ProgrammingContext { get; }

        ElementComments ElementComments { get; }

        /// <summary>
        /// The writer is settable so the serializer can replace it while writing.
        /// </summary>
        XmlWriter XmlWriter { get; set; }

        XmlReader XmlReader { get; }

        /// <summary>
        /// Raw XML of the compile unit, also settable.
        /// </summary>
        string Xml { get; set; }

        ICompileUnitInternal CompileUnit { get; }

        string Title { get; }

        /// <summary>
        /// Compiler used for statement list text.
        /// </summary>
        IAwlStatementCompiler GetAwlCompiler();

        /// <summary>
        /// Adds an element comment for the given culture and returns its id; trigger decides
        /// whether a change is reported.
        /// </summary>
        int AddElementComment( string elementComment, CultureInfo culture, bool trigger );
    }

    /// <summary>
    /// Interface for id provider
    /// </summary>
    internal interface IIdProvider
    {
        /// <summary>
        /// An id will be acquired
        /// </summary>
        int AcquireId();

        /// <summary>
        /// Id provider can be reinitialised
        /// </summary>
        void ReInitialise(params int[] acquiredIds);

        /// <summary>
        /// To add used Id.
        /// </summary>
        /// <param name="usedId">Used Id to be added</param>
        void AddUsedId(int usedId);
    }
}
