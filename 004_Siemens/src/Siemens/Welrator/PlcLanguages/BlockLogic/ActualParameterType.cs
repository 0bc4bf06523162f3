/*
 * Declares the kinds of actual parameter, numbered from Undef at 0.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal enum ActualParameterType
    {
        Undef = 0,
        /// <summary>
        /// Only Undef has an explicit value, and every later member takes the previous value plus
        /// one, so GlobalInstance_Of is 37 and inserting a member renumbers all that follow.
        /// </summary>
        Constant,
        SimpleOperand,
        DB_Value,
        StructGlobal,
        SimpleInDirect,
        SimpleInComponent,
        SimpleInOutDirect,
        SimpleInOutComponent,
        SimpleOutDirect,
        SimpleOutComponent,
        SimpleTlDirect,
        SimpleTlComponent,
        SimpleSlDirect,
        SimpleSlComponent,
        StructInComponent,
        StructInOutComponent,
        StructOutComponent,
        StructIn,
        StructInOut,
        StructOut,
        StructSl,
        StructTl,
        PointerIn,
        PointerInOut,
        PointerOut,
        AnyIn,
        AnyInOut,
        AnyOut,
        AnyTl,
        NumberIn,
        Typed_Pointer,
        ActParaNull,
        LocalInstance_Of,
        InterfaceInstance_Of,
        DB_ANY_Temp,
        REF_TO,
        GlobalInstance_Of,
    }
}
