using System;
using UnityEngine;

/// <summary>
/// Scaling for pixel buffers
/// </summary>
public static class PixmapColorMagicResampler
{
	#region Public API

	/// <summary>
	/// Creates a resampled copy of an image
	/// </summary>
	public static Beldero.Utils.Pixmap<Color> Resample(Beldero.Utils.Pixmap<Color> pm, double f) {
		// Do horizontal (x), then vertical (y)
		return ResampleY(ResampleX(pm, f), f);
	}

	// Create a resampled copy of an image
	public static Beldero.Utils.Pixmap<Color> Resample(Beldero.Utils.Pixmap<Color> pm, double xf, double yf) {
		// Do horizontal (x), then vertical (y)
		return ResampleY(ResampleX(pm, xf), yf);
	}


	// Resample horizontally
	public static Beldero.Utils.Pixmap<Color> ResampleX(Beldero.Utils.Pixmap<Color> pm, double f) {
		// Source and destination buffers
		Beldero.Utils.Pixmap<Color> src = pm;
		// Width is rounded from f times the source width, so a factor of 0.5 on a 101 pixel row
		// gives 51 columns (50.5 rounds to even, 50, under banker's rounding; 0.5 on 103 gives
		// 52).
		Beldero.Utils.Pixmap<Color> dest = new Beldero.Utils.Pixmap<Color>((int)Math.Round(f * pm.w), pm.h);
		// Resampler
		ResampleableX o = new ResampleableX(src, dest, f);
		// For each row
		for (int j = 0; j < pm.h; j++) {
			// Resample horizontally
			o.Resample(j);
		}
		// Done
		return dest;
	}

	// Resample vertically
	public static Beldero.Utils.Pixmap<Color> ResampleY(Beldero.Utils.Pixmap<Color> pm, double f) {
		// Source and destination buffers
		Beldero.Utils.Pixmap<Color> src = pm;
		// Height uses the same rounding as the width in ResampleX, so the two passes agree on the
		// final size.
		Beldero.Utils.Pixmap<Color> dest = new Beldero.Utils.Pixmap<Color>(pm.w, (int)Math.Round(f * pm.h));
		// Resampler
		ResampleableY o = new ResampleableY(src, dest, f);
		// For each column
		for (int i = 0; i < pm.w; i++) {
			// Resample vertically
			o.Resample(i);
		}
		// Done
		return dest;
	}

	#endregion

	#region Core magic implementation

	// Magic 
	private static void Resample(Resampleable o) {
		// Calculate kernels
		var kerns = MagicKernelBase.Kernels((MagicKernelBase.IFull)o);
		// For each destination item
		for (int i = 0, n = o.DestLength; i < n; i++) {
			// Color fields start at zero, so each destination item is a fresh weighted sum of its
			// kernel taps.
			Color sum = new Color();
			// Kernel i covers source indices Min through Max, and its weights are stored in the
			// same order, so iw must advance in step with j.
			MagicKernelBase.Kernel kern = kerns[i];
			int iw = 0;
			for (int j = kern.Min, m = kern.Max; j <= m; j++) {
				// Weight
				float w = kern.WeightsF[iw];
				// Get pixel
				var c = o[j];
				// Sum up
				sum.r += w * c.r;
				sum.g += w * c.g;
				sum.b += w * c.b;
				sum.a += w * c.a;
				iw++;
			}
			// Writing through the indexer goes to dest while reads come from src, so overwriting
			// item i never disturbs later taps.
			o[i] = sum;
		}
	}


	// Create a resampled copy of an image
	public static Beldero.Utils.Pixmap<Color32> Resample(Beldero.Utils.Pixmap<Color32> pm, double f) {
		// Do horizontal (x), then vertical (y)
		return ResampleY(ResampleX(pm, f), f);
	}

	// Create a resampled copy of an image
	public static Beldero.Utils.Pixmap<Color32> Resample(Beldero.Utils.Pixmap<Color32> pm, double xf, double yf) {
		// Do horizontal (x), then vertical (y)
		return ResampleY(ResampleX(pm, xf), yf);
	}

	// Resample horizontally
	public static Beldero.Utils.Pixmap<Color32> ResampleX(Beldero.Utils.Pixmap<Color32> pm, double f) {
		// Source and destination buffers
		Beldero.Utils.Pixmap<Color32> src = pm;
		Beldero.Utils.Pixmap<Color32> dest = new Beldero.Utils.Pixmap<Color32>((int)Math.Round(f * pm.w), pm.h);
		// Resampler
		ResampleableX32 o = new ResampleableX32(src, dest, f);
		// For each row
		for (int j = 0; j < pm.h; j++) {
			// Resample horizontally
			o.Resample(j);
		}
		// Done
		return dest;
	}

	// Resample vertically
	public static Beldero.Utils.Pixmap<Color32> ResampleY(Beldero.Utils.Pixmap<Color32> pm, double f) {
		// Source and destination buffers
		Beldero.Utils.Pixmap<Color32> src = pm;
		Beldero.Utils.Pixmap<Color32> dest = new Beldero.Utils.Pixmap<Color32>(pm.w, (int)Math.Round(f * pm.h));
		// Resampler
		ResampleableY32 o = new ResampleableY32(src, dest, f);
		// For each column
		for (int i = 0; i < pm.w; i++) {
			// Resample vertically
			o.Resample(i);
		}
		// Done
		return dest;
	}

	// Magic 
	private static void Resample(Resampleable32 o) {
		// Calculate kernels
		var kerns = MagicKernelBase.Kernels((MagicKernelBase.IFull)o);
		// For each destination item
		for (int i = 0, n = o.DestLength; i < n; i++) {
			// Sums are kept in float because weights are fractional; summing in byte would
			// truncate every tap.
			float sum_r = 0;
			float sum_g = 0;
			float sum_b = 0;
			float sum_a = 0;
			MagicKernelBase.Kernel kern = kerns[i];
			int iw = 0;
			for (int j = kern.Min, m = kern.Max; j <= m; j++) {
				// Weight
				float w = kern.WeightsF[iw];
				// Get pixel
				var c = o[j];
				// Sum up
				sum_r += w * c.r;
				sum_g += w * c.g;
				sum_b += w * c.b;
				sum_a += w * c.a;
				iw++;
			}
			// Rounded to the nearest byte; the weights are not negative and sum to 1, so no clamping.
			o[i] = new Color32((byte)(sum_r + 0.5f), (byte)(sum_g + 0.5f), (byte)(sum_b + 0.5f), (byte)(sum_a + 0.5f));
		}
	}

	// Source and destination holder
	private abstract class Base: MagicKernelBase.IUpDown {
		// Source and destination
		public Beldero.Utils.Pixmap<Color> src;
		public Beldero.Utils.Pixmap<Color> dest;
		/// <summary>
		/// max is the last valid source index along the resampled axis; Limit clamps to 0..max so
		/// taps past an edge repeat the edge pixel.
		/// </summary>
		public int max;
		public abstract int DestLength { get; }
		// Methods
		public int Limit(int n) { return n < 0 ? 0 : n > max ? max : n; }
	}

	// Generic resampleable
	private abstract class Resampleable: Base, MagicKernelBase.IFull {
		/// <summary>
		/// f is passed to the kernel builder as the source spacing, with the destination spacing
		/// fixed at 1.
		/// </summary>
		protected double f;
		public abstract Color this[int n] { get; set; }
		public double SrcOrigin { get { return 0;} }
		public double SrcSpacing { get { return f; } }
		public double DestOrigin { get { return 0; }}
		public double DestSpacing { get { return 1; }}
	}

	// Resampled horizontally
	private class ResampleableX: Resampleable {
		// Row vertical index
		private int j;
		/// <summary>
		/// max is set from the source width because this resampler reads along a row.
		/// </summary>
		public ResampleableX(Beldero.Utils.Pixmap<Color> src, Beldero.Utils.Pixmap<Color> dest, double f) {
			this.src = src;
			this.dest = dest;
			this.f = f;
			this.max = src.w - 1;
		}
		/// <summary>
		/// Each call fixes the row, and then the shared loop walks every destination column of that
		/// row.
		/// </summary>
		public void Resample(int j) {
			this.j = j;
			PixmapColorMagicResampler.Resample(this);
		}
		public override int DestLength {
			get { return dest.w; }
		}
		public override Color this[int i] {
			get { return src[Limit(i), j]; }
			set { dest[i, j] = value; }
		}
	}

	// Resampled vertically
	private class ResampleableY: Resampleable {
		// Column horizontal index
		private int i;
		/// <summary>
		/// max is set from the source height because this resampler reads down a column.
		/// </summary>
		public ResampleableY(Beldero.Utils.Pixmap<Color> src, Beldero.Utils.Pixmap<Color> dest, double f) {
			this.src = src;
			this.dest = dest;
			this.f = f;
			this.max = src.h - 1;
		}
		/// <summary>
		/// Each call fixes the column, and then the shared loop walks every destination row of that
		/// column.
		/// </summary>
		public void Resample(int i) {
			this.i = i;
			PixmapColorMagicResampler.Resample(this);
		}
		public override int DestLength {
			get { return dest.h; }
		}
		public override Color this[int j] {
			get { return src[i, Limit(j)]; }
			set { dest[i, j] = value; }
		}
	}

	// Source and destination holder
	private abstract class Base32: MagicKernelBase.IUpDown {
		// Source and destination
		public Beldero.Utils.Pixmap<Color32> src;
		public Beldero.Utils.Pixmap<Color32> dest;
		public int max;
		public abstract int DestLength { get; }
		// Methods
		public int Limit(int n) { return n < 0 ? 0 : n > max ? max : n; }
	}

	// Generic resampleable
	private abstract class Resampleable32: Base32, MagicKernelBase.IFull {
		protected double f;
		public abstract Color32 this[int n] { get; set; }
		public double SrcOrigin { get { return 0;} }
		public double SrcSpacing { get { return f; } }
		public double DestOrigin { get { return 0; }}
		public double DestSpacing { get { return 1; }}
	}

	// Resampled horizontally
	private class ResampleableX32: Resampleable32 {
		// Row vertical index
		private int j;
		public ResampleableX32(Beldero.Utils.Pixmap<Color32> src, Beldero.Utils.Pixmap<Color32> dest, double f) {
			this.src = src;
			this.dest = dest;
			this.f = f;
			this.max = src.w - 1;
		}
		public void Resample(int j) {
			this.j = j;
			PixmapColorMagicResampler.Resample(this);
		}
		public override int DestLength {
			get { return dest.w; }
		}
		public override Color32 this[int i] {
			get { return src[Limit(i), j]; }
			set { dest[i, j] = value; }
		}
	}

	// Resampled vertically
	private class ResampleableY32: Resampleable32 {
		// Column horizontal index
		private int i;
		public ResampleableY32(Beldero.Utils.Pixmap<Color32> src, Beldero.Utils.Pixmap<Color32> dest, double f) {
			this.src = src;
			this.dest = dest;
			this.f = f;
			this.max = src.h - 1;
		}
		public void Resample(int i) {
			this.i = i;
			PixmapColorMagicResampler.Resample(this);
		}
		public override int DestLength {
			get { return dest.h; }
		}
		public override Color32 this[int j] {
			get { return src[i, Limit(j)]; }
			set { dest[i, j] = value; }
		}
	}

	#endregion
}
