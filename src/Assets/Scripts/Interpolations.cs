/*
 * Easing curves: each class's apply takes a progress value and returns a reshaped one, so callers
 * can swap curves behind the Interpolation type. Interpolations holds shared instances of the four
 * curves that need no settings. SwingOut and Parabola take a shaping parameter. Mix chains two
 * other curves, handing each its own rescaled share of the input.
 */
using System;

namespace Assets.Scripts
{
    public class Interpolations
    {
        public static Interpolation linear = new Linear();
        public static Interpolation sine = new Sine();
        public static Interpolation sineIn = new SineIn();
        public static Interpolation sineOut = new SineOut();
    }

    public class Linear : Interpolation
    {
        #region implemented abstract members of Interpolation
        public float apply(float f)
        {
            return f;
        }
        #endregion
    }

    public class SwingOut : Interpolation
    {
        private float scale;

        public SwingOut(float scale)
        {
            this.scale = scale;
        }

        #region implemented abstract members of Interpolation
        public float apply(float a)
        {
            a--;
            // Overshoots past 1 before settling: with scale 1 at a=0.8, a becomes -0.2 and the
            // result is 0.04*0.6+1 = 1.024.
            return a * a * ((scale + 1) * a + scale) + 1;
        }
        #endregion
    }


    public class SineIn : Interpolation
    {
        #region implemented abstract members of Interpolation
        public float apply(float a)
        {
            // Starts slow and ends fast: 0.5 gives 1 - cos(pi/4) ≈ 0.293, while 0 and 1 map to
            // themselves.
            return (float)(1 - Math.Cos(a * Math.PI / 2));
        }
        #endregion
    }

    public class SineOut : Interpolation
    {
        #region implemented abstract members of Interpolation
        public float apply(float a)
        {
            // Mirror of SineIn that starts fast: 0.5 gives sin(pi/4) ≈ 0.707.
            return (float)Math.Sin(a * Math.PI / 2);
        }
        #endregion
    }

    public class Sine : Interpolation
    {
        #region implemented abstract members of Interpolation
        public float apply(float f)
        {
            // Half a cosine wave, shifted and halved so that 0, 0.5 and 1 give 0, 0.5 and 1,
            // easing at both ends.
            return (float)((1 - Math.Cos(f * Math.PI)) / 2);
        }
        #endregion
    }

    public class Parabola : Interpolation
    {
        public float len;

        public Parabola(float len)
        {
            this.len = len;
        }

        #region implemented abstract members of Interpolation
        public float apply(float f)
        {
            // Maps f from 0..1 onto t in -1..1 so the bump peaks at the midpoint.
            float t = (f * 2 - 1);
            // Zero at f=0 and f=1 and len at f=0.5, so with len 0.2 the result rises from 1 to 1.2
            // and falls back to 1.
            float diff = -(t * t - 1) * len;
            return (1 + diff);
        }
        #endregion
    }

    public class Mix : Interpolation
    {
        private Interpolation i0;
        private Interpolation i1;
        public float t0;

        public Mix(Interpolation i0, Interpolation i1, float t0)
        {
            this.i0 = i0;
            this.i1 = i1;
            this.t0 = t0;
        }

        #region implemented abstract members of Interpolation
        public float apply(float f)
        {
            // Inputs up to t0 are stretched over the first curve's whole range and the rest over
            // the second's: with t0=0.25, f=0.5 passes (0.5-0.25)/0.75 ≈ 0.333 to i1.
            if (f <= t0)
            {
                return i0.apply(f / t0);
            }
            return i1.apply((f - t0) / (1 - t0));
        }
        #endregion
    }
}
