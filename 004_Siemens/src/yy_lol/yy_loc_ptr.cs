namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_loc_ptr
    //
    // The interface type for classes that implement the basic location stack functionality
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_loc_ptr: yy_loc_print_ptr {
        yy_loc_ptr yy_loc_prev();
        yy_loc_ptr yy_loc_prev(yy_loc_ptr yy_new_prev);
    } // interface yy_loc_ptr
} // namespace yy_lol
