// Stand-in for the Revit API (Autodesk.Revit.DB.Curve): the base of the curves, with real math, written from the callers.
using System;
using System.Collections.Generic;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using ArgumentOutOfRangeException = Autodesk.Revit.Exceptions.ArgumentOutOfRangeException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Autodesk.Revit.DB
{
    public abstract partial class Curve : GeometryObject
    {
        /// <summary>The reference of a curve of an element's geometry; null for a curve made in code.</summary>
        public Reference Reference { get; internal set; }

        // The raw parameters of the ends. An unbound cyclic curve keeps one period here.
        internal double startParam, endParam;
        internal bool bound;

        internal abstract XYZ At(double t);
        internal abstract XYZ FirstDerivative(double t);
        internal abstract XYZ SecondDerivative(double t);
        internal abstract bool Cyclic { get; }
        internal abstract int SegmentCount(double t0, double t1);
        internal abstract Curve Copy();
        internal abstract Curve Reversed();
        internal abstract Curve Transformed(Transform transform);
        internal abstract Curve Offset(double distance, XYZ referenceVector);

        internal virtual double PeriodLength => 2 * Math.PI;
        internal virtual bool CanBeUnbound => true;
        internal virtual double DomainStart => startParam;
        internal virtual double DomainEnd => Cyclic ? startParam + PeriodLength : endParam;

        // The parameter of the point of the unbound curve nearest to point (sampling, then Newton).
        internal virtual double Closest(XYZ point)
        {
            double a = DomainStart, b = DomainEnd, h = (b - a) / 256, t = a, best = double.MaxValue;
            for (int i = 0; i <= 256; i++)
            {
                double d = At(a + h * i).DistanceTo(point);
                if (d < best) { best = d; t = a + h * i; }
            }
            double lo = t - h, hi = t + h;
            for (int i = 0; i < 30; i++)
            {
                XYZ d = At(t) - point, d1 = FirstDerivative(t);
                double f = d.DotProduct(d1), fp = d1.DotProduct(d1) + d.DotProduct(SecondDerivative(t));
                if (fp <= 0) break;
                double next = Math.Max(lo, Math.Min(hi, t - f / fp));
                if (Math.Abs(next - t) < 1e-15) break;
                t = next;
            }
            return Cyclic ? Wrap(t) : Math.Max(a, Math.Min(b, t));
        }

        // Five-point Gauss-Legendre on 64 pieces.
        internal virtual double LengthBetween(double t0, double t1)
        {
            double[] x = { 0, -0.5384693101056831, 0.5384693101056831, -0.9061798459386640, 0.9061798459386640 };
            double[] w = { 0.5688888888888889, 0.4786286704993665, 0.4786286704993665, 0.2369268850561891, 0.2369268850561891 };
            double h = (t1 - t0) / 64, sum = 0;
            for (int i = 0; i < 64; i++)
                for (int k = 0; k < 5; k++)
                    sum += w[k] * FirstDerivative(t0 + h * (i + 0.5 + x[k] / 2)).GetLength();
            return sum * h / 2;
        }

        // For cyclic curves, the same point's parameter in [startParam, startParam + period).
        internal double Wrap(double t)
        {
            if (!Cyclic) return t;
            double p = PeriodLength, w = t - p * Math.Floor((t - startParam) / p);
            return w >= startParam + p - 1e-12 ? w - p : w;
        }

        private void RequireBound()
        {
            if (!bound) throw new InvalidOperationException("The curve is unbound.");
        }

        public bool IsBound => bound;
        public bool IsCyclic => Cyclic;
        public double Period => Cyclic ? PeriodLength : throw new InvalidOperationException("The curve is not cyclic.");

        public double Length =>
            bound ? LengthBetween(startParam, endParam) : Cyclic ? LengthBetween(startParam, startParam + PeriodLength) : double.PositiveInfinity;
        /// <summary>
        /// In this stub this is the exact Length; in Revit, ApproximateLength is only an estimate
        /// and can differ from Length.
        /// </summary>
        public double ApproximateLength => Length;

        public XYZ GetEndPoint(int index) => At(GetEndParameter(index));

        public double GetEndParameter(int index)
        {
            RequireBound();
            if (index != 0 && index != 1) throw new ArgumentOutOfRangeException("The index must be 0 or 1.");
            return index == 0 ? startParam : endParam;
        }

        public double ComputeRawParameter(double normalizedParameter)
        {
            RequireBound();
            return startParam + normalizedParameter * (endParam - startParam);
        }

        public double ComputeNormalizedParameter(double rawParameter)
        {
            RequireBound();
            return (rawParameter - startParam) / (endParam - startParam);
        }

        public XYZ Evaluate(double parameter, bool normalized) => At(normalized ? ComputeRawParameter(parameter) : parameter);

        // Origin: the point; BasisX: first derivative; BasisY: second derivative (both by the raw
        // parameter); BasisZ: the unit binormal, or the unit tangent where the curve is straight.
        public Transform ComputeDerivatives(double parameter, bool normalized)
        {
            double t = normalized ? ComputeRawParameter(parameter) : parameter;
            XYZ d1 = FirstDerivative(t), d2 = SecondDerivative(t), binormal = d1.CrossProduct(d2);
            return new Transform(At(t), d1, d2, binormal.IsZeroLength() ? d1.Normalize() : binormal.Normalize());
        }

        // The nearest point; on a bound curve it stays between the ends.
        public IntersectionResult Project(XYZ point)
        {
            double t = Closest(point);
            if (bound && (t < startParam || t > endParam))
                t = At(startParam).DistanceTo(point) <= At(endParam).DistanceTo(point) ? startParam : endParam;
            XYZ q = At(t);
            return new IntersectionResult { XYZPoint = q, Parameter = t, Distance = q.DistanceTo(point) };
        }

        public double Distance(XYZ point) => Project(point).Distance;

        public bool IsInside(double parameter) => IsInside(parameter, out _);

        // end: 0 or 1 when the parameter is at that end, otherwise -1.
        public bool IsInside(double parameter, out int end)
        {
            end = -1;
            if (!bound) return true;
            double t = Wrap(parameter), tol = 1e-9 * Math.Max(1, endParam - startParam);
            if (Cyclic && t > startParam + PeriodLength - tol) t -= PeriodLength;
            if (Math.Abs(t - startParam) <= tol) end = 0;
            else if (Math.Abs(t - endParam) <= tol) end = 1;
            return t >= startParam - tol && t <= endParam + tol;
        }

        public IList<XYZ> Tessellate()
        {
            if (!bound && !Cyclic) throw new InvalidOperationException("The curve is unbound.");
            double a = startParam, b = bound ? endParam : startParam + PeriodLength;
            int n = Math.Max(1, SegmentCount(a, b));
            var points = new List<XYZ>(n + 1);
            for (int i = 0; i <= n; i++) points.Add(At(i == n ? b : a + (b - a) * i / n));
            return points;
        }

        public void MakeBound(double startParameter, double endParameter)
        {
            if (!(endParameter > startParameter)) throw new ArgumentException("The end parameter must be greater than the start parameter.");
            if (Cyclic && endParameter - startParameter >= PeriodLength - 1e-12) { MakeUnbound(); return; }
            if (LengthBetween(startParameter, endParameter) < GeometryTolerance.ShortCurve)
                throw new ArgumentException("Curve length is too small for Revit's tolerance.");
            startParam = startParameter; endParam = endParameter; bound = true;
        }

        public void MakeUnbound()
        {
            if (!CanBeUnbound) throw new InvalidOperationException("This kind of curve cannot be unbound.");
            bound = false;
            if (Cyclic) { startParam = 0; endParam = PeriodLength; }
        }

        public Curve Clone() => Copy();
        public Curve CreateReversed() => Reversed();
        public Curve CreateTransformed(Transform transform) => Transformed(transform);

        // Moves each point by offsetDist along tangent × referenceVector.
        public Curve CreateOffset(double offsetDist, XYZ referenceVector) => Offset(offsetDist, referenceVector);

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray) =>
            CurveIntersector.Intersect(this, curve, out resultArray);
    }
}
