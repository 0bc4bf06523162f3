using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    /// <summary>
    /// Tells for each optional parameter of a library call the pin (member of the called library block) that holds it and
    /// the kinds of value it may take: a constant for the communication ids, addresses and time-outs, a simple access for
    /// the acknowledgement input, a global access for the parameters passed by reference.
    /// </summary>
    internal static class OptionalParameterValueTypeMap
    {
        // A constant is restored as Long and detected as LongConstant: both are yielded, each reader takes the one it knows.
        private static readonly OptionalParameterValueType[] s_Constant = { OptionalParameterValueType.Long, OptionalParameterValueType.LongConstant };
        private static readonly OptionalParameterValueType[] s_SimpleAccess = { OptionalParameterValueType.SimpleAccess };
        private static readonly OptionalParameterValueType[] s_GlobalAccess = { OptionalParameterValueType.GlobalAccess };

        private static readonly IDictionary<OptionalParameterType, Tuple<string, OptionalParameterValueType[]>> s_Map =
            new Dictionary<OptionalParameterType, Tuple<string, OptionalParameterValueType[]>>
            {
                { OptionalParameterType.DP_DP_ID, Tuple.Create("DP_DP_ID", s_Constant) },
                { OptionalParameterType.CrcCorrection, Tuple.Create("DP_DP_ID", s_Constant) },
                { OptionalParameterType.LADDR, Tuple.Create("LADDR", s_Constant) },
                { OptionalParameterType.TIMEOUT, Tuple.Create("TIMEOUT", s_Constant) },
                { OptionalParameterType.ACK_ID, Tuple.Create("ACK_ID", s_Constant) },
                { OptionalParameterType.ACKNOWLEDGE_ID, Tuple.Create("ACK_ID", s_Constant) },
                { OptionalParameterType.ACK_IN, Tuple.Create("IN", s_SimpleAccess) },
                { OptionalParameterType.EMERGENCY_STOP, Tuple.Create("IN", s_SimpleAccess) },
                { OptionalParameterType.GlobalAccessed_CallByRef_UDT, Tuple.Create("GlobalAccessed_CallByRef_UDT", s_GlobalAccess) },
                { OptionalParameterType.SEL, Tuple.Create("SEL", s_GlobalAccess) },
                { OptionalParameterType.StaticParamterType, Tuple.Create("StaticParamterType", s_GlobalAccess) },
                { OptionalParameterType.DynamicParameterType, Tuple.Create("DynamicParameterType", s_GlobalAccess) },
            };

        private static readonly IDictionary<OptionalParameterValueType, Type> s_ValueTypes = new Dictionary<OptionalParameterValueType, Type>
        {
            { OptionalParameterValueType.Long, typeof(long) },
            { OptionalParameterValueType.LongConstant, typeof(long) },
            { OptionalParameterValueType.SimpleAccess, typeof(ISimpleAccessWrapper) },
            { OptionalParameterValueType.GlobalAccess, typeof(IIdentWrapper) },
            { OptionalParameterValueType.InterfaceAccess, typeof(IInterfaceAccessWrapper) },
        };

        /// <summary>
        /// The kinds of value the parameter may take, in the order they are tried; none for a type without a pin.
        /// </summary>
        public static IEnumerable<OptionalParameterValueType> OptionalParameterValueTypeFor(OptionalParameterType optionalParameterType)
        {
            Tuple<string, OptionalParameterValueType[]> entry;
            return s_Map.TryGetValue(optionalParameterType, out entry) ? entry.Item2 : Enumerable.Empty<OptionalParameterValueType>();
        }

        /// <summary>
        /// The types a value of the parameter is held as.
        /// </summary>
        public static IEnumerable<Type> GetPossibleTypesFor(OptionalParameterType optionalParameterType)
        {
            return OptionalParameterValueTypeFor(optionalParameterType).Select(t => s_ValueTypes[t]).Distinct();
        }

        /// <summary>
        /// The name of the library block's member that holds the parameter.
        /// </summary>
        public static string GetMemberNameOf(OptionalParameterType optionalParameterType)
        {
            Tuple<string, OptionalParameterValueType[]> entry;
            if (!s_Map.TryGetValue(optionalParameterType, out entry))
            {
                throw new ArgumentOutOfRangeException(nameof(optionalParameterType), optionalParameterType, "No member holds this optional parameter.");
            }

            return entry.Item1;
        }

        /// <summary>
        /// The optional parameter a library block's member holds (the first type naming it).
        /// </summary>
        public static OptionalParameterType GetOptionalParameterTypeFor(string memberName)
        {
            foreach (var entry in s_Map)
            {
                if (string.Equals(entry.Value.Item1, memberName, StringComparison.Ordinal))
                {
                    return entry.Key;
                }
            }

            throw new ArgumentException(string.Format("The member {0} holds no optional parameter.", memberName), nameof(memberName));
        }
    }
}
