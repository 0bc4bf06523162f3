namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_loc_stack_ptr
    //
    // The interface type for classes that implement the location stack functionality.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_loc_stack_ptr: yy_loc_print_ptr {
        void yy_loc_stack_pop();
        void yy_loc_stack_push(yy_loc_ptr yy_loc_obj_to_push);
        yy_loc_ptr yy_loc_stack_top();
    } // interface yy_loc_stack_ptr
} // namespace yy_lol
