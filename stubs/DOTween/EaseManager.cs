// Stands in for DOTween's ease curves: maps 0..1 elapsed to 0..1 progress (Back and Elastic overshoot).
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        private const float Overshoot = 1.70158f;
        private const double TwoPi = Math.PI * 2;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.InOutQuint:
                    return t < 0.5f ? 16 * t * t * t * t * t : 1 + 16 * (float)Math.Pow(t - 1, 5);
                case Ease.InBack:
                    return t * t * ((Overshoot + 1) * t - Overshoot);
                case Ease.OutBack:
                    return (t - 1) * (t - 1) * ((Overshoot + 1) * (t - 1) + Overshoot) + 1;
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : (float)(Overshoot * Math.Pow(2, -10 * t) * Math.Sin((t - Shift(0.3)) * TwoPi / 0.3) + 1);
                case Ease.InOutElastic:
                    if (t <= 0 || t >= 1)
                    {
                        return t;
                    }
                    double h = t * 2 - 1;
                    double wave = Overshoot * Math.Sin((h - Shift(0.45)) * TwoPi / 0.45);
                    return (float)(h < 0 ? -0.5 * Math.Pow(2, 10 * h) * wave : 0.5 * Math.Pow(2, -10 * h) * wave + 1);
                // Any ease without a case above gets the OutQuad curve here, which is DOTween's
                // default ease; DOTween itself gives each ease its own curve.
                default:
                    return -t * (t - 2);
            }
        }

        private static double Shift(double period)
        {
            return period / TwoPi * Math.Asin(1 / Overshoot);
        }
    }
}
