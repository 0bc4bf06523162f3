namespace yy_lol {
    /// Absolute position in a stream.
    [System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
    public class streampos {
        public static implicit operator int(streampos to_int) { return 0; }
        public static implicit operator streampos(int to_streampos) { return null;}
    }
}
