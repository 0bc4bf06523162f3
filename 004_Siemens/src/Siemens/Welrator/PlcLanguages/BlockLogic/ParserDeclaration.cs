using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ConstantFormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class ParserDeclaration
    {
        private StringCollection m_IdentList;
        private Dictionary<string, string>[] m_AttribKey2Values;
        private string m_Comment;
        private ParserInitInfo m_Init;
        private TypeClass m_DataType;
        private ushort m_DataTypeNum;
        private string m_UserTypeName;
        private string[] m_IdentsAT; //is only used by inout parameter declaration
        private ParserDeclaration m_Component;
        private bool m_isReferenceTo;
        private ParserDeclaration m_Next;
        private ParserDeclaration m_Last;
        private int m_LineNumber;
        private int m_CommentLineNumber;
        private S7ArrayDim m_ArrayDim;
        private RetainType m_retain = RetainType.NONE;

        internal enum RetainType
        {
            //none = none of both ( S7-1500:Retain is false)
            NONE,

            //Retain = S7-1500: Retain is true 
            RETAIN,

            DB_SPECIFIC,

            // Not retain: the callers' name of NONE.
            NONRETAIN = NONE

        }

        /// <summary>
        /// Create new Parser Declaration object
        /// </summary>
        public ParserDeclaration()
        {
            m_IdentList = new StringCollection();
        }

        public ParserDeclaration(int LineNo)
            : this()
        {
            m_LineNumber = LineNo;
        }

        internal ParserDeclaration(TypeClass type, int lineNo)
            : this(lineNo)
        {
            m_DataType = type;
        }

        internal ParserDeclaration(TypeClass type, ushort typeNum, int lineNo)
            : this(type, lineNo)
        {
            m_DataTypeNum = typeNum;
            // The numbered form remaps REFERENCE_TO and STRUCT, so this must run after m_DataType
            // is set.
            SetNumberedType();
        }

        /// <summary>
        /// Returns(or sets) Header Comment preceeding this declaraction
        /// </summary>
        public string Comment
        {
            get { return m_Comment; }
            set { m_Comment = value; }
        }
        /// <summary>
        /// Get(or sets) the Array of Identifiers Strings
        /// </summary>
        public string[] Idents
        {
            get
            {
                // Returns a copy, so changing the array does not change the stored identifiers.
                var arr = new string[m_IdentList.Count];
                m_IdentList.CopyTo(arr, 0);
                return arr;
            }
            set
            {
                // Appends rather than replaces, so assigning twice accumulates identifiers. A null
                // value makes StringCollection.AddRange throw.
                m_IdentList.AddRange(value);
            }
        }

        /// <summary>
        /// Used to store identifiers in based on clause of variable list
        /// </summary>
        public string[] IdentsAT
        {
            get { return m_IdentsAT; }
            set { m_IdentsAT = value; }
        }

        /// <summary>
        /// Set retain type of block if available
        /// </summary>
        internal RetainType Retain
        {
            get { return m_retain; }
            set { m_retain = value; }
        }

        /// <summary>
        /// Get (or set) the declared TypeClass
        /// </summary>
        public TypeClass DataType
        {
            get { return m_DataType; }
            set { m_DataType = value; }
        }
        /// <summary>
        /// Get(or sets) the Declaration TypeClass Number
        /// </summary>
        public ushort DataTypeNumber
        {
            get { return m_DataTypeNum; }
            set
            {
                m_DataTypeNum = value;
                SetNumberedType();
            }
        }

        /// <summary>
        /// Name of User Type (for TypeClass UserType)
        /// </summary>
        public string UserTypeName
        {
            get { return m_UserTypeName; }
            set { m_UserTypeName = value; }
        }

        /// <summary>
        /// Returns(or sets) the line number of this declaration
        /// </summary>
        public int LineNumber
        {
            get { return m_LineNumber; }
            set { m_LineNumber = value; }
        }
        /// <summary>
        /// Returns(or sets) the ArrayDimensions
        /// </summary>
        public S7ArrayDim ArrayDimension
        {
            get { return m_ArrayDim; }
            set { m_ArrayDim = value; }
        }
        /// <summary>
        /// Returns (or sets) the parser Declaration for this declarations's component of this declaration
        /// (This is to form structures.)
        /// </summary>
        public ParserDeclaration Component
        {
            get { return m_Component; }
            set { m_Component = value; }
        }
        /// <summary>
        /// Returns(or sets) whether this declaration is a reference to a variable of the same type
        /// </summary>
        public bool IsReferenceTo
        {
            get { return m_isReferenceTo; }
            set { m_isReferenceTo = value; }
        }
        /// <summary>
        /// Returns(or sets) the next Declaration object in the list of declarations
        /// </summary>
        public ParserDeclaration Next
        {
            get { return m_Next; }
            set
            {
                // A self-link is ignored, since it would make the walks over Next loop forever.
                if (value != this)
                {
                    m_Next = value;
                }
            }
        }

        public ParserDeclaration Last
        {
            get { return m_Last; }
            set { m_Last = value; }
        }

        /// <summary>
        /// Returns(or sets) the compile-time initialized value for this declaration
        /// </summary>
        public ParserInitInfo Init
        {
            get
            {
                // Reading this changes state: a null-pointer init on a VOID declaration becomes an
                // ANY value with zero pointer and DB number. Because DataType becomes VOID, later
                // reads skip this block.
                if (m_Init != null && m_Init.NullPointer && m_Init.DataType == TypeClass.POINTER && DataType == TypeClass.VOID)
                {
                    var any = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7Any();
                    any.syntax_id = 16;
                    any.pointer_val.Ptr = 0;
                    any.pointer_val.DbNumber = 0;
                    any.datatyp = 0;
                    m_Init.AnyVal = any;
                    m_Init.DataType = TypeClass.VOID;
                }

                return m_Init;
            }
            set { m_Init = value; }
        }
        /// <summary>
        /// Returns(or sets) the user defined attributes hash for this declaration
        /// </summary>
        public Dictionary<string, string>[] UdaHash
        {
            get { return m_AttribKey2Values; }
            set { m_AttribKey2Values = value; }
        }

        public int CommentLineNumber
        {
            get { return m_CommentLineNumber; }
            set { m_CommentLineNumber = value; }
        }

        /// <summary>
        /// Returns the identifier at the given index(or null if none exisits)
        /// </summary>
        public string GetIdent(int i)
        {
            if (i >= m_IdentList.Count) return null;
            return m_IdentList[i];
        }
        /// <summary>
        /// Returns the user defined attribute key and value for the given paraNumber and index
        /// </summary>
        /// paraNum indicates a new set of attribs for the declaration..
        /// This set of attribs can have duplicate keys so we make a new hash for each new set
        /// (This logically defines a matrix...)
        public string GetAttribKey(int paraNum, int i, out string attribVal)
        {
            attribVal = null;
            // paraNum counts from 1. Each paraNum has its own dictionary, so keys may repeat
            // across sets.
            if (m_AttribKey2Values == null || (m_AttribKey2Values.Length < paraNum) || i >= m_AttribKey2Values[paraNum - 1].Count)
                return null;
            IEnumerator<KeyValuePair<string, string>> enumer = m_AttribKey2Values[paraNum - 1].GetEnumerator();
            while (i-- >= 0)
                enumer.MoveNext();     //need to iterate to the spcified index
            attribVal = enumer.Current.Value;
            return enumer.Current.Key;
        }
        /// <summary>
        /// Adds a User defined attribute to the hash agumenting the matrix if necessary to place these attribs
        /// ( attribs are defined one set per each paraNum consequtively and each set has the same order of attribs)
        /// </summary>
        public bool AddUda(int paraNum, string key, string val)
        {
            if (m_AttribKey2Values == null)
                m_AttribKey2Values = new Dictionary<string, string>[paraNum * 2];
            if (paraNum > m_AttribKey2Values.Length) //need to increase the allocation
            {
                var tmp = new Dictionary<string, string>[paraNum * 2];
                System.Array.Copy(m_AttribKey2Values, tmp, m_AttribKey2Values.Length);
                m_AttribKey2Values = tmp;
            }
            if (m_AttribKey2Values[paraNum - 1] == null)
                m_AttribKey2Values[paraNum - 1] = new Dictionary<string, string>();
            // Within one set, the first value for a key wins and a duplicate returns false.
            if (m_AttribKey2Values[paraNum - 1].ContainsKey(key))   //attrib already exists
                return false;
            m_AttribKey2Values[paraNum - 1][key] = val;
            return true;
        }

        private static void FillSortedParserDeclarations( ref SortedList<int, ParserDeclaration> sortedDecls, ParserDeclaration decl)
        {
            while( decl != null)
            { 
                // Line number is the key, so a later declaration on an already used line is left
                // out. The first one met is kept.
                if ( !sortedDecls.ContainsKey( decl.LineNumber))
                    sortedDecls[decl.LineNumber] = decl;
                // Components are visited before Next, so struct members are sorted with their
                // parents.
                FillSortedParserDeclarations( ref sortedDecls, decl.Component);
                decl = decl.Next;
            }
        }
        
        internal static void AddCommentsAndType(ParserDeclaration[] declarations, ICiFileObj commentProvider)
        {
            SortedList<int, ParserDeclaration>  sortedDecls = new SortedList<int, ParserDeclaration>();
            for (int i = 0; i < declarations.Length; ++i)
                FillSortedParserDeclarations( ref sortedDecls, declarations[i]);

            if (sortedDecls.Values.Count == 0)
                return; //nothing to do

            // Types are fixed even when the parser has no comments.
            AddTypeFromInitInfo( sortedDecls);

            var fromParser = commentProvider.GetLastCommentList(); // gets all sorted comments saved in parser
            if (fromParser == null)
                return; //nothing to do

            //now build up a continuous string from all the parser commentitems
            // attach it to the parserdeclaration in the collection 'sortedDecls'
            int lastParserDeclarationLn = -1; //the linenumber where the last parserdeclaration started
            // Walking backwards lets lastParserDeclarationLn hold the line of the following
            // declaration. A comment belongs to a declaration if it lies on or after its line and
            // before the next declaration's line. Example: declarations at 3 and 7, comment at 5
            // goes to 3, comment at 8 goes to 7.
            for (int i = sortedDecls.Values.Count - 1; i >= 0; --i)  //walk declarations from 'end' to 'beginning'
            {
                int nextParserDeclarationLn = sortedDecls.Values[i].LineNumber;
                int lastCommentLn = 0;
                var sb = new StringBuilder(); //will have now set all the comments of the current declaration
                for (int j = 0; j < fromParser.Count; ++j)    //search the comments between the 2 declarations
                {
                    // Every item in the list must be a ParserCommentItem.
                    var comment = fromParser[j] as ParserCommentItem;
                    lastCommentLn = comment.LineNumber;
                    if (lastCommentLn >= nextParserDeclarationLn)
                    {
                        //save the comment if this is the first declaration or if it was before the preceeding declaration
                        if (lastParserDeclarationLn == -1 || lastCommentLn < lastParserDeclarationLn)
                        {
                            sb.Append(comment.Value);
                        }
                    }
                }
                sortedDecls.Values[i].Comment = sb.ToString();
                sortedDecls.Values[i].CommentLineNumber = lastCommentLn;
                lastParserDeclarationLn = nextParserDeclarationLn;
            }
        }


        internal static void AddTypeFromInitInfo( SortedList<int, ParserDeclaration> declarations)
        {
            foreach (var i in declarations)
            {
                if (i.Value.Init != null)
                {
                    var initDataType = i.Value.DataType;
                    // For a declaration with a component, the init is typed against the
                    // component's type.
                    if ( i.Value.Component != null)
                        initDataType = i.Value.Component.DataType;

                    FixTypeInInitInfo( initDataType, i.Value.Init);
                    if (i.Value.DataType == TypeClass.ARRAY)
                    {
                        // Every chained init element of an array is typed against the same element
                        // type.
                        for (var init2 = i.Value.Init.Next as ParserInitInfo;
                                 init2 != null;
                                 init2 = init2.Next as ParserInitInfo)
                        {
                            FixTypeInInitInfo(initDataType, init2);
                        }
                    }

                    if (i.Value.DataType == TypeClass.UNKNOWN)
                    //this typely only happens because the declaration wasn't done with | int a := 1; | but only with | a:= 1 |
                    {
                        //set the declaration type to the initvalue type

                        i.Value.DataType = i.Value.Init.DataType;
                        // An untyped unsigned literal is declared as BYTE.
                        if (i.Value.DataType == TypeClass.UINTEGER)
                            i.Value.DataType = TypeClass.BYTE;  
                        // Length 3 covers the quotes plus one character, e.g. 'A', which is
                        // declared as CHAR.
                        if (i.Value.DataType == TypeClass.STRING && i.Value.Init.StringVal != null &&
                              i.Value.Init.StringVal.Length == 3) //if there are single quotes
                              i.Value.DataType = TypeClass.CHAR;
                    }
                }
            }
        }

        private static void FixTypeInInitInfo(TypeClass dataType, ParserInitInfo initInfo)
        {
            // The cast is kept only if the literal keeps its signedness.
            if (dataType != initInfo.DataType)
            {
                ulong v = initInfo.Value64;
                TypeClass t = initInfo.DataType; // original type
                bool signed = ParserUtilities.IsSignedType(t);

                // don't destroy the real type given by the user
                if (ParserUtilities.CastToExpectedType(ref v, ref t, dataType)) // change constant to expected type if possible
                {

                    if (signed && ParserUtilities.IsSignedType(t) // cast type is also signed
                          || (!signed && !ParserUtilities.IsSignedType(t))) // cast type is also unsigned
                    {
                        initInfo.DataType = t;
                        initInfo.Value64 = v;
                    }
                }
            }
            // An untyped byte literal assigned to UINTEGER is widened back. A typed literal keeps
            // BYTE.
            if (dataType == TypeClass.UINTEGER && initInfo.DataType == TypeClass.BYTE
                && (initInfo.ConstantFormatFlags & ConstantFormatFlags.NUMBER_IN_TYPED_LITERAL) == 0)
            {
                initInfo.DataType = TypeClass.UINTEGER;
            }
        }

        /// <summary>
        /// Sets the declarationType correctly when it is specified using a number in the parse tree
        /// </summary>
        private void SetNumberedType()
        {
            switch (m_DataType)
            {
                case TypeClass.REFERENCE_TO:
                    m_DataType = TypeClass.DINT;
                    break;
                case TypeClass.STRUCT :
                    m_DataType = TypeClass.UDT;
                    break;
            }
        }
    }
}
