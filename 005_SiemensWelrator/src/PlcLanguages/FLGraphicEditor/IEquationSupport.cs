using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    /// <summary>
    /// two implementations of this interface will be available in the library, one for if the home object is the box or the tag container;
    /// each will provide different arguments for the methods in this interface in order to adjust to the current type in or out pin of the home object
    /// </summary>
    public interface IEquationSupport
    {
        /// <summary>
        /// implementation of this method to determine whether the parameter is a valid implicit convert for the given pins of the box 
        /// </summary>        
        /// <param name="expandPins">whether Any and Object pins must be analysed by exploring their connections; for Convert usage set to true, to false in RunFreeConvert usage</param>
        /// <param name="equationContext">
        /// is intended to contain the given pins's type name and cardinatlity in a hash; it's values can be used by Convert box implementation to determine its language dependent variant</param>
        /// <returns><para>this is an object containing 2 booleans:</para>
        /// <para>actuallyContainsEquation - if it is true, it indicates <see cref="OperationHelper.OperationText.EquationType"/> </para>
        /// <para>validEquation - if it is true, it indicates <see cref="OperationHelper.OperationText.ConvertType"/> </para>
        /// <para>if actuallyContainsEquation and validEquation are false <see cref="OperationHelper.OperationText.InvalidExplicitConvert"/> </para>
        /// <para>if actuallyContainsEquation and validEquation are true <see cref="OperationHelper.OperationText.InvalidGenericUsage"/> </para>        
        /// </returns>        
        CheckEquationResult CheckEquation(EquationContext equationContext, bool expandPins);
        /// <summary>
        /// Renumbers the equation for the deletion of a single input; the list overload handles
        /// several deleted inputs at once.
        /// </summary>
        bool RenumberEquationInputs(int deletedInputNumber, string equation, out string newEquation);

        /// <summary>
        /// <para>Update equation strings for pin deletion according to the given deleted numbers.</para>
        /// <para>Every number which occures in equation strings, will be decremented if necessary (greater than a deleted number).</para>
        /// <para>Please ensure that no number appears twice. Use method ReduceToUniqueItems().</para>
        /// </summary>
        /// <param name="deletedInputNumbers">the set of deleted numbers, must be sorted ascending without duplicates</param>
        /// <param name="equation">the original equation string</param>
        /// <param name="newEquation">the new equation string</param>
        bool RenumberEquationInputs(List<int> deletedInputNumbers, string equation, out string newEquation);

        /// <summary>
        /// method used to determine the set of available operations for an equation, based on the type of the the input pins
        /// </summary>
        /// <param name="equationContext"></param>
        /// <returns>Possible operations including conversions, empty if not evaluatable</returns>
        IEnumerable<string> GetPossibleOperations(EquationContext equationContext);

        /// <summary>
        /// method to determine a set of example equations, such as A+B, derived from the list of possible operations
        /// </summary>
        /// <param name="equationContext"></param>
        /// <returns></returns>        
        IEnumerable<string> GetExampleEquations(EquationContext equationContext);
    }
}
