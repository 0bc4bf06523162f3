namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_loc_print_ptr
    //
    // Declares the capability to print out a debug message and the current location.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_loc_print_ptr {
        bool yy_loc_print_self(yy_err_ptr yy_err_obj_to_print_self_to);
        bool yy_loc_print_self();
    } // interface yy_loc_print_ptr
} // namespace yy_lol
