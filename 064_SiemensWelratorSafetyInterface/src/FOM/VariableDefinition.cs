/*
 * Describes one block interface variable: its name, type class, section and settings, plus an
 * optional parent, array bounds, UDT or SFB type string, multi instance block and comment.
 * Instances come only from static factories, which call private constructors that all chain into
 * one main constructor where invalid combinations are rejected. GetCreationParameters turns the
 * definition into CreationParameters, using a type string from ResolveOperandType, which checks in
 * this order: SFB type, array, multi instance, UDT, and finally the plain TypeClass name.
 * MultiInstanceBlock, CommentText and Parent throw unless the matching IsMultiInstance or Has
 * check is true, so callers must check first. Section and the comment are the only values that can
 * change after construction.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DOLExternal = global::Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a variable definition for a block interface construction.
    /// </summary>
    public class VariableDefinition : IVariableDefinition
    {
        /// <summary>
        /// Set only by the WithParent factories and exposed through Parent; it plays no part in
        /// building the type string.
        /// </summary>
        private readonly ICompileInterfaceMember m_Parent;
        /// <summary>
        /// Null means no comment; the getter throws in that case, and assigning null clears the
        /// comment again.
        /// </summary>
        private MultiLanguageString m_CommentText;
        /// <summary>
        /// Holds the raw type string, which may already carry quotes added by a factory; the main
        /// constructor allows it to be non-null only when OperandType is UDT or GUID.
        /// </summary>
        private readonly string m_UdtType;

        /// <summary>
        /// UDT only property
        /// </summary>
        private bool IsUdt => m_UdtType != null;

        /// <summary>
        /// Returns SFB type
        /// </summary>
        public string SfbType { get; }
        /// <summary>
        /// True if type is sfb
        /// </summary>
        public bool IsSfbType => SfbType != null;

        /// <summary>
        /// Changes only through ChangeSection.
        /// </summary>
        public DOLExternal.Section Section { get; private set; }
        public string Name { get; }
        public TypeClass OperandType { get; }

        /// <summary>
        /// IsMultiInstance depends only on OperandType, so for a CreateSfbMultiInstance definition
        /// (FB_OBJECT_REFERENCE, no block) this getter returns null instead of throwing.
        /// </summary>
        public IOfflineBlockBase MultiInstanceBlock
        {
            get
            {
                if (!IsMultiInstance)
                {
                    throw new InvalidOperationException("This variable definition is not a multi instance definition. Call IsMultiInstance before accessing it.");
                }
                return m_MultiInstanceBlock;
            }
        }
        public MultiLanguageString CommentText
        {
            get
            {
                if (m_CommentText == null)
                {
                    throw new InvalidOperationException($"CommentTextId for VariableDefinition {this.Name} is null, please call HasCommentTextId first");
                }
                return m_CommentText;
            }
            set
            {
                m_CommentText = value;
            }
        }
        public bool HasCommentText => m_CommentText != null;
        /// <summary>
        /// True whenever bounds were passed, for a TypeClass array and a UDT array alike.
        /// </summary>
        public bool IsArray { get; }

        #region Factories

        #region Factory for simple types

        public static IVariableDefinition Create(string name, TypeClass operandType, DOLExternal.Section section, VariableSettings settings) => new VariableDefinition(name, operandType, section, settings);
        /// <summary>
        /// A string type name always becomes a UDT type string with TypeClass.UDT; a null or empty
        /// name throws ArgumentNullException.
        /// </summary>
        public static IVariableDefinition Create(string name, string typeName, DOLExternal.Section section, VariableSettings settings) => new VariableDefinition(name, typeName, section, settings);

        #endregion

        #region Factory for arrays

        /// <summary>
        /// The bounds must be non-null and contain at least one entry, or construction throws.
        /// </summary>
        public static IVariableDefinition CreateArray(string name, TypeClass arrayType, IEnumerable<ArrayBounds> arrayBounds, DOLExternal.Section section, VariableSettings settings) => new VariableDefinition(name, arrayType, arrayBounds, section, settings);

        public static IVariableDefinition CreateArrayWithParent(string name, TypeClass arrayType, IEnumerable<ArrayBounds> arrayBounds, DOLExternal.Section section, ICompileInterfaceMember parent,
            VariableSettings settings) => new VariableDefinition(name, arrayType, arrayBounds, section, settings, parent);

        public static IVariableDefinition CreateArrayWithParent(string name, string arrayType, IEnumerable<ArrayBounds> arrayBounds, DOLExternal.Section section, ICompileInterfaceMember parent,
            VariableSettings settings) => new VariableDefinition(name, arrayType, arrayBounds, section, settings, parent);

        /// <summary>
        /// Uses the UDT name without quotes and always sets UserVisible, whereas
        /// CreateUdtWithParent adds quotes.
        /// </summary>
        public static IVariableDefinition CreateArrayOfUdt(string name, IUdt udt, IEnumerable<ArrayBounds> arrayBounds, DOLExternal.Section section)
        {
            if (udt == null) throw new ArgumentNullException(nameof(udt));

            return new VariableDefinition(name, udt.Name, arrayBounds, section, VariableSettings.UserVisible);
        }

        #endregion

        #region Factory for special types

        /// <summary>
        /// Stores "GUID" as UDT type string, so IsUdt is true; ResolveOperandType finds that it
        /// equals the TypeClass.GUID name and returns it in double quotes.
        /// </summary>
        public static IVariableDefinition CreateGuid(string name, DOLExternal.Section section, VariableSettings settings) => 
            new VariableDefinition(name, TypeClass.GUID, section, settings, udtType: "GUID", arrayBounds: null);

        /// <summary>
        /// OperandType FB_OBJECT_REFERENCE makes IsMultiInstance true without any block: the type
        /// string is the SFB type, and the multi instance step of GetCreationParameters leaves it
        /// unchanged because the block is null.
        /// </summary>
        public static IVariableDefinition CreateSfbMultiInstance(string multiInstanceName, string typeName, VariableSettings settings) => 
            new VariableDefinition(multiInstanceName, TypeClass.FB_OBJECT_REFERENCE, DOLExternal.Section.STAT, settings, sfbType: typeName);

        #endregion

        #region Factory for UDT

        public static IVariableDefinition CreateWithParent(string name, TypeClass operandType, DOLExternal.Section section, ICompileInterfaceMember parent, VariableSettings settings) => new VariableDefinition(name, operandType, section, settings, parent);

        /// <summary>
        /// The type name is stored unquoted as UDT type string, together with the parent.
        /// </summary>
        public static IVariableDefinition CreateWithParent(string name, string typeName, DOLExternal.Section section, ICompileInterfaceMember parent, VariableSettings settings) => new VariableDefinition(name, typeName, section, settings, parent);

        public static IVariableDefinition CreateUdtWithParent(string name, IUdt udt, DOLExternal.Section section, VariableSettings settings, ICompileInterfaceMember parent)
        {
            if (udt == null) throw new ArgumentNullException(nameof(udt));

            // With the added quotes the string can never equal a TypeClass name, so
            // ResolveOperandType returns it as it is.
            return new VariableDefinition(name, $"\"{udt.Name}\"", section, settings, parent);
        }

        #endregion

        #region For multi instance blocks

        /// <summary>
        /// Creates an user-hidden variable definition.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <param name="operandType">The type class of this variable definition</param>
        /// <param name="section">The block section in which this variable definition is located.</param>
        public static IVariableDefinition CreateUserHidden(string name, TypeClass operandType, DOLExternal.Section section) =>
            new VariableDefinition(name, operandType, section, VariableSettings.None);

        /// <summary>
        /// The only factory that passes a block; the block is reachable only when operandType is
        /// FB, FB_BLOCK or FB_OBJECT_REFERENCE.
        /// </summary>
        public static IVariableDefinition CreateMultiInstance(string name, IOfflineBlockBase multiInstanceBlock, TypeClass operandType, DOLExternal.Section section, VariableSettings settings) =>
            new VariableDefinition(name, operandType, section, settings, null, multiInstanceBlock);

        #endregion

        #region Factories for UDT

        public static IVariableDefinition CreateUserHiddenUdt(string name, IUdt udt, DOLExternal.Section section)
        {
            if (udt == null) throw new ArgumentNullException(nameof(udt));

            // VariableSettings.None is what these UserHidden factories use for settings.
            return new VariableDefinition(name, udt.Name, section, VariableSettings.None);
        }

        public static IVariableDefinition CreateUserHiddenArray(string name, TypeClass arrayType, IEnumerable<ArrayBounds> arrayBounds, DOLExternal.Section section) =>
            new VariableDefinition(name, arrayType, arrayBounds, section, VariableSettings.None);

        public static IVariableDefinition CreateUdt(string name, string udtType, DOLExternal.Section section, VariableSettings settings)
        {
            // Null is rejected here, and the chained constructor additionally rejects an empty
            // string.
            if (udtType == null) throw new ArgumentNullException(nameof(udtType));
            return new VariableDefinition(name, udtType, section, settings);
        }

        public static IVariableDefinition CreateUdt(string name, IUdt udt, DOLExternal.Section section, VariableSettings settings)
        {
            if (udt == null) throw new ArgumentNullException(nameof(udt));

            // Uses the UDT's AccessPath, not its Name, unquoted.
            return new VariableDefinition(name, udt.AccessPath, section, settings);
        }
        public static IVariableDefinition CreateUdtWithQuotes(string name, IUdt udt, DOLExternal.Section section, VariableSettings settings)
        {
            if (udt == null) throw new ArgumentNullException(nameof(udt));

            return new VariableDefinition(name, $"\"{udt.Name}\"", section, settings);
        }

        #endregion

        #endregion

        #region private c'tors

        /// <summary>
        /// The chained constructor runs first, so this null check runs after it; null bounds would
        /// pass there with IsArray false, and this line then throws.
        /// </summary>
        private VariableDefinition(string name, TypeClass arrayType, IEnumerable<ArrayBounds> arrayBounds, DOLExternal.Section section, VariableSettings settings, ICompileInterfaceMember parent = null) :
            this(name, arrayType, section, settings, parent, null, null, arrayBounds) 
        {
            if(arrayBounds == null) throw new ArgumentNullException(nameof(arrayBounds));
        }

        private VariableDefinition(string name, string udtType, DOLExternal.Section section, VariableSettings settings) :
            this(name, TypeClass.UDT, section, settings, null, null, udtType)
        {
            // The main constructor accepts a null udtType, so this check is what makes the UDT
            // type mandatory for this path.
            if (string.IsNullOrEmpty(udtType)) throw new ArgumentNullException(nameof(udtType));
        }

        private VariableDefinition(string name, string udtType, DOLExternal.Section section, VariableSettings settings, ICompileInterfaceMember parent) :
            this(name, TypeClass.UDT, section, settings, parent, null, udtType)
        {
            if (string.IsNullOrEmpty(udtType)) throw new ArgumentNullException(nameof(udtType));
        }

        /// <summary>
        /// Uses named arguments so that parent and multi instance block keep their null defaults.
        /// </summary>
        private VariableDefinition(string name, string udtType, IEnumerable<ArrayBounds> arrayBounds, DOLExternal.Section section, VariableSettings settings) :
            this(name, TypeClass.UDT, section, settings, udtType: udtType, arrayBounds: arrayBounds)
        {
            if (arrayBounds == null) throw new ArgumentNullException(nameof(arrayBounds));
        }

        private VariableDefinition(string name, string udtType, IEnumerable<ArrayBounds> arrayBounds, DOLExternal.Section section, VariableSettings settings, ICompileInterfaceMember parent) :
            this(name, TypeClass.UDT, section, settings, parent, null, udtType, arrayBounds)
        {
            if (arrayBounds == null) throw new ArgumentNullException(nameof(arrayBounds));
        }

        /// <summary>
        /// A ToArray snapshot taken once in the main constructor, so later changes to the caller's
        /// sequence do not affect the definition.
        /// </summary>
        private readonly ArrayBounds[] m_ArrayBounds;
        private readonly IOfflineBlockBase m_MultiInstanceBlock;

        private VariableDefinition(string name, TypeClass operandType, DOLExternal.Section section, VariableSettings settings, ICompileInterfaceMember parent = null, IOfflineBlockBase multiInstanceBlock = null,
            string udtType = null, IEnumerable<ArrayBounds> arrayBounds = null, string sfbType = null)
        {
            // Every factory path reaches this check, so no definition can exist with a null or
            // empty name.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            
            this.Settings = settings;
            this.Section = section;
            this.OperandType = operandType;
            this.Name = name;
            this.m_CommentText = null;

            // A multi instance block excludes a UDT type, parent, bounds and SFB type; all four
            // are null only in CreateMultiInstance and the simple factories.
            if ((udtType != null || parent != null || arrayBounds != null || sfbType != null) && multiInstanceBlock != null)
            {
                throw new ArgumentOutOfRangeException(nameof(multiInstanceBlock));
            }
            SfbType = sfbType;
            m_MultiInstanceBlock = multiInstanceBlock;
            m_Parent = parent;

            // GUID is allowed here because CreateGuid combines TypeClass.GUID with a UDT type
            // string.
            if (udtType != null && operandType != TypeClass.UDT && operandType != TypeClass.GUID)
            {
                throw new ArgumentOutOfRangeException(nameof(operandType));
            }
            m_UdtType = udtType;

            m_ArrayBounds = arrayBounds?.ToArray();
            this.IsArray = m_ArrayBounds != null;
            if (m_ArrayBounds != null)
            {
                // An empty bounds sequence is rejected; IsArray is already set at that point, but
                // the exception discards the object anyway.
                if(!m_ArrayBounds.Any())
                {
                    throw new ArgumentOutOfRangeException(nameof(arrayBounds));
                }
            }            
        }

        #endregion

        public bool HasParent => m_Parent != null;
        public ICompileInterfaceMember Parent
        {
            get
            {
                if (!HasParent)
                {
                    throw new InvalidOperationException("Call HasParent before accessing this property.");
                }
                return m_Parent;
            }
        }
        /// <summary>
        /// Depends only on the type class, not on whether a block was supplied.
        /// </summary>
        public bool IsMultiInstance => OperandType == TypeClass.FB ||
                                       OperandType == TypeClass.FB_BLOCK ||
                                       OperandType == TypeClass.FB_OBJECT_REFERENCE;

        public void ChangeSection(DOLExternal.Section section)
        {
            this.Section = section;
        }

        public IEnumerable<ArrayBounds> ArrayBounds => m_ArrayBounds;
        public CreationParameters GetCreationParameters()
        {
            // A new CreationParameters is built on each call, so changing the multi instance type
            // below does not affect earlier results.
            var creationParameters = new CreationParameters(this.Name, this.ResolveOperandType());

            if (IsMultiInstance)
            {
                return GetCreationParametersForMultiInstanceBlock(creationParameters);
            }
            return creationParameters;
        }

        public VariableSettings Settings { get; }

        private CreationParameters GetCreationParametersForMultiInstanceBlock(CreationParameters creationParameters)
        {
            //Coded FBs need to have quotes in the type name specified in the CreationParameters.

            var codedMultiInstanceBlock = this.MultiInstanceBlock as IFBlock;
            // Only a coded library block extension replaces the type and sets the compiler switch;
            // any other block keeps the string from ResolveOperandType.
            if (codedMultiInstanceBlock != null && codedMultiInstanceBlock.FBlockExtension is IFCodedLibraryBlock)
            {
                creationParameters.Type = ((IFCodedLibraryBlock)codedMultiInstanceBlock.FBlockExtension).OriginalNameOfInstructionParent;
                creationParameters.LibraryCompilerSwitch = "Siemens.Simatic.FPlus.FEngine";
            }

            return creationParameters;
        }

        public override string ToString()
        {
            // CommentText is read only when HasCommentText is true, and MultiInstanceBlock only
            // when IsMultiInstance is true, with ?. covering the null block of an SFB definition,
            // so ToString does not throw on these guards.
            return $"Name:{this.Name}, OperandType:{this.OperandType}, Section:{this.Section}, Comment:{(this.HasCommentText? this.CommentText: "n.a.")}, " +
                $" MultiInstance:{(this.IsMultiInstance ? (MultiInstanceBlock?.Name ?? "n.a.") : "n.a.")}, Settings:{this.Settings}";
        }

        /// <summary>
        /// Checks run in a fixed order: SFB, array, multi instance, UDT, then TypeClass name; for
        /// example a UDT array with type MyType and bounds 0..7 returns "Array[0..7] of MyType".
        /// </summary>
        private string ResolveOperandType()
        {
            if (this.IsSfbType)
            {
                return this.SfbType;
            }
            if (this.IsArray)
            {
                var arrayType = OperandType.ToString();
                // In the array path the UDT string is used as stored, without the TypeClass name
                // quoting that the scalar UDT path applies.
                if (IsUdt)
                {
                    arrayType = m_UdtType;
                }
                return this.GetArrayDefinition(arrayType, this.m_ArrayBounds);
            }

            if (IsMultiInstance)
            {
                // A library block gives its InstructionName; otherwise the block's Name is used,
                // and a null block from the SFB factory never gets here because the SFB check
                // returns first.
                var libraryBlock = (this.MultiInstanceBlock as IFBlock)?.FBlockExtension as IFLibraryBlock;
                if (libraryBlock != null)
                {
                    return libraryBlock.InstructionName;
                }
                return this.MultiInstanceBlock.Name;
            }

            if (this.IsUdt)
            {
                // For example a UDT string "guid" or "GUID" matches TypeClass.GUID ignoring case
                // and comes back as "\"GUID\"" with the stored casing, while "MyType" is returned
                // unchanged.
                if (Enum.GetNames(typeof(TypeClass)).Any(
                        typeClassName =>
                            string.Equals(typeClassName, this.m_UdtType, StringComparison.OrdinalIgnoreCase)))
                {
                    return $"\"{m_UdtType}\"";
                }
                return m_UdtType;
            }
            return this.OperandType.ToString();
        }

        /// <summary>
        /// Bounds are joined with ", " inside "Array[...]"; for example bounds 0..3 and a dynamic
        /// one with type Int give "Array[0..3, *] of Int".
        /// </summary>
        private string GetArrayDefinition(string arrayType, ArrayBounds[] arrayBounds)
        {
            var builder = new StringBuilder();
            var index = 0;
            builder.Append("Array[");
            foreach (var arrayBound in arrayBounds)
            {
                // A dynamic bound is written as "*" alone, without lower or upper values.
                if (arrayBound.IsDynamic) builder.Append("*");
                else
                {
                    builder.Append(arrayBound.LowerBound);
                    builder.Append("..");
                    builder.Append(arrayBound.UpperBound);
                }
                // The separator is skipped only after the last bound, decided by its position.
                if (++index < arrayBounds.Length) builder.Append(", ");
            }
            builder.Append("] of ");
            builder.Append(arrayType);
            return builder.ToString();
        }
    }
}
