using UnityEngine;

using Beldero.Utils;

/// <summary>
/// Magic kernel resampler implementation.
/// </summary>
static public class MagicKernelResamplers_Extensions {

    /// <summary>
    /// Resample pixmap by arbitrary factor.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <param name="f">Resampling factor. Should be &lt;1 (downsample) or &gt;1 (upsample).</param>
    static public Pixmap<T> Resample<T>(this Pixmap<T> pm, double f)
    {
        // The Y pass runs on the result of the X pass, so it sees the new width and the original
        // height. Both passes use the same factor.
        return pm.ResampleX<T>(f).ResampleY<T>(f);
    }

    /// <summary>
    /// Resample pixmap by independent factors in both axes.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <param name="xf">Resampling factor along X axis. Should be &lt;1 (downsample) or &gt;1 (upsample).</param>
    /// <param name="yf">Resampling factor along Y axis. Should be &lt;1 (downsample) or &gt;1 (upsample).</param>
    static public Pixmap<T> Resample<T>(this Pixmap<T> pm, double xf, double yf)
    {
        return pm.ResampleX<T>(xf).ResampleY<T>(yf);
    }

    /// <summary>
    /// Resample pixmap by arbitrary factor only in X axis.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <param name="f">Resampling factor along X axis. Should be &lt;1 (downsample) or &gt;1 (upsample).</param>
    static public Pixmap<T> ResampleX<T>(this Pixmap<T> pm, double f)
    {
        // New width is f times the old one, rounded with Math.Round's default round-half-to-even
        // rule. For example, w=101 and f=0.5 give 50.5, which becomes 50, while w=103 gives 51.5,
        // which becomes 52. Height is kept.
        var npm = new Pixmap<T>((int)System.Math.Round(f * pm.w), pm.h);
        var mr = new MagicKernelResamplers<T>.ResampleableX(pm, npm, f);

        // Each call handles row y; the row count is the same in source and result.
        for (var y = 0; y < pm.h; y++)
        {
            mr.Resample(y);
        }

        return npm;
    }

    /// <summary>
    /// Resample pixmap by arbitrary factor only in Y axis.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <param name="f">Resampling factor along Y axis. Should be &lt;1 (downsample) or &gt;1 (upsample).</param>
    static public Pixmap<T> ResampleY<T>(this Pixmap<T> pm, double f)
    {
        // Same rounding rule as ResampleX, applied to height instead of width.
        var npm = new Pixmap<T>(pm.w, (int)System.Math.Round(f * pm.h));
        var mr = new MagicKernelResamplers<T>.ResampleableY(pm, npm, f);

        for (var x = 0; x < pm.w; x++)
        {
            mr.Resample(x);
        }

        return npm;
    }

    /// <summary>
    /// Upsample pixmap 2x in each axis.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <returns>Upsampled pixmap.</returns>
    static public Pixmap<T> Upsample<T>(this Pixmap<T> pm)
    {
        return pm.UpsampleX<T>().UpsampleY<T>();
    }

    /// <summary>
    /// Upsample pixmap 2x only in X axis.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <returns>Upsampled pixmap.</returns>
    static public Pixmap<T> UpsampleX<T>(this Pixmap<T> pm)
    {
        // Width is exactly doubled with no rounding, so w=7 gives 14.
        var npm = new Pixmap<T>(2 * pm.w, pm.h);
        var mr = new MagicKernelResamplers<T>.UpDownX(pm, npm);

        for (var y = 0; y < pm.h; y++)
        {
            // true selects the 2x up direction. DownsampleX drives the same UpDownX helper with
            // false.
            mr.UpDown(y, true);
        }

        return npm;
    }

    /// <summary>
    /// Upsample pixmap 2x only in Y axis.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <returns>Upsampled pixmap.</returns>
    static public Pixmap<T> UpsampleY<T>(this Pixmap<T> pm)
    {
        var npm = new Pixmap<T>(pm.w, 2 * pm.h);
        var mr = new MagicKernelResamplers<T>.UpDownY(pm, npm);

        for (var x = 0; x < pm.w; x++)
        {
            mr.UpDown(x, true);
        }

        return npm;
    }

    /// <summary>
    /// Downsample pixmap 2x in each axis.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <returns>Downsampled pixmap.</returns>
    static public Pixmap<T> Downsample<T>(this Pixmap<T> pm)
    {
        return pm.DownsampleX<T>().DownsampleY<T>();
    }

    /// <summary>
    /// Downsample pixmap 2x only in X axis.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <returns>Downsampled pixmap.</returns>
    static public Pixmap<T> DownsampleX<T>(this Pixmap<T> pm)
    {
        // Odd widths round up: w=5 gives 3, w=1 gives 1, and w=0 gives 0.
        var npm = new Pixmap<T>((pm.w + 1) / 2, pm.h);
        var mr = new MagicKernelResamplers<T>.UpDownX(pm, npm);

        for (var y = 0; y < pm.h; y++)
        {
            mr.UpDown(y, false);
        }

        return npm;
    }

    /// <summary>
    /// Downsample pixmap 2x only in Y axis.
    /// </summary>
    /// <param name="pm">Input pixmap.</param>
    /// <returns>Downsampled pixmap.</returns>
    static public Pixmap<T> DownsampleY<T>(this Pixmap<T> pm)
    {
        // Odd heights round up: h=5 gives 3.
        var npm = new Pixmap<T>(pm.w, (pm.h + 1) / 2);
        var mr = new MagicKernelResamplers<T>.UpDownY(pm, npm);

        for (var x = 0; x < pm.w; x++)
        {
            mr.UpDown(x, false);
        }

        return npm;
    }
}
