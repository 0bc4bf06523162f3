/*
 * Defines the data of one call inside a block: the callee, an optional instance block with its UId
 * or an indirect-call reference, EN/ENO pin flags and the parameter count. Per-parameter data is
 * reached through methods that take a parameter number. Formal members describe the callee's
 * declaration (symbol, section, type, comment, property), and actual members describe what the
 * call passes (reference, operand text, comments, properties). A group of setters is marked for
 * compiler use, and ParseActualXml reads actual-parameter data from an XmlReader.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    [PublicUse]
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "Siemens.Simatic.Lang.Platform.DOLExternal.ConstantValueHandling.Format@")]
    public interface ICallInfo
    {
        
        //=========================== INFORMATION ==============================//
         
        bool ENConnected { get; set; }

        /// <summary>
        /// HasEN and HasENO below are separate settable flags, so a pin's presence and its
        /// connection state are kept apart.
        /// </summary>
        bool ENOConnected { get; set; }

        /// <summary>
        /// Browsable(false) hides this member, and every other member marked the same way, from
        /// property grids that read component attributes.
        /// </summary>
        [Browsable(false)]
        bool HasEN { get; set; }

        [Browsable(false)]
        bool HasENO { get; set; }

        /// <summary>
        /// HasInstance has no setter, so whether an instance exists is reported by the
        /// implementation, not assigned beside IDB.
        /// </summary>
        [Browsable(false)]
        bool HasInstance { get; }

        IIdent Callee { get; set; }

        IIdent IDB { get; set; }

        int IDB_UId { get; set; }


        [Browsable(false)]
        IReference IndirectCallIdent { get; set; }

        /// <summary>
        /// Return number of paramters.
        /// </summary>
        [Browsable(false)]
        int ParaNum { get; set; }

        [Browsable(false)]
        string Xml { get; set;}

        /// <summary>
        /// Returns undefined if not a call to a FB/FC/SFB/SFC or error occurred.
        /// </summary>
        [Browsable(false)]
        IBlockInterfaceInfo BlockInterfaceInfo { get; set; }


        /// <summary>
        /// Returns undefined if not a call to an Instruction or errors occurred.
        /// </summary>
        [Browsable(false)]
        IInstruction GenericInterface { get; set; }

        /// <summary>
        /// Read-only array; UpdateLibraryParameterExpanded, the last member, is the call named for
        /// refreshing it.
        /// </summary>
        ILibraryParameterInfo[] LibraryParameterExpanded { get; }

        /// <summary>
        /// The three template dictionaries are keyed by string and map to a type, a count and an
        /// operation text; they have setters, so each can be replaced as a whole.
        /// </summary>
        [Browsable(false)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        IDictionary<string, ISplSwType> TemplateType { get; set; }

        [Browsable(false)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        IDictionary<string, int> TemplateCardinality { get; set; }

        [Browsable(false)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        IDictionary<string, string> TemplateOperation { get; set; }

        [Browsable(false)]
        string TemplateCompiler { get; set; }

        [Browsable(false)]
        ICompileUnit CompileUnit { get; set; }

        [Browsable(false)]
        int UId { get; set; }

        [Browsable(false)]
        TokenProperty Valid { get; set; }

        [Browsable(false)]
        bool IsSpecialCallInfo { get; set; }

        [Browsable(false)]
        bool IsCompile { get; }

        [Browsable(false)]
        ProgrammingLanguage ProgrammingLanguage { get; }

        /// <summary>
        /// Returns an array for a single parameter number, so one actual parameter can map to
        /// several dictionary ids.
        /// </summary>
        [Browsable(false)]
        int[] GetActParaDictIDs(int num);

        int GetUId(int num);

        //================================ FORMAL ==================================//

        string GetFormalParaSymbol(int num);

        /// <summary>
        /// Every Get...(int num) member takes the same parameter number; ParaNum gives how many
        /// parameters there are.
        /// </summary>
        string GetFormalParaCommentString(int num);

        Section GetFormalSection(int num);

        string GetFormalSectionString(int num);

        ISplSwType GetFormalSWType(int num);

        ITypeInfo GetFormalTypeInfo(int num);

        //
        // only required for LibCall & IECBlockCall
        //

        IReference GetActPara(int num);

        /// <summary>
        /// SetActPara, SetActParaOperandString and SetActParaComment return bool, so a caller must
        /// check the result rather than assume the value was stored.
        /// </summary>
        bool SetActPara(int num, IReference parameter);

        /// <summary>
        /// Word [abs]Name from address
        /// i.e. "I 0.0", "L 6.3", "SObjectIn[AR2,P#100.3]", "P#M10.3", "P#FB100.DBX3.7", "#sObjectOut.byValue"
        /// </summary>
        /// <param name="num"></param>
        /// <returns>returns null on error</returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
        string GetActParaOperandString(int num);

        /// <summary>
        /// Absolute form of the operand text, beside the symbolic form that GetActParaOperandString
        /// returns.
        /// </summary>
        string GetActParaAbsOperandString (int num);      // only requested by CuX_Check
        
        TokenProperty GetFormalProperty(int num);

        //
        // only required for LadCall & CuXCall
        //
        bool SetActParaOperandString(int num, string parameter);

        //
        // only required for IECBlockCall
        //
        bool GetActParaBoolIn(int num);

        ICommentItem[] GetActParaComment(int num);

        /// <summary>
        /// Takes one ICommentItem, while GetActParaComment returns an array of them.
        /// </summary>
        bool SetActParaComment( int num, ICommentItem commentItem );

        //
        // call from the compiler   (internal)
        //
        void SetActParaProperty(int paraNum, TokenProperty actProperty);
        /// <summary>
        /// These compiler-side setters address parameters by paraNum, the same numbering the
        /// getters take as num.
        /// </summary>
        void SetFormalProperty(int paraNum, TokenProperty formalProperty);
        void SetFormalUId ( int paraNum , int uid);

        //
        // call from the compiler-interface  (internal)
        //

        bool ParseActualXml(XmlReader Reader);

        void UpdateLibraryParameterExpanded();
    }
}
