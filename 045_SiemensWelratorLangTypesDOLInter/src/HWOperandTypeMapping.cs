using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    // ================================================================================================================
    /// <summary>
    ///   Maps the hardware dependent operand types to the corresponding base types.
    /// </summary>
    public static class HWOperandTypeMapping
    {
        #region Private Data Members

        //---------------------------------------------------------------------------------------------------
        private static readonly IDictionary<TypeClass, TypeClass> s_HwTypeInheritanceTree =
            new Dictionary<TypeClass, TypeClass> {
                                                     {TypeClass.Tech_Object, TypeClass.DWord},
                                                     {TypeClass.Tech_Handle, TypeClass.DWord},
                                                     {TypeClass.Tech_Axis, TypeClass.Tech_Object},
                                                     {TypeClass.Tech_Encoder, TypeClass.Tech_Object},
                                                     {TypeClass.Tech_Cam, TypeClass.Tech_Object},
                                                     {TypeClass.Tech_Pid, TypeClass.Tech_Object},
                                                     {TypeClass.Tech_Counter, TypeClass.Tech_Object},
                                                     {TypeClass.Tech_Measure, TypeClass.Tech_Object},
                                                     {TypeClass.Tech_Output, TypeClass.Tech_Object},
                                                     {TypeClass.Aom_Ident, TypeClass.DWord},
                                                     {TypeClass.Event_Any, TypeClass.Aom_Ident},
                                                     {TypeClass.Event_Att, TypeClass.Event_Any},
                                                     {TypeClass.Event_HwInt, TypeClass.Event_Att},
                                                     {TypeClass.Event_Diag, TypeClass.Event_Att},
                                                     {TypeClass.Conn_R_Id, TypeClass.DWord},
                                                     {TypeClass.Hw_Address, TypeClass.DWord},
                                                     {TypeClass.Aom_Aid, TypeClass.Aom_Ident},
                                                     {TypeClass.Aom_Link, TypeClass.Aom_Ident},
                                                     {TypeClass.Hw_TimeStamp, TypeClass.LInt},
                                                     {TypeClass.Hw_Any, TypeClass.UInt},
                                                     {TypeClass.Hw_IoSystem, TypeClass.Hw_Any},
                                                     {TypeClass.Hw_Io, TypeClass.Hw_Any},
                                                     {TypeClass.Hw_Module, TypeClass.Hw_Io},
                                                     {TypeClass.Hw_SubModule, TypeClass.Hw_Io},
                                                     {TypeClass.Hw_Device, TypeClass.Hw_Any},
                                                     {TypeClass.Hw_DpSlave, TypeClass.Hw_Device},
                                                     {TypeClass.Hw_Hsc, TypeClass.Hw_SubModule},
                                                     {TypeClass.Hw_Pwm, TypeClass.Hw_SubModule},
                                                     {TypeClass.Hw_Pto, TypeClass.Hw_SubModule},
                                                     {TypeClass.Hw_Interface, TypeClass.Hw_SubModule},
                                                     {TypeClass.Hw_DpMaster, TypeClass.Hw_Interface},
                                                     {TypeClass.Hw_IoController, TypeClass.Hw_Interface},
                                                     {TypeClass.OB_Any, TypeClass.Int},
                                                     {TypeClass.OB_Delay, TypeClass.OB_Any},
                                                     {TypeClass.OB_Tod, TypeClass.OB_Any},
                                                     {TypeClass.OB_Cyclic, TypeClass.OB_Any},
                                                     {TypeClass.OB_Att, TypeClass.OB_Any},
                                                     {TypeClass.OB_Pcycle, TypeClass.OB_Any},
                                                     {TypeClass.OB_HwInt, TypeClass.OB_Att},
                                                     {TypeClass.OB_Diag, TypeClass.OB_Att},
                                                     {TypeClass.OB_TimeError, TypeClass.OB_Any},
                                                     {TypeClass.OB_Startup, TypeClass.OB_Any},
                                                     {TypeClass.OB_Serv, TypeClass.OB_Any},
                                                     {TypeClass.Conn_Any, TypeClass.Word},
                                                     {TypeClass.Conn_Prg, TypeClass.Conn_Any},
                                                     {TypeClass.Conn_Ouc, TypeClass.Conn_Any},
                                                     {TypeClass.Pip, TypeClass.DWord},
                                                     {TypeClass.Hw_IePort, TypeClass.Hw_SubModule},
                                                     {TypeClass.Port, TypeClass.UInt},
                                                     {TypeClass.Rtm, TypeClass.UInt},
                                                     {TypeClass.Any_Parameter, TypeClass.Any},
                                                     {TypeClass.Db_Any, TypeClass.UInt},
                                                     {TypeClass.Db_Www, TypeClass.Db_Any},
                                                     {TypeClass.Db_Dyn, TypeClass.Db_Any},
                                                     {TypeClass.Hw_StatusByte, TypeClass.Byte},
                                                     {TypeClass.Hw_DiagInfo, TypeClass.UDInt},
                                                     {TypeClass.Hw_Slot, TypeClass.Byte},
                                                     {TypeClass.Hw_CounterValue, TypeClass.DInt},
                                                     {TypeClass.Hw_ErrorCode, TypeClass.UDInt},
                                                     {TypeClass.Hw_Flags, TypeClass.DWord},
                                                     {TypeClass.Hw_Channel, TypeClass.Byte}
                                                 };

        #endregion
        //---------------------------------------------------------------------------------------------------

        /// <summary>
        ///   Maps the type and returns its base type
        ///   <example>Returns DWord for "DWord"</example>
        ///   <example>Returns UInt for "Hw_SubModule"</example>
        ///   <example>Returns Int for "OB_Att"</example>
        /// </summary>
        /// <param name="hwType"></param>
        /// <returns></returns>
        public static TypeClass HWTypeToBaseType( this TypeClass hwType )
        {
            // Walks the parent chain until a type has no entry; a type that is not a key comes
            // back unchanged. The tree must stay acyclic or this loop never ends.
            TypeClass baseType;
            while (s_HwTypeInheritanceTree.TryGetValue( hwType, out baseType ))
            {
                hwType = baseType;
            }
            return hwType;
        }

        //---------------------------------------------------------------------------------------------------
        /// <summary>
        ///   Maps the hardware dependent types into a list of types.
        ///   The last entry in the list is the base type
        ///   <example>Returns [DWord] for "DWord"</example>
        ///   <example>Returns [Hw_SubModule, Hw_Io, Hw_Any, UInt] for "Hw_SubModule"</example>
        /// </summary>
        /// <param name="hwType"></param>
        /// <returns></returns>
        public static TypeClass[] HWTypeBaseTypes( TypeClass hwType )
        {
            // Capacity 4 fits the deepest chains in the tree, e.g. Hw_Hsc, Hw_SubModule, Hw_Io,
            // Hw_Any, UInt has five entries and grows the list once.
            List<TypeClass> result = ( new List<TypeClass>( 4 ) );
            TypeClass baseType;
            while (s_HwTypeInheritanceTree.TryGetValue( hwType, out baseType ))
            {
                result.Add( hwType );
                hwType = baseType;
            }
            // The final type has no parent entry, so it is added after the loop; the array always
            // has at least one element, the base type last.
            result.Add( hwType );
            return result.ToArray();
        }

        /// <summary>
        /// Gets all alias types of the specified type list in increasing order from the given hardware type
        /// until the base type (i.e. all base type follows by the dependent types)
        /// </summary>
        /// <param name="hwType">The given hardware type to start from</param>
        /// <returns></returns>
        public static List<TypeClass> RetrieveAliasTypes( TypeClass hwType )
        {
            List<TypeClass> result = new List<TypeClass>( 4 );
            // Non-hardware types such as DWord get an empty list, even though many hardware types
            // derive from them.
            if ( !IsHWOperandType( hwType ) )
            {
                return result;
            }
            TypeClass baseType;
            TypeClass current = hwType;
            while ( s_HwTypeInheritanceTree.TryGetValue( current, out baseType ) )
            {
                // Stops at the first plain base type, so only hardware aliases are collected; for
                // Hw_SubModule this adds Hw_Io and Hw_Any but not UInt.
                if ( !IsHWOperandType( baseType ) )
                {
                    break;
                }
                current = baseType;
                result.Add( current );
            }
            //check other branches
            RetrieveDependentTypeRecursively( hwType, result );
            // The result holds ancestors first, then all descendants; the start type itself is
            // never added.
            return result;
        }

        /// <summary>
        /// Collects every type derived directly or indirectly from each given type, in input order;
        /// duplicates are kept if the given types share descendants.
        /// </summary>
        public static List<TypeClass> RetrieveDependentTypes( IEnumerable<TypeClass> typesVariant )
        {
            List<TypeClass> result = new List<TypeClass>( 8 );
            foreach ( TypeClass baseType in typesVariant )
            {
                RetrieveDependentTypeRecursively( baseType, result );
            }
            return result;
        }

        /// <summary>
        /// Appends the direct children of hwType, then recurses into each new one, so descendants
        /// come level by level per branch. Children are found by scanning every entry, costing one
        /// full scan per visited type.
        /// </summary>
        private static void RetrieveDependentTypeRecursively( TypeClass hwType, List<TypeClass> result )
        {
            int startCount = result.Count;
            // sequential order in dictionary, so not use lamda
            foreach ( var item in s_HwTypeInheritanceTree )
            {
                if ( item.Value == hwType )
                {
                    result.Add( item.Key );
                }
            }
            // The count is taken before recursing because the recursive calls append to the same
            // list; iterating to the live Count would visit grandchildren twice.
            int count = result.Count;
            for ( int i = startCount; i < count; i++ )
            {
                RetrieveDependentTypeRecursively( result[i], result );
            }
        }

        #region Type index comparers

        /// <summary>
        /// Checks whether a hardware type is derived from the given base type.
        /// </summary>
        /// <param name="derivedType">The hardware type to check</param>
        /// <param name="baseType">The "top" base type</param>
        /// <returns>True if derivedType or any of its "ancestors" is the baseType</returns>
        public static bool IsDerivedFrom( this TypeClass derivedType, TypeClass baseType )
        {
            // A type counts as derived from itself. TryGetValue overwrites currentType with
            // default when no parent exists, but the loop ends at that point, so the overwritten
            // value is never compared.
            var currentType = derivedType;

            do
            {
                if ( currentType == baseType )
                {
                    return true;
                }
            }
            while ( s_HwTypeInheritanceTree.TryGetValue( currentType, out currentType ) );

            return false;
        }

        #endregion Type index comparers

        //---------------------------------------------------------------------------------------------------
        /// <summary>
        /// Returns true if the specified type is a valid hardware operand type. Validation means
        /// that the specified type is a key in the inheritance tree. All other types
        /// are not hardware specific and are not contained in the inheritance tree as keys.
        /// </summary>
        /// <param name="currentType">The type to check</param>
        /// <returns>True if the specified type is a valid hardware operand type</returns>
        public static bool IsHWOperandType(TypeClass currentType )
        {
            // Only keys count; pure base types like DWord or UInt, which appear only as values,
            // are not hardware operand types.
            return s_HwTypeInheritanceTree.ContainsKey( currentType );
        }

        public static bool IsAlarmType( TypeClass type )
        {
            return type.IsAlarmDataType();
        }
    }
}
