using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Language.Entity;
using _TypeDataImpl = Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    /// <summary>
    /// Responsible for creating TD Objects.
    /// </summary>
    internal interface ITypeDataFactory
    {
        /// <summary>
        /// There is one <see cref="_TypeDataImpl.TDInvalid"/> instance per declaration.
        /// </summary>
        ITypeDataPrivate InvalidType
        {
            // Shared per declaration, so compare to it rather than build a new invalid type.
            get;
        }

        /// <summary>
        /// Provides an <see cref="ITypeDataPrivate"/> for the pseudo data type 'SECTION'.
        /// </summary>
        ITypeDataPrivate SectionType
        {
            get;
        }

        /// <summary>
        /// Provides an <see cref="ITypeDataPrivate"/> for the unsupported ramdom access data type 'BOOLEAN BYTE'.
        /// </summary>
        ITypeDataPrivate ByteBoolType
        {
            // Kept so that this unsupported type can still be represented.
            get;
        }

        /// <summary>
        /// Creates the type data from the RID Information.
        /// </summary>
        ITypeDataPrivate CreateFromRid(MemberContext context, string displayName, RId2 rid);

        /// <summary>
        /// Creates the type data from the RID Information.
        /// </summary>
        ITypeDataPrivate CreateFromRid(MemberContext context, string displayName, RId2 rid, byte arrayOfDtStructIndex, LibBlockRef libRef, bool saoBlock, ILine line = null, bool isNamedValueType = false);

        /// <summary>
        /// Creates the type data from the given declaration
        /// </summary>
        ITypeDataPrivate CreateFromDeclaration(IDeclaration decl, MemberContext context);

        /// <summary>
        /// Tries to create <see cref="ITypeDataPrivate"/>
        /// </summary>
        /// <param name="context">Declaration context (maybe null for a direct call of the plc language compiler)</param>
        /// <param name="root">also call this function with declaration=root</param>
        ITypeDataPrivate CreateFromRoot(MemberContext context, IXmlPartRoot root);

        /// <summary>
        /// Creates a <see cref="TD_BoolFlags"/> instance for the given parameters.
        /// </summary>
        /// <returns>The result is TDInvalid when the parameters are invalid</returns>
        ITypeDataPrivate CreateBoolType(ITypeDataPrivate td);

        /// <summary>
        /// Creates a classic string array
        /// </summary>
        ITypeDataPrivate CreateClassicStringArray(ITypeDataPrivate td);

        /// <summary>
        /// Create the Typedata from the state of the xml.
        /// </summary>
        /// <param name="displayName">Base name of the member</param>
        /// <param name="pastedConstants">constants pasted together with the line</param>
        ITypeDataPrivate Create(MemberContext context, string displayName, LibBlockRef libRef = null, ILine line = null,
            bool createUsages = false, IDictionary<string, string> pastedConstants = null);

        /// <summary>
        /// Creates a new named value type with the base type typeData but with a new base type not based on an old named value type unit.
        /// </summary>
        /// <param name="typeData">typeData that will be used as a the based type of a new named value type</param>
        ITypeDataPrivate UpdateNamedValueTypeBaseType(ITypeDataPrivate typeData, TypeClass newBaseType, MemberContext context);

        /// <summary>
        /// Wraps an external type as type data in the given context.
        /// </summary>
        ITypeDataPrivate CreateExternalTypeData(MemberContext context, _TypeDataImpl.ExternalType dt);

        /// <summary>
        /// Builds type data that stands for an error, keeping the display name so the member stays
        /// visible.
        /// </summary>
        ITypeDataPrivate CreateTypeDataForError(string errorMsg, string displayName); 
        /// <summary>
        /// On false, td does not hold a resolved library type.
        /// </summary>
        bool TryResolveLibBlock(MemberContext context, string typeName, out ITypeDataPrivate td);
    }
}
