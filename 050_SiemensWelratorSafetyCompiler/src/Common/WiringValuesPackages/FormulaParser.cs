/*
 * Evaluates an integer formula written in space-separated reverse Polish notation and returns the
 * result as an invariant-culture string. Parse first adds the five arithmetic operators to the
 * caller's dictionary. It then scans tokens left to right, applying known operators to a shared
 * stack of longs and pushing every other token as a decimal or 0x-prefixed hex number. Exactly one
 * value must remain at the end.
 */
using Siemens.Welrator.Safety.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal static class FormulaParser
    {
        /// <summary>
        /// The five operators are added with Dictionary.Add, so the dictionary must not already
        /// hold these keys. Passing the same dictionary twice throws ArgumentException. Extra
        /// caller-defined operators in it are honoured too.
        /// </summary>
        internal static string Parse(string value, Dictionary<string, Func<Stack<long>, long>> operations)
        {
            operations.Add("+", stack => stack.Pop() + stack.Pop());
            // The first Pop is the right operand. For "5 3 -", 3 is popped, then 5, giving -3 + 5
            // = 2.
            operations.Add("-", stack => -stack.Pop() + stack.Pop());
            operations.Add("*", stack => stack.Pop() * stack.Pop());
            // For "/" and "%" the divisor is popped first. "10 3 /" gives 3 and "10 3 %" gives 1,
            // with long integer division.
            operations.Add("/", stack =>
            {
                long divider = stack.Pop();
                return stack.Pop() / divider;
            });
            operations.Add("%", stack =>
            {
                long divider = stack.Pop();
                return stack.Pop() % divider;
            });

            // Splits on single spaces and drops empty tokens, so repeated spaces are tolerated. "2
            // 3 +" yields the tokens 2, 3 and +.
            List<string> parser = value.Split(' ').Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToList();

            Stack<long> undefinedBehaviorIfEmpty = new Stack<long>();

            foreach (var operand in parser)
            {
                // Operator lookup comes before number parsing. So "-" alone subtracts, while "-5"
                // is not a key and parses as negative five.
                if (operations.TryGetValue(operand, out var func))
                {
                    undefinedBehaviorIfEmpty.Push(func(undefinedBehaviorIfEmpty));
                }
                else
                {
                    try
                    {
                        string numberString = operand;
                        NumberStyles number = NumberStyles.Integer;
                        // "0x1F" drops its prefix and parses "1F" as hex, giving 31. Hex digits
                        // with no prefix fail as plain integers.
                        if (operand.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                        {
                            number = NumberStyles.HexNumber;
                            numberString = operand.Substring(2);
                        }

                        undefinedBehaviorIfEmpty.Push(long.Parse(numberString, number, CultureInfo.InvariantCulture));
                    }
                    catch (FormatException)
                    {
                        // Only FormatException is converted into this message. Other parse
                        // exceptions, and Pop on an empty stack for too few operands, propagate
                        // unchanged.
                        throw new FailsafeException(
                            "The formula " + value + " is not in correct space separated reverse polish notation. The operand " + operand + " is invalid.");
                    }
                }
            }

            // An empty formula leaves the stack empty, so this Pop throws
            // InvalidOperationException.
            string result = undefinedBehaviorIfEmpty.Pop().ToString(CultureInfo.InvariantCulture);

            // Leftover values mean operands without operators. For example, "1 2" leaves 1 after 2
            // is popped.
            if (undefinedBehaviorIfEmpty.Any())
            {
                throw new FailsafeException("The formula " + value +
                                            " is not in correct space separated reverse polish notation");
            }

            return result;
        }
    }
}
