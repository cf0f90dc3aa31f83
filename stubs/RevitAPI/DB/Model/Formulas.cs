// Stand-in for the Revit API (FamilyManager.SetFormula and SetValueString, FamilyType.AsValueString) and for Revit's
// formula engine: a family parameter's formula is evaluated over the values of each family type, and again whenever
// a value of the current type is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyManager
    {
        internal Document OwnerDocument => document;

        /// <summary>Sets the formula that drives the parameter (null or blank removes it); an invalid formula, one whose
        /// units don't match the parameter, or a circular one is refused with an InvalidOperationException.</summary>
        public void SetFormula(FamilyParameter familyParameter, string formula)
        {
            document.CheckModifiable();
            if (familyParameter == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("familyParameter");
            var fp = get_Parameter(familyParameter.Definition.Name)
                ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The parameter does not belong to this family.");
            string old = fp.Formula;
            fp.Formula = string.IsNullOrWhiteSpace(formula) ? null : formula;
            try
            {
                if (fp.Formula != null && types.Count == 0)
                    new FormulaEvaluator(this, new FamilyType(this, "")).Evaluate(fp);
                foreach (var type in types)
                    Recalculate(type);
            }
            catch
            {
                fp.Formula = old;
                throw;
            }
        }

        /// <summary>Sets a number from its text in the display unit of the parameter's unit type.</summary>
        public void SetValueString(FamilyParameter familyParameter, string value)
        {
            switch (familyParameter.StorageType)
            {
                case StorageType.Double:
                    // The text is read only as a plain invariant-culture number taken in the
                    // display unit; Revit also parses strings with unit formatting, such as unit
                    // symbols and feet-inch forms, by the document's units.
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                        throw new Autodesk.Revit.Exceptions.ArgumentException("The value string is not valid.");
                    var ut = familyParameter.Definition.UnitType;
                    if (ut != UnitType.UT_Undefined && ut != UnitType.UT_Number)
                        d = UnitUtils.ConvertToInternalUnits(d, document.GetUnits().GetFormatOptions(ut).DisplayUnits);
                    Set(familyParameter, d);
                    break;
                case StorageType.Integer:
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                        throw new Autodesk.Revit.Exceptions.ArgumentException("The value string is not valid.");
                    Set(familyParameter, i);
                    break;
                default:
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter has no value with units.");
            }
        }

        // The formulas' values in the type, each computed after the formulas it refers to.
        internal void Recalculate(FamilyType type)
        {
            var evaluator = new FormulaEvaluator(this, type);
            foreach (var fp in parameters.Where(p => p.IsDeterminedByFormula))
                type.values[fp.Definition.Name] = evaluator.Evaluate(fp);
        }
    }

    public partial class FamilyType
    {
        /// <summary>The value as the user sees it: numbers in the document's display unit of their unit type.</summary>
        public string AsValueString(FamilyParameter fp)
        {
            var v = Get(fp);
            if (v is double d)
            {
                var ut = fp.Definition.UnitType;
                if (ut != UnitType.UT_Undefined && ut != UnitType.UT_Number)
                    d = UnitUtils.ConvertFromInternalUnits(d, manager.OwnerDocument.GetUnits().GetFormatOptions(ut).DisplayUnits);
                // The number is written with at most three decimals, the invariant culture and no
                // unit symbol; Revit formats it by the document's format options for the unit
                // type, including their rounding and any unit symbol.
                return d.ToString("0.###", CultureInfo.InvariantCulture);
            }
            if (v is int i)
                return fp.Definition.ParameterType == ParameterType.YesNo ? (i != 0 ? "Yes" : "No") : i.ToString(CultureInfo.InvariantCulture);
            return v as string;
        }
    }

    // Revit's formula language: numbers, "text", parameter names (which may hold spaces), + - * / ^, parentheses, the
    // comparisons < > =, if(), and(), or(), not(), and abs, acos, asin, atan, cos, exp, ln, log (base 10), pi(), round,
    // rounddown, roundup, sin, sqrt, tan. Each value carries its unit (a power of length, or an angle); a plain number
    // takes the display unit of the value it meets, and a result whose unit is not its parameter's is refused.
    internal sealed class FormulaEvaluator
    {
        sealed class Value
        {
            internal double Number;
            internal int Length;
            internal bool Angle;
            internal bool? Bool;
            internal string Text;
            internal bool IsNumber => Bool == null && Text == null;
            internal bool Unitless => Length == 0 && !Angle;
        }

        readonly FamilyManager manager;
        readonly FamilyType type;
        readonly Units units;
        readonly HashSet<string> evaluating = new HashSet<string>();
        readonly List<string> names;
        FamilyParameter owner;
        string text;
        int pos;

        internal FormulaEvaluator(FamilyManager manager, FamilyType type)
        {
            this.manager = manager;
            this.type = type;
            units = manager.OwnerDocument.GetUnits();
            names = manager.parameters.Select(p => p.Definition.Name).OrderByDescending(n => n.Length).ToList();
        }

        static Exception Error(string message) => new Autodesk.Revit.Exceptions.InvalidOperationException(message);

        /// <summary>The value of the parameter's formula, ready to store in the parameter.</summary>
        internal object Evaluate(FamilyParameter fp)
        {
            if (!evaluating.Add(fp.Definition.Name))
                throw Error("Circular chain of references among formulas: " + fp.Definition.Name + ".");
            var (savedOwner, savedText, savedPos) = (owner, text, pos);
            try
            {
                (owner, text, pos) = (fp, fp.Formula, 0);
                var v = Comparison();
                Skip();
                if (pos < text.Length)
                    throw Error("The formula has an unexpected '" + text.Substring(pos) + "'.");
                return Store(fp, v);
            }
            finally
            {
                (owner, text, pos) = (savedOwner, savedText, savedPos);
                evaluating.Remove(fp.Definition.Name);
            }
        }

        object Store(FamilyParameter fp, Value v)
        {
            switch (fp.StorageType)
            {
                case StorageType.Double:
                    var like = Of(fp.Definition.ParameterType);
                    Number(v);
                    if (v.Unitless && !like.Unitless) v = Adopt(v, like);
                    if (v.Length != like.Length || v.Angle != like.Angle)
                        throw Error("Inconsistent units.");
                    return v.Number;
                case StorageType.Integer:
                    if (fp.Definition.ParameterType == ParameterType.YesNo)
                        return (v.Bool ?? throw Error("A Yes/No parameter needs a condition.")) ? 1 : 0;
                    Number(v);
                    if (!v.Unitless) throw Error("Inconsistent units.");
                    return (int)Math.Round(v.Number);
                case StorageType.String:
                    return v.Text ?? throw Error("A text parameter needs a text value.");
                default:
                    throw Error("The parameter cannot be determined by a formula.");
            }
        }

        static Value Of(ParameterType pt)
        {
            switch (pt)
            {
                case ParameterType.Length: case ParameterType.PipeSize: case ParameterType.HVACDuctSize: return new Value { Length = 1 };
                case ParameterType.Area: return new Value { Length = 2 };
                case ParameterType.Volume: return new Value { Length = 3 };
                case ParameterType.Angle: return new Value { Angle = true };
                default: return new Value();
            }
        }

        UnitType UnitOf(Value v)
        {
            if (v.Angle && v.Length == 0) return UnitType.UT_Angle;
            if (!v.Angle && v.Length == 1) return UnitType.UT_Length;
            if (!v.Angle && v.Length == 2) return UnitType.UT_Area;
            if (!v.Angle && v.Length == 3) return UnitType.UT_Volume;
            throw Error("Inconsistent units.");
        }

        // A plain number read in the display unit of the value it meets.
        Value Adopt(Value plain, Value like) => new Value
        {
            Number = UnitUtils.ConvertToInternalUnits(plain.Number, units.GetFormatOptions(UnitOf(like)).DisplayUnits),
            Length = like.Length,
            Angle = like.Angle
        };

        static void Number(Value v)
        {
            if (!v.IsNumber) throw Error("A number is expected.");
        }

        void Unify(ref Value a, ref Value b)
        {
            Number(a);
            Number(b);
            if (a.Length == b.Length && a.Angle == b.Angle) return;
            if (a.Unitless) a = Adopt(a, b);
            else if (b.Unitless) b = Adopt(b, a);
            else throw Error("Inconsistent units.");
        }

        void Skip()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
        }

        bool Take(char c)
        {
            Skip();
            if (pos < text.Length && text[pos] == c) { pos++; return true; }
            return false;
        }

        void Expect(char c)
        {
            if (!Take(c)) throw Error("'" + c + "' is missing in the formula.");
        }

        Value Comparison()
        {
            var a = Sum();
            Skip();
            if (pos < text.Length && "<>=".IndexOf(text[pos]) >= 0)
            {
                char op = text[pos++];
                var b = Sum();
                Unify(ref a, ref b);
                double d = a.Number - b.Number;
                bool equal = Math.Abs(d) <= 1e-9 * Math.Max(1, Math.Max(Math.Abs(a.Number), Math.Abs(b.Number)));
                return new Value { Bool = op == '=' ? equal : !equal && (op == '<' ? d < 0 : d > 0) };
            }
            return a;
        }

        Value Sum()
        {
            var a = Product();
            while (true)
            {
                bool plus = Take('+');
                if (!plus && !Take('-')) return a;
                var b = Product();
                Unify(ref a, ref b);
                a = new Value { Number = plus ? a.Number + b.Number : a.Number - b.Number, Length = a.Length, Angle = a.Angle };
            }
        }

        Value Product()
        {
            var a = Unary();
            while (true)
            {
                bool times = Take('*');
                if (!times && !Take('/')) return a;
                var b = Unary();
                Number(a);
                Number(b);
                if (!times && b.Number == 0) throw Error("Division by zero.");
                a = new Value { Number = times ? a.Number * b.Number : a.Number / b.Number, Length = times ? a.Length + b.Length : a.Length - b.Length, Angle = a.Angle ^ b.Angle };
            }
        }

        Value Unary()
        {
            if (Take('-'))
            {
                var v = Unary();
                Number(v);
                return new Value { Number = -v.Number, Length = v.Length, Angle = v.Angle };
            }
            return Power();
        }

        Value Power()
        {
            var a = Primary();
            if (!Take('^')) return a;
            var e = Unary();
            Number(a);
            Number(e);
            if (!e.Unitless) throw Error("Inconsistent units.");
            if (!a.Unitless && (a.Angle || Math.Abs(a.Length * e.Number - Math.Round(a.Length * e.Number)) > 1e-9))
                throw Error("Inconsistent units.");
            return new Value { Number = Math.Pow(a.Number, e.Number), Length = (int)Math.Round(a.Length * e.Number) };
        }

        Value Primary()
        {
            Skip();
            if (pos >= text.Length) throw Error("The formula ends too soon.");
            char c = text[pos];
            if (c == '(')
            {
                pos++;
                var v = Comparison();
                Expect(')');
                return v;
            }
            if (c == '"')
            {
                int end = text.IndexOf('"', pos + 1);
                if (end < 0) throw Error("'\"' is missing in the formula.");
                var s = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return new Value { Text = s };
            }
            if (char.IsDigit(c) || c == '.')
            {
                int start = pos;
                while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
                if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E') && pos + 1 < text.Length && (char.IsDigit(text[pos + 1]) || "+-".IndexOf(text[pos + 1]) >= 0))
                {
                    pos += 2;
                    while (pos < text.Length && char.IsDigit(text[pos])) pos++;
                }
                if (!double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                    throw Error("'" + text.Substring(start, pos - start) + "' is not a number.");
                return new Value { Number = d };
            }
            var name = names.FirstOrDefault(n => string.CompareOrdinal(text, pos, n, 0, n.Length) == 0
                && (pos + n.Length == text.Length || !(char.IsLetterOrDigit(text[pos + n.Length]) || text[pos + n.Length] == '_')));
            if (name != null)
            {
                pos += name.Length;
                return Parameter(manager.get_Parameter(name));
            }
            int from = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_')) pos++;
            var word = text.Substring(from, pos - from);
            if (word.Length > 0 && Take('('))
                return Function(word.ToLowerInvariant());
            throw Error("The formula names an unknown parameter: " + (word.Length > 0 ? word : text.Substring(from)) + ".");
        }

        Value Parameter(FamilyParameter fp)
        {
            if (!owner.IsInstance && fp.IsInstance)
                throw Error("Instance parameter " + fp.Definition.Name + " can't be used in the formula of type parameter " + owner.Definition.Name + ".");
            object v = fp.IsDeterminedByFormula ? Evaluate(fp) : type.Get(fp);
            switch (fp.StorageType)
            {
                case StorageType.Double:
                    var like = Of(fp.Definition.ParameterType);
                    return new Value { Number = v is double d ? d : 0, Length = like.Length, Angle = like.Angle };
                case StorageType.Integer:
                    int i = v is int n ? n : 0;
                    return fp.Definition.ParameterType == ParameterType.YesNo ? new Value { Bool = i != 0 } : new Value { Number = i };
                case StorageType.String:
                    return new Value { Text = v as string ?? "" };
                default:
                    throw Error("Parameter " + fp.Definition.Name + " cannot be used in formulas.");
            }
        }

        List<Value> Arguments()
        {
            var args = new List<Value>();
            if (Take(')')) return args;
            do args.Add(Comparison()); while (Take(','));
            Expect(')');
            return args;
        }

        Value Function(string name)
        {
            var args = Arguments();
            void Count(int n)
            {
                if (args.Count != n) throw Error(name + "() takes " + n + " arguments.");
            }
            Value Plain(Func<double, double> f)
            {
                Count(1);
                Number(args[0]);
                if (!args[0].Unitless) throw Error("Inconsistent units.");
                double r = f(args[0].Number);
                if (double.IsNaN(r) || double.IsInfinity(r)) throw Error(name + "() is not defined for this value.");
                return new Value { Number = r };
            }
            // Angles from plain numbers are degrees, from angle parameters radians.
            Value Trig(Func<double, double> f)
            {
                Count(1);
                Number(args[0]);
                var a = args[0];
                if (a.Length != 0) throw Error("Inconsistent units.");
                return new Value { Number = f(a.Angle ? a.Number : a.Number * Math.PI / 180) };
            }
            Value Inverse(Func<double, double> f)
            {
                var v = Plain(f);
                v.Angle = true;
                return v;
            }
            // Rounding happens in the display unit of the value's unit type.
            Value Round(Func<double, double> f)
            {
                Count(1);
                var v = args[0];
                Number(v);
                if (v.Unitless) return new Value { Number = f(v.Number) };
                var unit = units.GetFormatOptions(UnitOf(v)).DisplayUnits;
                return new Value { Number = UnitUtils.ConvertToInternalUnits(f(UnitUtils.ConvertFromInternalUnits(v.Number, unit)), unit), Length = v.Length, Angle = v.Angle };
            }
            bool Condition(Value v) => v.Bool ?? throw Error(name + "() needs conditions.");

            switch (name)
            {
                case "if":
                    Count(3);
                    bool yes = Condition(args[0]);
                    Value a = args[1], b = args[2];
                    if (a.IsNumber && b.IsNumber) Unify(ref a, ref b);
                    else if ((a.Bool == null) != (b.Bool == null) || (a.Text == null) != (b.Text == null)) throw Error("The values of if() are of different kinds.");
                    return yes ? a : b;
                case "and": return new Value { Bool = args.Count > 0 ? args.Select(Condition).ToList().All(x => x) : throw Error("and() needs conditions.") };
                case "or": return new Value { Bool = args.Count > 0 ? args.Select(Condition).ToList().Any(x => x) : throw Error("or() needs conditions.") };
                case "not": Count(1); return new Value { Bool = !Condition(args[0]) };
                case "pi": Count(0); return new Value { Number = Math.PI };
                case "abs":
                    Count(1);
                    Number(args[0]);
                    return new Value { Number = Math.Abs(args[0].Number), Length = args[0].Length, Angle = args[0].Angle };
                case "sqrt":
                    Count(1);
                    Number(args[0]);
                    if (args[0].Angle || args[0].Length % 2 != 0) throw Error("Inconsistent units.");
                    if (args[0].Number < 0) throw Error("sqrt() is not defined for this value.");
                    return new Value { Number = Math.Sqrt(args[0].Number), Length = args[0].Length / 2 };
                case "exp": return Plain(Math.Exp);
                case "ln": return Plain(Math.Log);
                case "log": return Plain(Math.Log10);
                case "sin": return Trig(Math.Sin);
                case "cos": return Trig(Math.Cos);
                case "tan": return Trig(Math.Tan);
                case "asin": return Inverse(Math.Asin);
                case "acos": return Inverse(Math.Acos);
                case "atan": return Inverse(Math.Atan);
                case "round": return Round(x => Math.Round(x, MidpointRounding.AwayFromZero));
                case "rounddown": return Round(Math.Floor);
                case "roundup": return Round(Math.Ceiling);
                default: throw Error("The formula names an unknown function: " + name + "().");
            }
        }
    }
}
