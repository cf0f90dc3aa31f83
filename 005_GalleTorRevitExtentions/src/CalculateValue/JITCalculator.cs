/*
 * Parses a formula by recursive descent into an expression tree, compiles it and runs it once. The
 * parse position lives in the fields `text` and `pos`, which `CompileFormula` resets before each
 * run and every parse method advances. Each level calls the next one for its operands: `Sum` calls
 * `Product`, `Product` calls `Unary`, and `Unary` calls `Primary`. That is why * and / bind
 * tighter than + and -, so "2+3*4" gives 14. `Primary` calls back into `Sum` for parentheses. Any
 * error becomes a false return, with an optional message.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common;

namespace GalleTor.Revit.Extentions.CalculateValue
{
    /// <summary>
    /// Compiles a text formula such as "A-12" + " / " + "3" to a delegate and runs it: quoted texts
    /// and numbers, + (joining when a side is text, else adding), - * /, a leading minus and
    /// parentheses, with C#'s meaning.
    /// </summary>
    public class JITCalculator
    {
        /// <summary>
        /// When false, failures only return false, which suits callers that run one formula per
        /// element.
        /// </summary>
        public bool ShowMessages = true;

        string text;
        int pos;

        public bool CompileFormula(string formula, ref object result)
        {
            try
            {
                text = formula ?? string.Empty;
                pos = 0;
                Expression body = Sum();
                // Text left over after a full sum is an error, so "1 2" is rejected at "2" rather
                // than read as 1.
                Skip();
                if (pos < text.Length)
                {
                    throw new FormatException("Unexpected '" + text.Substring(pos) + "'.");
                }

                // Converting to object lets one delegate type return either a boxed double or a
                // string.
                result = Expression.Lambda<Func<object>>(Expression.Convert(body, typeof(object))).Compile()();
                return true;
            }
            catch (Exception ex)
            {
                // Every failure ends here, whether it is a parse error or a type clash.
                if (ShowMessages)
                {
                    MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageFormulaHasInvalidMembers"), formula, ex.Message), ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return false;
            }
        }

        void Skip()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }

        /// <summary>
        /// Leading whitespace is skipped even when the character does not match, which is harmless
        /// because every reader skips it anyway.
        /// </summary>
        bool Take(char c)
        {
            Skip();
            if (pos < text.Length && text[pos] == c)
            {
                pos++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Guards -, *, / and negation, so "\"a\"-1" fails with "A number is expected."
        /// </summary>
        static Expression Number(Expression e)
        {
            if (e.Type != typeof(double))
            {
                throw new FormatException("A number is expected.");
            }
            return e;
        }

        Expression Sum()
        {
            Expression left = Product();
            while (true)
            {
                if (Take('+'))
                {
                    Expression right = Product();
                    // Text on either side joins both sides as objects. The loop is left to right,
                    // so 1+2+"x" adds first and gives "3x".
                    left = left.Type == typeof(string) || right.Type == typeof(string)
                        ? (Expression)Expression.Call(typeof(string).GetMethod("Concat", new[] { typeof(object), typeof(object) }), Expression.Convert(left, typeof(object)), Expression.Convert(right, typeof(object)))
                        : Expression.Add(left, right);
                }
                else if (Take('-'))
                {
                    // Left-associative, so "8-2-1" is (8-2)-1 = 5.
                    left = Expression.Subtract(Number(left), Number(Product()));
                }
                else
                {
                    return left;
                }
            }
        }

        Expression Product()
        {
            Expression left = Unary();
            while (true)
            {
                if (Take('*'))
                {
                    left = Expression.Multiply(Number(left), Number(Unary()));
                }
                else if (Take('/'))
                {
                    left = Expression.Divide(Number(left), Number(Unary()));
                }
                else
                {
                    return left;
                }
            }
        }

        Expression Unary()
        {
            // Repeats for stacked signs, so "3--2" is 3-(-2) = 5.
            if (Take('-'))
            {
                return Expression.Negate(Number(Unary()));
            }
            return Primary();
        }

        Expression Primary()
        {
            Skip();
            // Catches an empty formula and a trailing operator such as "1+".
            if (pos >= text.Length)
            {
                throw new FormatException("The formula ends too soon.");
            }
            if (Take('('))
            {
                Expression inner = Sum();
                if (!Take(')'))
                {
                    throw new FormatException("')' is missing.");
                }
                return inner;
            }
            if (text[pos] == '"')
            {
                // There is no escape, so the text ends at the very next quote.
                int end = text.IndexOf('"', pos + 1);
                if (end < 0)
                {
                    throw new FormatException("'\"' is missing.");
                }
                string value = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return Expression.Constant(value);
            }

            int start = pos;
            // Only digits and dots are scanned, with the sign left to `Unary`. "1e5" stops at "e",
            // and "1.2.3" is rejected by `TryParse`. With the invariant culture the dot is always
            // the decimal separator.
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
            {
                pos++;
            }
            double number;
            if (pos == start || !double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException("Unexpected '" + text.Substring(start) + "'.");
            }
            return Expression.Constant(number);
        }
    }
}
