/*
 * Describes an initial value as a tagged record: DataType tells which typed slot holds the value,
 * with one property per elementary type, plus pointer, ANY, date-time and byte-string slots and a
 * raw 64-bit Value64. Values form a chain through Next, with Repeat as a count and SubChain and
 * SubChainType for nested values; text forms, symbolic constants, format settings and error flags
 * travel with each node.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    [PublicUse]
    public interface IInitInfo : IEquatable<IInitInfo>
    {
        TypeClass DataType { get; set; }

        bool BoolValue { get; set; }

        sbyte SIntValue { get; set; }

        byte USIntValue { get; set; }

        byte ByteValue { get; set; }

        char CharValue { get; set; }

        /// <summary>
        /// WordVal and UIntVal share ushort, and DwordVal, UDintVal and DwordValUntyped share uint,
        /// so a slot's type alone does not say which one is meant; DataType does.
        /// </summary>
        ushort WordVal { get; set; }

        ushort UIntVal { get; set; }

        short S7IntVal { get; set; }

        float RealVal { get; set; }

        double LRealVal { get; set; }

        long LIntVal { get; set; }

        ulong ULIntVal { get; set; }
        
        ulong LWordVal { get; set; }
        
        int DintVal { get; set; }

        uint UDintVal { get; set; }

        uint DwordVal { get; set; }

        uint DwordValUntyped { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA2111:PointersShouldNotBeVisible", Justification = "Standard Language Decision")]
        S7Pointer PointerVal { get; set; }

        S7Any AnyVal { get; set; }

        S7DateTime DateAndTimeVal { get; set; }

        S7DateLTime DateAndLTimeVal { get; set; }

        byte[] StringVal { get; set; }

        ulong Value64 { get; set; }

        IInitInfo SubChain { get; set; }

        InitInfoSubChainType SubChainType { get; set; }

        IInitInfo Next { get; set; }

        /// <summary>
        /// Repeat is a ushort, so a count above 65535 cannot be stored;
        /// RepeatSymbolicConstantString keeps the count's symbolic text.
        /// </summary>
        ushort Repeat { get; set; }

        string RepeatSymbolicConstantString { get; set; }

        string StructMemberName { get; set; }

        string ValueString { get; }

        string DisplayString(string userInput);

        IValueReader GetValueReader();

        string SymbolicConstantString { get; set; }

        Format ConstantFormat { get; set; }

        FormatFlags ConstantFormatFlags { get; set; }

        string ErrString { get; set; }

        [Browsable(false)]
        bool StrEncodingFailed { get; set; }

        [Browsable(false)]
        bool HasInvalidChar { get; set; }

        bool NullPointer { get; set; }

        NamedValueAccess NamedValueAccess { get; set; }
    }
}
