using System;

/// <summary>
/// Builds the magic-kernel weights of one resampling axis. Destination item i sits at
/// DestOrigin + i*DestSpacing and source item j at SrcOrigin + j*SrcSpacing; each destination item
/// takes the source items within ±1.5 kernel widths, weighted by MagicKernelLite.Weight and
/// normalised to sum 1. The kernel width is the larger spacing, so shrinking widens it by 1/f.
/// </summary>
public static class MagicKernelBase
{
    /// <summary>
    /// One axis of a resampler: how many items it writes, and how it clamps a source index.
    /// </summary>
    public interface IUpDown
    {
        int DestLength { get; }
        int Limit(int n);
    }

    /// <summary>
    /// An axis with the positions of its source and destination items.
    /// </summary>
    public interface IFull : IUpDown
    {
        double SrcOrigin { get; }
        double SrcSpacing { get; }
        double DestOrigin { get; }
        double DestSpacing { get; }
    }

    /// <summary>
    /// Weights for source indices Min..Max (WeightsF[0] belongs to Min). The indices are not
    /// clamped: callers pass them through Limit.
    /// </summary>
    public struct Kernel
    {
        public int Min;
        public int Max;
        public float[] WeightsF;
    }

    public static Kernel[] Kernels(IFull o)
    {
        double srcSpacing = o.SrcSpacing;
        double width = Math.Max(srcSpacing, o.DestSpacing);
        Kernel[] kernels = new Kernel[Math.Max(o.DestLength, 0)];
        for (int i = 0; i < kernels.Length; i++)
        {
            double c = o.DestOrigin + i * o.DestSpacing;
            Kernel k;
            k.Min = (int)Math.Ceiling((c - 1.5 * width - o.SrcOrigin) / srcSpacing);
            k.Max = (int)Math.Floor((c + 1.5 * width - o.SrcOrigin) / srcSpacing);
            k.WeightsF = new float[k.Max - k.Min + 1];
            double sum = 0;
            for (int j = k.Min; j <= k.Max; j++)
            {
                sum += MagicKernelLite.Weight((c - o.SrcOrigin - j * srcSpacing) / width);
            }
            for (int j = k.Min; j <= k.Max; j++)
            {
                k.WeightsF[j - k.Min] = (float)(MagicKernelLite.Weight((c - o.SrcOrigin - j * srcSpacing) / width) / sum);
            }
            kernels[i] = k;
        }
        return kernels;
    }
}
