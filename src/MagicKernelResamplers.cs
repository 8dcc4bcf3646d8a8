/*
 * Resamples one line of a Pixmap at a time. Each Axis holds a source and a destination pixmap,
 * builds its MagicKernelBase kernels from its spacings on the first Run and keeps them, then for
 * each destination item sums the source pixels at clamped indices times their weights through its
 * own accumulator. ResampleableX/Y set the source spacing to f and the destination spacing to 1;
 * UpDownX/Y choose 0.5 or 2 on each call. The caller sizes dest first, since the number of items
 * written is dest.w or dest.h, and calls the resampler once per row or column.
 */
using System;
using Beldero.Utils;
using UnityEngine;

/// <summary>
/// Magic-kernel resamplers of one row or column of a Pixmap: by any factor (ResampleableX/Y) or
/// by two (UpDownX/Y: up to twice the length, or down to (n+1)/2). Pixels are summed through a
/// MagicKernelLite accumulator made for T: Color, Color32, float or double.
/// </summary>
public static class MagicKernelResamplers<T>
{
    /// <summary>
    /// One axis of src resampled into dest: source item j sits at j*SrcSpacing and destination
    /// item i at i*DestSpacing; the kernels are built once and reused for every line.
    /// </summary>
    public abstract class Axis : MagicKernelBase.IFull
    {
        protected readonly Pixmap<T> src;
        protected readonly Pixmap<T> dest;
        readonly bool alongX;
        double srcSpacing;
        double destSpacing;
        MagicKernelBase.Kernel[] kernels;
        /// <summary>
        /// One accumulator serves every item of this axis; each Finish returns the sum and resets
        /// it, so nothing carries over between items. It is built when the axis is constructed, so
        /// an axis for an unsupported T throws there.
        /// </summary>
        readonly MagicKernelLite.Accumulator<T, float> acc = NewAccumulator();

        protected Axis(Pixmap<T> src, Pixmap<T> dest, bool alongX, double srcSpacing, double destSpacing)
        {
            this.src = src;
            this.dest = dest;
            this.alongX = alongX;
            this.srcSpacing = srcSpacing;
            this.destSpacing = destSpacing;
        }

        public int DestLength { get { return alongX ? dest.w : dest.h; } }
        public double SrcOrigin { get { return 0; } }
        public double SrcSpacing { get { return srcSpacing; } }
        public double DestOrigin { get { return 0; } }
        public double DestSpacing { get { return destSpacing; } }

        /// <summary>
        /// Clamps a source index to the line, repeating the edge pixel: with src.w 10 along x, -1
        /// gives 0 and 12 gives 9.
        /// </summary>
        public int Limit(int n)
        {
            int max = (alongX ? src.w : src.h) - 1;
            return n < 0 ? 0 : n > max ? max : n;
        }

        /// <summary>
        /// Drops the cached kernels only when the spacing really changes, so repeated calls in one
        /// direction reuse them and a switch of direction rebuilds them on the next Run.
        /// </summary>
        protected void SetDestSpacing(double spacing)
        {
            if (spacing != destSpacing)
            {
                destSpacing = spacing;
                kernels = null;
            }
        }

        /// <summary>
        /// Resamples row (along x) or column (along y) number line.
        /// </summary>
        protected void Run(int line)
        {
            if (kernels == null)
            {
                kernels = MagicKernelBase.Kernels(this);
            }
            for (int i = 0; i < kernels.Length; i++)
            {
                MagicKernelBase.Kernel k = kernels[i];
                for (int j = k.Min; j <= k.Max; j++)
                {
                    // Along x the row stays fixed and j walks x; along y, line is the x coordinate
                    // and j walks y.
                    acc.Add(alongX ? src[Limit(j), line] : src[line, Limit(j)], k.WeightsF[j - k.Min]);
                }
                if (alongX)
                {
                    dest[i, line] = acc.Finish();
                }
                else
                {
                    dest[line, i] = acc.Finish();
                }
            }
        }
    }

    public class ResampleableX : Axis
    {
        /// <summary>
        /// f becomes the source spacing against a destination spacing of 1; with f 2 the kernel
        /// width is 2, and destination item 0 takes source indices -1..1, the -1 clamped to 0.
        /// </summary>
        public ResampleableX(Pixmap<T> src, Pixmap<T> dest, double f) : base(src, dest, true, f, 1)
        {
        }

        public void Resample(int row)
        {
            Run(row);
        }
    }

    public class ResampleableY : Axis
    {
        public ResampleableY(Pixmap<T> src, Pixmap<T> dest, double f) : base(src, dest, false, f, 1)
        {
        }

        public void Resample(int col)
        {
            Run(col);
        }
    }

    public class UpDownX : Axis
    {
        public UpDownX(Pixmap<T> src, Pixmap<T> dest) : base(src, dest, true, 1, 1)
        {
        }

        public void UpDown(int row, bool up)
        {
            // Spacing 0.5 places two destination items per source item; spacing 2 places one per
            // two source items, with a kernel width of 2, so item 0 takes source indices -3..3.
            SetDestSpacing(up ? 0.5 : 2);
            Run(row);
        }
    }

    public class UpDownY : Axis
    {
        public UpDownY(Pixmap<T> src, Pixmap<T> dest) : base(src, dest, false, 1, 1)
        {
        }

        public void UpDown(int col, bool up)
        {
            SetDestSpacing(up ? 0.5 : 2);
            Run(col);
        }
    }

    static MagicKernelLite.Accumulator<T, float> NewAccumulator()
    {
        object acc;
        if (typeof(T) == typeof(Color))
        {
            acc = new ColorAccumulator();
        }
        else if (typeof(T) == typeof(Color32))
        {
            acc = new Color32Accumulator();
        }
        else if (typeof(T) == typeof(float))
        {
            acc = new FloatAccumulator();
        }
        else if (typeof(T) == typeof(double))
        {
            acc = new DoubleAccumulator();
        }
        else
        {
            throw new NotSupportedException("No magic-kernel arithmetic for pixels of type " + typeof(T).Name);
        }
        // Going through object lets the concrete accumulator be cast to the generic type; the
        // typeof checks above make the cast match.
        return (MagicKernelLite.Accumulator<T, float>)acc;
    }

    class ColorAccumulator : MagicKernelLite.Accumulator<Color, float>
    {
        Color sum;

        public override void Add(Color v, float w)
        {
            sum.r += w * v.r;
            sum.g += w * v.g;
            sum.b += w * v.b;
            sum.a += w * v.a;
        }

        public override Color Finish()
        {
            Color result = sum;
            sum = new Color();
            return result;
        }
    }

    class Color32Accumulator : MagicKernelLite.Accumulator<Color32, float>
    {
        float r, g, b, a;

        public override void Add(Color32 v, float w)
        {
            r += w * v.r;
            g += w * v.g;
            b += w * v.b;
            a += w * v.a;
        }

        public override Color32 Finish()
        {
            // Sums in float and rounds only here, clamping to 0..255: a sum of 255.6 rounds to 256
            // and is stored as 255.
            Color32 result = new Color32(ToByte(r), ToByte(g), ToByte(b), ToByte(a));
            r = g = b = a = 0;
            return result;
        }

        static byte ToByte(float v)
        {
            return (byte)Mathf.Clamp(Mathf.RoundToInt(v), 0, 255);
        }
    }

    class FloatAccumulator : MagicKernelLite.Accumulator<float, float>
    {
        float sum;

        public override void Add(float v, float w)
        {
            sum += w * v;
        }

        public override float Finish()
        {
            float result = sum;
            sum = 0;
            return result;
        }
    }

    class DoubleAccumulator : MagicKernelLite.Accumulator<double, float>
    {
        double sum;

        public override void Add(double v, float w)
        {
            sum += w * v;
        }

        public override double Finish()
        {
            double result = sum;
            sum = 0;
            return result;
        }
    }
}
