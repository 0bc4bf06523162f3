using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This interface is used by the client to initialize the parsing for the purpose of IEC and 
    /// PLUS language. 
    /// </summary>
    public interface IParserInternal
    {
        /// <summary>
        /// IWorkingContext to support Business Logic related APIs vs IWorkingContext ThreadSpecific DataModel support
        /// </summary>
        IWorkingContext WorkingContext { get; set; }

        /// <summary>
        /// This method will evaluate an init value string into an init value 
        /// </summary>
        /// <param name="toString">Value in String format.</param>
        /// <param name="initInfo">Output parameter providing the evaluated init value</param>    
        /// <returns>true if the evaluation was successful</returns>
        bool InitValue(string toString, out IInitInfo initInfo);

        /// <summary>
        /// This method will evaluate an init value string into an init value 
        /// </summary>
        /// <param name="valueString">Value in String format.</param>
        /// <param name="expectedType">The expected type of the init value.</param>
        /// <param name="initValue">Out parameter providing the evaluated init value</param>
        /// <param name="isgnoreTypeQualifier">If true the expected string is parsed without type qualifier (L#). If the parser fails, the method tries again with type qualifier</param>    
        /// <returns>true if the evaluation was successful</returns>
        bool InitValue(String valueString, TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier = false);

        /// <summary>
        /// Operand with optional crossreference location 
        /// </summary>
        bool Operand(String name, out IIdent ident, out Int32[] errColumns, CrossRefLocation? xrefLoc);

        /// <summary>
        /// This method will evaluate an operand string into an operand ident object
        /// </summary>
        /// <param name="name">operand string</param>
        /// <param name="ident">out parameter providing the ident object</param>
        /// <param name="errColumns">out parameter providing error columns in case of error</param>        
        /// <param name="xrefLoc">crossref information that needs to be preserved in the operand ident</param>        
        /// <returns>
        /// true if the parsing was successful and the ident has been updated accordingly
        /// Note - True does not mean the operand ident is non-null, but provides a valid operand ident Invalid tag
        /// </returns>
        bool Operand(String name, out IIdent ident, out Int32[] errColumns, CrossRefLocation? xrefLoc, TypeClass expectedType = TypeClass.Void, bool createTag = true);


        /// <summary>
        /// IdentManager instance to create operand 
        /// </summary>
        IIdentManager IdentManager { get; set; }

        /// <summary>
        /// If set, errors encountered during a parse are added to the current compileUnit
        /// </summary>
        ICompileUnit CompileUnit { get; set; }

        /// <summary>
        /// This class is used to write feedback messages in this context.
        /// </summary>
        IFeedbackContext FeedbackContext { get; set; }

        /// <summary>
        /// The DisplayStraegy being passed to the Error handeling
        /// Used to Display when FeedbackContext is <c>null</c>
        /// </summary>
        DisplayStrategy ErrorDisplayStrategy { get; set; }

        /// <summary>
        /// Event to display parsing error messages.
        /// </summary>
        event ErrReportIncremental OnError;

        /// <summary>
        /// Locks the parser for exclusive use.
        /// </summary>
        /// <returns>true if the parser could be locked</returns>
        bool Lock();

        /// <summary>
        /// Releases the lock on the parser.
        /// </summary>
        void Unlock();
    }
}
