/*
 * Holds a member's data as copied for copy and paste: name, type and default value, display value,
 * section, accessibility and remanence strings, HMI and user flags, and comments, UDAs and
 * constants keyed by string. Parent and Children link the copies into a tree. Its property set
 * largely mirrors IMemberStructureData, with IsArray, IsStruct and IsExternal added as flags.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste
{
    public interface IMemberCopyData : IServiceProvider
    {
        object MemberId { get; }

        BlockContextInfo Context { get; }

        string Name { get; }

        string TypeName { get; }

        string TypeDefaultValue { get; }

        string DisplayValue { get; }

        bool IsSection { get; }

        bool IsBase { get; }

        bool IsSetPoint { get; }

        bool IsArray { get; }

        bool IsStruct { get; }

        bool IsExternal { get; }

        string Section { get; }

        string Accessiblity { get; }

        string Remanence { get; }

        IDictionary<string, string> Comments { get; }

        IDictionary<string, string> UDAs { get; }

        bool IsHmiReadOnly { get; }

        bool IsHmiAccessible { get; }

        bool IsHmiVisible { get; }

        bool IsOverlayMember { get; }

        object OverlayOfMember { get; }

        IEnumerable<IMemberCopyData> Children { get; }

        IMemberCopyData Parent { get; }

        IList<int> LastIndex { get; }

        bool IsFirstLevelMember { get; }

        string AdditionalTypeInfo { get; }

        IDictionary<string, string> Constants { get; }

        uint LocalId { get; }

        bool IsUserReadOnly { get; }
    }
}
