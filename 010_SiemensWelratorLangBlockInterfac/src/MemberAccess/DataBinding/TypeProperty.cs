/*
 * Binds a member's type name to a property grid, including an empty row where a new member is
 * typed in. Writes to PropertyValue go to a delegate given through DefineSetter for the empty row,
 * or to the member otherwise, and the AT construct text sets the member's overlay flag instead of
 * a type name. After each write the start-value prompt is refreshed. GetService hands out a cached
 * IntellisenseProvider and a nested ArrayTypePropertyContainer whose two adapters hold array
 * bounds and element type text locally. The bounds adapter parses text such as "[1..10, *]" and
 * resolves named bounds as constants through an ident manager, and SetContext supplies the empty
 * row's future index and the parent that MemberContainer returns.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Mapping;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common.ChangeableState;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.DOLComponent;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;

#endregion Using

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    /// <summary>
    /// Property to Set and Get the Type Name of a <see cref="Member"/>.
    /// </summary>
    internal sealed class TypeProperty : MemberPropertyAdapter<string>, ITypePropertyAdapter
    {
        #region Fields

        /// <summary>
        /// This is an object which is responsible for slicing  a type to its DataTypes.
        /// </summary>
        private object m_TypeEditor;

        /// <summary>
        /// <see cref="IntellisenseProvider"/>
        /// </summary>
        private IntellisenseProvider m_IntellisenseProvider;

        /// <summary>
        /// The displayed <see cref="MultiLanguageString"/> for \"AT\" constand.
        /// </summary>
        public static readonly MultiLanguageString AtConstructText =
            Utilities.GetResString("AT_Constants_Type");

        /// <summary>
        /// Set only by the UiObjectView constructor, and MemberContainer falls back to its Owner
        /// when no member is bound and this is not the empty row.
        /// </summary>
        private readonly UiObjectView m_Container;

        /// <summary>
        /// Given through DefineSetter; for the empty row, typed type names go to this delegate
        /// instead of to a member.
        /// </summary>
        private Action<string> m_ValueSetter;
        /// <summary>
        /// Given through SetContext; MemberContainer returns it for the empty row when no member is
        /// bound.
        /// </summary>
        private MemberContainer m_ParentOwner;

        /// <summary>
        /// Gets the Member from one of the two possible sources (Member or ParentOwner)
        /// </summary>
        internal MemberContainer MemberContainer
        {
            get
            {
                // Fallback order: the bound member first, then the parent owner for the empty row,
                // then the view's owner.
                if (Member == null)
                {
                    if (ForEmptyRow)
                    {
                        return m_ParentOwner;
                    }
                    return m_Container.Owner;
                }
                return Member;
            }
        }

        /// <summary>
        /// Gets a flag indicating if this is used for the last (newly added member)
        /// </summary>
        internal bool ForEmptyRow { get; }

        #endregion Fields

        #region ITypePropertyAdapter implementation

        /// <summary>
        /// Holds the Index, this member would get, if the creation would succeed.
        /// </summary>
        private int m_FutureIndex = -1;
        /// <summary>
        /// Gets the Index, this member would get, if the creation would succeed. (only for the empty row)
        /// </summary>
        internal int FutureIndex
        {
            // Stays -1 until SetContext is called.
            get { return m_FutureIndex; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// <para>
        /// The PropertyAdapter is constructed relative to a instance of <see cref="Member"/>.
        /// </para>
        /// </summary>
        /// <param name="container">The <see cref="UiObjectMember"/> that is the container for the PropertyAdapter.</param>
        public TypeProperty(UiObjectMember container)
            : base(container, MemberProperty.Type, m => m.TypeDisplay, (m, v) => m.TypeName = v)
        {
        }

        /// <summary>
        /// Unlike the one-argument constructor, values are read from TypeName rather than
        /// TypeDisplay, so the raw type name is shown.
        /// </summary>
        public TypeProperty(UiObjectMember container, bool forEmptyRow)
            : base(container, MemberProperty.Type, m => m.TypeName, (m, v) => m.TypeName = v)
        {
            ForEmptyRow = forEmptyRow;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="forEmptyRow"></param>
        public TypeProperty(UiObjectView container, bool forEmptyRow)
            : base(MemberProperty.Type)
        {
            // The base receives only the property id, so no member is bound here, and
            // MemberContainer resolves through this view's owner or the parent owner.
            m_Container = container;
            ForEmptyRow = forEmptyRow;
        }

        #endregion

        #region Public API

        #region Overidden Properties

        /// <summary>
        /// Gets or sets the Type value of the property.
        /// This is a convenient way of accessing the Type value as an object.
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                // The empty row always shows an empty cell, whatever was typed into it before.
                return ForEmptyRow ? (object)string.Empty : base.PropertyValue;
            }
            set
            {
                // A value that is not a string arrives here as null through the as-cast.
                string newTypeName = Utilities.StandardizeSpecialTypeNames(value as string);

                // For the empty row no member exists yet, so the name only reaches the setter
                // delegate; if DefineSetter was never called, the name is dropped.
                if (ForEmptyRow)
                {
                    if (m_ValueSetter != null)
                        m_ValueSetter(newTypeName);
                }
                else
                {
                    // The AT text is matched case-insensitively in the current UI culture, or the
                    // simple AT name exactly. Either match turns on overlay only if the member can
                    // overlay another member; otherwise the text falls through to the base setter
                    // as an ordinary type name.
                    if ((newTypeName.Equals(AtConstructText.ToString(Thread.CurrentThread.CurrentUICulture), StringComparison.InvariantCultureIgnoreCase)
                        || newTypeName == Siemens.Welrator.Lang.BlockInterface.Common.TypeData.SimpleAtConstructName)
                        && Member.CanOverlayOtherMember())
                    {
                        // Setting of the typename to "AT" is done implicitly by making the occupied block overlapped.
                        Member.IsOverlayMember = true;
                    }
                    else
                    {
                        // Ordinary type names are stored through the base adapter's setter, which
                        // writes TypeName.
                        base.PropertyValue = newTypeName;
                    }
                }

                //Set start/default value after finishing to set the new Type
                var startValueAdapter = Container.GetAdapterByString(Siemens.Welrator.PlcLanguages.Utilities.PropertyAdapterNames.StartValue);
                // A new type can have a different default value, so the start-value adapter's
                // prompt is refreshed; this is skipped when no member is bound, as for the empty
                // row.
                if (startValueAdapter != null && Member != null)
                    startValueAdapter.PromptText = Member.DefaultValue;
            }
        }

        /// <summary>
        /// Provides the intellisense services and the container for the array properties.
        /// </summary>
        /// <param name="serviceType">requested service</param>
        /// <returns>the service or null if not provided</returns>
        public override object GetService(Type serviceType)
        {
            // A disposed member gets no services at all, not even those of the base class.
            if (!ForEmptyRow && Member != null && Member.IsDisposed)
            {
                return null;
            }

            if (serviceType == typeof(IAutoCompletionSolutionProvider)
                || serviceType == typeof(IAutoCompletionSelectedSolution))
            {
                // Autocompletion is offered for the empty row, for an unbound adapter or when the
                // type is editable. One provider is created lazily and returned for both
                // autocompletion service types.
                if (ForEmptyRow || Member == null || !ReadOnly)
                {
                    return m_IntellisenseProvider
                        ?? (m_IntellisenseProvider = new IntellisenseProvider(this, false));
                }
            }

            if (serviceType == typeof(IPropertyContainer))
            {
                // A new container is built on every request, so its lazily cached adapters and the
                // values they hold do not carry over between requests.
                return new ArrayTypePropertyContainer(this);
            }
            return base.GetService(serviceType);
        }

        /// <summary>
        /// This function is underlying assumption that base type naming always begins at first string and is special
        /// for complexed types like Arrays or Strings
        /// </summary>
        private sealed class ArrayTypeEditorState : IArrayTypeEditorState
        {
            /// <summary>
            /// Passed in from the TypeEditor getter, which always uses true.
            /// </summary>
            private readonly bool m_ArrayAllowed;

            public ArrayTypeEditorState(bool arrayAllowed)
            {
                m_ArrayAllowed = arrayAllowed;
            }

            bool IArrayTypeEditorState.UpdateEnabledState(string value)
            {
                // Enabled only when arrays are allowed and the text starts with "array", ignoring
                // case. For example, "Array[0..3] of Int" gives true and "Int" gives false.
                return m_ArrayAllowed
                    && value != null
                    && value.StartsWith("array", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Container which provides PropertyAdapter for ITypePropertyAdapter interface properties
        /// </summary>
        public sealed class ArrayTypePropertyContainer : IPropertyContainer
        {
            #region Property name definitions

            /// <summary>
            /// Name of the array bounds adapter in the interface
            /// </summary>
            public const string s_BoundsPropertyName = "Siemens.Automation.DomainServices.IBLDataType.VirtualArrayBounds";

            /// <summary>
            /// Name of the array element datatype adapter in the interface
            /// </summary>
            private const string s_ElementDataTypePropertyName = "Siemens.Automation.DomainServices.IBLDataType.VirtualArrayElementDataTypeName";
            #endregion

            /// <summary>
            /// A read-only list of exactly the two adapter names, built once by the static
            /// constructor.
            /// </summary>
            private static readonly IList<string> s_PropertyNames;

            /// <summary>
            /// Created on first lookup by the indexer and then reused for the life of this
            /// container.
            /// </summary>
            private IPropertyAdapter m_ArrayBoundsAdapter;
            private IPropertyAdapter m_ArrayElementDataTypeAdapter;

            private readonly TypeProperty m_TypeProperty;

            #region Event Handling

            public event EventHandler ObjectChanged;

            #endregion

            #region Construction

            static ArrayTypePropertyContainer()
            {
                List<string> propertyNames = new List<string> { s_BoundsPropertyName, s_ElementDataTypePropertyName };
                s_PropertyNames = propertyNames.AsReadOnly();
            }

            public ArrayTypePropertyContainer(TypeProperty typeProperty)
            {
                m_TypeProperty = typeProperty;
            }

            #endregion

            #region ITypePropertyContainer Members

            IList<string> IPropertyContainer.Properties
            {
                get { return s_PropertyNames; }
            }

            IPropertyAdapter IPropertyContainer.this[string name]
            {
                get
                {
                    // Only the two defined names resolve; any other name gives null.
                    switch (name)
                    {
                        case s_BoundsPropertyName:
                            return m_ArrayBoundsAdapter
                                ?? (m_ArrayBoundsAdapter = new ArrayBoundsAdapter(this));
                        case s_ElementDataTypePropertyName:
                            return m_ArrayElementDataTypeAdapter
                                ?? (m_ArrayElementDataTypeAdapter = new ArrayDataTypeAdapter(this));
                    }
                    return null;
                }
            }

            #endregion

            #region ArrayBounds Adapter class

            /// <summary>
            /// Proxy for ITypePropertyAdapter.ArrayBounds
            /// </summary>
            private sealed class ArrayBoundsAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
            {
                /// <summary>
                /// The parenting container
                /// </summary>
                private readonly ArrayTypePropertyContainer m_Container;

                /// <value>
                /// Gets or sets the current property value.
                /// If the value does not get match, the setter must ignore the value.
                /// </value>
                private IArrayBounds m_Value;

                /// <summary>
                /// Creates a new ArrayBoundsAdapter instance
                /// </summary>
                /// <param name="container">The parenting container</param>
                public ArrayBoundsAdapter(ArrayTypePropertyContainer container)
                {
                    // The container gives access to the owning TypeProperty's MemberContainer,
                    // which is used to resolve constants.
                    m_Container = container;
                }

                public bool Browsable { get { return true; } }

                public bool Enable { get { return true; } }

                public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

                public string PropertyName
                {
                    get { return s_BoundsPropertyName; }
                }

                public object PropertyOwner
                {
                    get { return m_Container; }
                }

                public Type PropertyType
                {
                    get { return typeof(IArrayBounds); }
                }

                public object PropertyValue
                {
                    get { return m_Value; }
                    // Stores the value after a cast to IArrayBounds, with no parsing; checking
                    // happens in ValidateValue.
                    set { m_Value = (IArrayBounds)value; }
                }

                public bool ReadOnly
                {
                    get { return false; }
                }

                public void SetValueWithoutCommand(object value)
                {
                }

                public TypeConverter TypeConverter
                {
                    // A new converter is built on each read, bound to the MemberContainer current
                    // at that moment, so named bounds resolve against it.
                    get { return new ArrayBoundsConverter(m_Container.m_TypeProperty.MemberContainer); }
                }

                public object TypeEditor
                {
                    get { return null; }
                }

                public object GetService(Type serviceType)
                {
                    if (serviceType == typeof(IPropertyValidateValue))
                    {
                        return this;
                    }
                    return null;
                }

                /// <summary>
                /// Runs the input through the converter. It succeeds only for bounds whose lower
                /// and upper arrays have the same, non-zero length and where each upper bound is at
                /// least its lower bound. For example, "[5..1]" parses, but IsValid is false, so
                /// the error is reported.
                /// </summary>
                bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
                {
                    if (errorInfo == null)
                    {
                        throw new ArgumentNullException("errorInfo");
                    }

                    object result = TypeConverter.ConvertFrom(typeContext, cultureInfo, inputValue);

                    IArrayBounds arrayBounds = result as IArrayBounds;
                    if ((arrayBounds != null) && arrayBounds.IsValid == true)
                    {
                        return true;
                    }

                    // On failure the error state is set to Illegal and the method returns false.
                    errorInfo.ErrorState = ErrorState.Illegal;
                    // The error text is a MultiLanguageString built from the resource key with
                    // Int32.MinValue and Int32.MaxValue as arguments, rendered in the current UI
                    // culture.
                    errorInfo.ErrorDescription = new MultiLanguageString(
                        "MsgTypeDimensionInvalid", Int32.MinValue, Int32.MaxValue).ToString(Thread.CurrentThread.CurrentUICulture);
                    return false;
                }

                #region enclosed types
                private sealed class ArrayBoundsConverter : TypeConverter
                {
                    private readonly MemberContainer m_MemberContainer;

                    public ArrayBoundsConverter(MemberContainer memberContainer)
                    {
                        m_MemberContainer = memberContainer;
                    }

                    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
                    {
                        return typeof(string).IsAssignableFrom(sourceType)
                            || typeof(IArrayBounds).IsAssignableFrom(sourceType);
                    }

                    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
                    {
                        return destinationType == typeof(string)
                            || destinationType == typeof(IArrayBounds);
                    }

                    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
                    {
                        // Bounds that are already parsed pass through unchanged.
                        if (value is IArrayBounds)
                        {
                            return value;
                        }

                        string strVal = value as string;
                        if (strVal == null)
                        {
                            // Input that is neither a string nor bounds converts to null, which
                            // ValidateValue reports as illegal.
                            return null;
                        }
                        ArrayBounds arrayBounds;
                        // A parse failure yields null instead of an exception.
                        return ArrayBounds.TryParse(m_MemberContainer, strVal, out arrayBounds) ? arrayBounds : null;
                    }

                    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
                    {
                        IArrayBounds val = value as IArrayBounds;
                        if (val != null)
                        {
                            if (destinationType == typeof(string))
                            {
                                return ConvertToString(val);
                            }
                            else if (destinationType == typeof(IArrayBounds))
                            {
                                return val;
                            }
                        }

                        // Null, unknown objects or other target types all give null.
                        return null;
                    }

                    private static string ConvertToString(IArrayBounds arrayBounds)
                    {
                        return arrayBounds.ToString();
                    }

                    private sealed class ArrayBounds : IArrayBounds
                    {
                        public int[] LowerBounds { get; set; }
                        public int[] UpperBounds { get; set; }
                        /// <summary>
                        /// Holds the text after trimming and bracket removal, which ToString
                        /// returns; so " [ 1..3 ] " comes back as "1..3".
                        /// </summary>
                        private readonly string m_ArrayBounds;

                        /// <summary>
                        /// An asterisk dimension is stored as 0..0, so it passes the check below.
                        /// </summary>
                        private static bool CheckForValidBounds(int[] lowerBounds, int[] upperBounds)
                        {
                            // Check in general
                            if (upperBounds == null || lowerBounds == null ||
                                upperBounds.Length != lowerBounds.Length ||
                                upperBounds.Length == 0)
                            {
                                // Should never happen
                                return false;
                            }

                            // Equal bounds are allowed, so 2..2 is a valid one-element dimension.
                            for (int dim = 0; dim < upperBounds.Length; ++dim)
                            {
                                // Check if bounds exceeds range or is to small
                                if (upperBounds[dim] < lowerBounds[dim])
                                {
                                    return false;
                                }
                            }

                            return true;
                        }

                        /// <summary>
                        /// For example, " [1..3, *] " is trimmed to "[1..3, *]", stripped to "1..3,
                        /// *" and split into "1..3", which gives lower 1 and upper 3, and " *",
                        /// which gives 0 and 0. The result has two dimensions. TrimStart and
                        /// TrimEnd remove every leading '[' and trailing ']', not just one each.
                        /// </summary>
                        public static bool TryParse(IMemberContainer memberContainer, string strVal, out ArrayBounds arrayBounds)
                        {
                            arrayBounds = null;

                            // Null or empty text, whitespace-only text and text made only of
                            // brackets all fail.
                            if (string.IsNullOrEmpty(strVal))
                            {
                                return false;
                            }

                            // Remove leading and trailing white spaces
                            strVal = strVal.Trim();
                            if (string.IsNullOrEmpty(strVal))
                            {
                                return false;
                            }

                            // Remove [ and ] symbols
                            strVal = strVal.TrimStart(new char[] { '[' });
                            strVal = strVal.TrimEnd(new char[] { ']' });

                            // Remove white spaces if any
                            strVal = strVal.Trim();
                            if (string.IsNullOrEmpty(strVal))
                            {
                                return false;
                            }

                            // split array bounds at comma delimiters
                            string[] dims = strVal.Split(new char[] { ',' });

                            int[] lowerBounds = new int[dims.Length];
                            int[] upperBounds = new int[dims.Length];
                            int dim = 0;
                            foreach (string dimension in dims)
                            {
                                // Unbounded dimensions are specified by an asterisk
                                if (dimension.Trim().Equals("*"))
                                {
                                    lowerBounds[dim] = upperBounds[dim] = 0;
                                }
                                else
                                {
                                    // Split up range expressions into start and end value
                                    string[] bounds = dimension.Split(new string[] { ".." }, StringSplitOptions.None);
                                    // A dimension without exactly one ".." fails the whole parse;
                                    // "5" and "1..2..3" are examples.
                                    if (bounds.Length != 2)
                                    {
                                        return false;
                                    }

                                    string lowerBound = bounds[0].Trim();
                                    string upperBound = bounds[1].Trim();

                                    // For the lower bound take min int value if string could neither be parsed nor resolved as constant
                                    if (!Int32.TryParse(lowerBound, out lowerBounds[dim])
                                        && !TryGetConstantValue(memberContainer, lowerBound, out lowerBounds[dim]))
                                    {
                                        // A lower bound that is neither a number nor a resolvable
                                        // constant becomes Int32.MinValue, so "x..3" still parses
                                        // and, since MinValue is at most 3, also validates.
                                        lowerBounds[dim] = Int32.MinValue;
                                    }

                                    // For the upper bound take max int value if string could neither be parsed nor resolved as constant
                                    if (!Int32.TryParse(upperBound, out upperBounds[dim])
                                        && !TryGetConstantValue(memberContainer, upperBound, out upperBounds[dim]))
                                    {
                                        // An unresolvable upper bound likewise becomes
                                        // Int32.MaxValue, leaving the range open at the top.
                                        upperBounds[dim] = Int32.MaxValue;
                                    }
                                }
                                dim++;
                            }

                            // The text kept for ToString is the trimmed, bracket-free form, not
                            // the caller's input.
                            arrayBounds = new ArrayBounds(lowerBounds, upperBounds, strVal);
                            return true;
                        }

                        private static bool TryGetConstantValue(IMemberContainer memberContainer, string constantName, out int constantValue)
                        {
                            // An empty name resolves to nothing and sets the output to 0.
                            if (string.IsNullOrEmpty(constantName))
                            {
                                constantValue = 0;
                                return false;
                            }

                            // try to get integer constant
                            bool onSuccess = false;

                            // remove the quotation of symbol
                            constantName = constantName.ParseIdentInfo().IdentName;

                            // The declaration is found from the member container's view; the ident
                            // manager registered on it is disposed by the using block.
                            IDeclaration declaration = Utilities.GetDeclaration(memberContainer.MemberView);
                            using (var identManager = declaration.RegisterIdentManager())
                            {
                                // The name is looked up as an ident in the DB name-field scope.
                                // Only a normalized value that parses as an Int32 counts as
                                // success, and any other value returns false.
                                IIdent ident = identManager.IdentFactory.CreateIdent(null, constantName, OperandScope.Scope_DB_NAME_FIELD, AccessModifier.None);
                                if (Int32.TryParse(ident.GetNormalizedIntegerValue(), out constantValue))
                                {
                                    onSuccess = true;
                                }

                                // free the memory of ident
                                ident.DeleteReference();
                            }
                            // The result is true only when the constant resolved to an integer.
                            return onSuccess;
                        }

                        /// <summary>
                        /// Multiplies the per-dimension sizes, upper minus lower plus one. For
                        /// example, [1..3, 0..4] gives 3 * 5 = 15, and an asterisk dimension
                        /// contributes 1.
                        /// </summary>
                        private static int CalculateCount(int[] lowerBounds, int[] upperBounds)
                        {
                            int result = 0;
                            if (upperBounds.Length != 0)
                            {
                                result = upperBounds[0] - lowerBounds[0] + 1;
                            }
                            for (int dim = 1; dim < upperBounds.Length; ++dim)
                            {
                                result = result * (upperBounds[dim] - lowerBounds[dim] + 1);
                            }

                            return result;
                        }
                        #region Interface implementations
                        int IArrayBounds.Count
                        {
                            // -1 marks invalid bounds, so callers can tell them apart from a real
                            // count.
                            get { return IsValid ? CalculateCount(LowerBounds, UpperBounds) : -1; }
                        }

                        int IArrayBounds.Dimension
                        {
                            // The number of dimensions, or -1 when the bounds are invalid.
                            get { return IsValid ? UpperBounds.Length : -1; }
                        }

                        public bool IsValid
                        {
                            get { return CheckForValidBounds(LowerBounds, UpperBounds); }
                        }

                        TypeConverter IArrayBounds.TypeConverter
                        {
                            get { return null; }
                        }
                        #endregion Interface Implementations
                        private ArrayBounds(int[] lowerBounds, int[] upperBounds, string arrayBounds)
                        {
                            LowerBounds = lowerBounds;
                            UpperBounds = upperBounds;
                            m_ArrayBounds = arrayBounds;
                        }
                        /// <summary>
                        /// Returns the stored text instead of rebuilding it from the numbers, so a
                        /// constant name such as "N" is kept as written.
                        /// </summary>
                        public override string ToString()
                        {
                            return m_ArrayBounds;
                        }
                    }
                }
                #endregion enclosed types
            }

            #endregion ArrayBounds Adapter class

            #region ArrayElementDataType Adapter class

            /// <summary>
            /// Proxy for RowDataObject.ArrayElementDataType
            /// </summary>
            private sealed class ArrayDataTypeAdapter : IPropertyAdapter, IServiceProvider
            {
                #region Fields

                /// <summary>
                /// Instance of <see cref="IntellisenseProvider"/>
                /// </summary>
                private IAutoCompletionSolutionProvider m_IntellisenseProvider;

                /// <summary>
                /// The parenting container
                /// </summary>
                private readonly ArrayTypePropertyContainer m_Container;

                /// <value>
                /// Holds the PropertyValue
                /// </value>
                private string m_Value = String.Empty;

                #endregion Fields

                #region Construction

                public ArrayDataTypeAdapter(ArrayTypePropertyContainer container)
                {
                    m_Container = container;
                }

                #endregion Construction

                #region IPropertyAdapter Members

                public bool Browsable { get { return true; } }

                public bool Enable { get { return true; } }

                public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

                public string PropertyName
                {
                    get { return s_ElementDataTypePropertyName; }
                }

                public object PropertyOwner
                {
                    get { return m_Container; }
                }

                public Type PropertyType
                {
                    get { return typeof(string); }
                }

                public object PropertyValue
                {
                    get { return m_Value; }
                    // Stores the value after a cast to string, with no checking; the initial value
                    // is an empty string.
                    set { m_Value = (string)value; }
                }

                public bool ReadOnly
                {
                    get { return false; }
                }

                public void SetValueWithoutCommand(object value)
                {
                }

                public TypeConverter TypeConverter
                {
                    // A new StringConverter is built on each read.
                    get { return new StringConverter(); }
                }

                public object TypeEditor
                {
                    get { return null; }
                }

                #endregion IPropertyAdapter Members

                /// <summary>
                /// Provides the intellisense services for the array element data type.
                /// </summary>
                /// <param name="serviceType">requested service</param>
                /// <returns>the intellisense object or null if not provided</returns>
                public object GetService(Type serviceType)
                {
                    // Both autocompletion service types are answered by the same cached provider
                    // object.
                    if (serviceType == typeof(IAutoCompletionSolutionProvider))
                    {
                        return GetOrCreateIntellisenseObject();
                    }
                    if (serviceType == typeof(IAutoCompletionSelectedSolution))
                    {
                        return GetOrCreateIntellisenseObject();
                    }
                    return null;
                }

                #region private members
                /// <summary>
                /// Gets <see cref="IAutoCompletionSolutionProvider"/> and <see cref="IAutoCompletionSelectedSolution"/> instance or null if not provided.
                /// </summary>
                private object GetOrCreateIntellisenseObject()
                {
                    // ReadOnly is always false here, so the provider is created once the owning
                    // TypeProperty is known, with true as the second argument. If the container or
                    // its TypeProperty is null, the field stays null and null is returned.
                    if (!ReadOnly)
                    {
                        if (m_IntellisenseProvider is null)
                        {
                            if (m_Container?.m_TypeProperty != null)
                            {
                                m_IntellisenseProvider = new IntellisenseProvider(m_Container.m_TypeProperty, true);
                            }
                        }
                        return m_IntellisenseProvider;
                    }
                    return null;
                }
                #endregion private members
            }

            #endregion ArrayElementDataType Adapter class
        }
        #endregion Overidden Properties

        #region private members

        /// <summary>
        /// Allows Accessing the Type editor containing all available data types
        /// </summary>
        public override object TypeEditor
        {
            get
            {
                // Built lazily once and then cached. It is skipped under unit tests and for member
                // types without array dimensions, so those get null unless an earlier read already
                // built the editor.
                if (m_TypeEditor == null
                    && BlockInterfaceContext.NUnitTest == false
                    && Member.TypeDataPrivate.GetArrayDimensions() != null)
                {
                    // Looked up through the declaration's service locator; the editor state passes
                    // true, so array input can be enabled.
                    IDataTypeService dataTypeService = Member.Declaration.DlcLocater.GetCommonService<IElementaryDataTypeService>();
                    m_TypeEditor = dataTypeService.GetArrayInputTypeEditor(new ArrayTypeEditorState(true));
                }

                return m_TypeEditor;
            }
        }

        void ITypePropertyAdapter.DefineSetter(Action<string> valueSetter)
        {
            // A later call replaces the earlier delegate.
            m_ValueSetter = valueSetter;
        }

        void ITypePropertyAdapter.SetContext(int index, IMemberContainer parentOwner)
        {
            // Read back through FutureIndex; it stays -1 until this is called.
            this.m_FutureIndex = index;
            // The parent must actually be a MemberContainer, or the cast throws.
            m_ParentOwner = (MemberContainer)parentOwner;
        }
        #endregion private members

        #endregion Public API
    }
}
