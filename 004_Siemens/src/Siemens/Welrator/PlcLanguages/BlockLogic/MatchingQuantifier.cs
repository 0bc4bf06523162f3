using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Lexical tokens can participate a syntactical phrase in 4 different ways each denoting the 
    /// so-called "matching quantifier":
    /// 0..n = ZeroOrMore | 1..n = OneOrMore | 0..1 = ZeroOrOne |  1..1 = One
    /// </summary>
    internal enum MatchingQuantifier
    {
        /// <summary>
        /// The values must stay in this order because ZeroOrMore is 0 and the others count upward
        /// from it.
        /// </summary>
        ZeroOrMore=0,
        OneOrMore,
        ZeroOrOne,
        One
    } // end enum definition
}// end namespace definition
