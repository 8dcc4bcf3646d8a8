using System;

/// <summary>
/// Resamples by a separable three-tap quadratic kernel, first along x and then along y. Kernels are
/// cached per thread and reused while the step, start and length stay the same.
/// </summary>
public static class MagicKernelLite
{
	// Configurable settings
	private const int ADDRESSORS_DEFAULT_SIZE = 4096;
	/// <summary>
	/// Minimum sizes for the per-thread tables, so that small images do not force a reallocation on
	/// every call.
	/// </summary>
	private const int WEIGHTS_DEFAULT_SIZE = 16384;

	// Kernel addressor type
	private struct KernelAddressor {
		public int Min;
		public int Max;
		public int addr;
	}

	// Storage that must be kept per thread
	[ThreadStatic] private static KernelAddressor[] addressorsF;
	/// <summary>
	/// These are ThreadStatic, so each thread has its own kernel cache and concurrent calls on
	/// different threads do not share tables.
	/// </summary>
	[ThreadStatic] private static float[] weightsF;
	[ThreadStatic] private static float key_stepF;
	[ThreadStatic] private static float key_startF;
	/// <summary>
	/// A length of -1 never matches a real length, so the first call on a thread always builds
	/// kernels. ThreadStatic initializers run only on the first thread, though, so on other threads
	/// this field starts at 0, and a length-0 call there would skip the build.
	/// </summary>
	[ThreadStatic] private static int key_lenF = -1;

	// Calculate kernel addresssors and weights (float version)
	private static void CalcKernels(float step, float start, int len) {
		// No need to re-calculate kernels if they are the same as what we have
		if (step == key_stepF && start == key_startF && len == key_lenF)
			return;

		// Record keys
		key_stepF = step;
		key_startF = start;
		key_lenF = len;

		// Get storage
		var addrs = addressorsF;
		var wts = weightsF;

		// Addressors storage
		if (addrs == null || addrs.Length < len) {
			addrs = new KernelAddressor[Math.Max(len, ADDRESSORS_DEFAULT_SIZE)];
			addressorsF = addrs;
		}

		// For storage and perf
		var addrs1 = addrs;
		KernelAddressor addr = new KernelAddressor();
		int a=0;

		// A step below 1 means the destination is denser than the source (enlarging), so every
		// output needs exactly three taps around the nearest sample.
		if (step < 1) { // Downsampling
			// Weights storage
			int weightsSize = len*3;
			if (wts == null || wts.Length < weightsSize) {
				wts = new float[Math.Max(weightsSize, WEIGHTS_DEFAULT_SIZE)];
				weightsF = wts;
			}
			var wts1 = wts;

			// Calculate three-tap downsampling kernels
			for (int i = 0; i < len; i++) {
				// Fractional position of center of resampled pixel mapped to source array
				float c = start + (i * step);
				// Integer position of closest original sample
				int c0 = (int)Math.Round(c);
				// Bounds are always three taps
				addr.Min = c0 - 1;
				addr.Max = c0 + 1;
				addr.addr = a;
				// Calculate distance from original sample
				float x = c - c0;
				float x1 = x - 0.5f;
				float x2 = x + 0.5f;
				// There is no need to re-normalize: these weights always add to 1.0
				wts1[a++] = 0.5f * x1 * x1; // Negative tap
				wts1[a++] = 0.75f - x * x; // Center tap
				wts1[a++] = 0.5f * x2 * x2; // Positive tap
				addrs1[i] = addr;
			}
		} else { // Upsampling
			// Determine number of weights
			int weightsSize = (int)Math.Ceiling(len * (step * 3 + 1));
			// Weights storage
			if (wts == null || wts.Length < weightsSize) {
				wts = new float[Math.Max(weightsSize, WEIGHTS_DEFAULT_SIZE)];
				weightsF = wts;
			}
			var wts1 = wts;

			// Calculate kernels
			for (int i = 0; i < len; i++) {
				// Fractional position of center of resampled pixel mapped to source array
				float c = start + (i * step);
				// Integer positions of leftmost and rightmost original samples that cover the kernel
				float supp = 1.5f * step;
				addr.Min = (int)Math.Ceiling(c - supp);
				addr.Max = (int)Math.Floor(c + supp);
				addr.addr = a;
				int first = a;
				int count = addr.Max-addr.Min+1;
				// Calculate unnormalized weights
				float sum = 0;
				for (int j = addr.Min; j <= addr.Max; j++) {
					// The tap offset is scaled back to kernel units, so Weight always sees values
					// in −1.5..1.5.
					float w = Weight((j-c) / step);
					wts1[a++] = w;
					sum += w;
				}
				// Normalize to unity gain
				float scale = 1 / sum;
				for (int j = first; j < first+count; j++) {
					wts1[j] *= scale;
				}
				addrs1[i] = addr;
			}
		}
	}

	// The magic kernel
	public static float Weight(float x) {
		// Piecewise quadratic B-spline with support of ±1.5. It is continuous, with value 0.125 at
		// ±0.5 from either side.
		if (x < -1.5f || x > 1.5f)
			return 0.0f;
		if (x < -0.5f) {
			var t = x + 1.5f;
			return 0.5f * t * t;
		}
		if (x > 0.5f) {
			var t = x - 1.5f;
			return 0.5f * t * t;
		}
		return 3.0f / 4.0f - x * x;
	}

	// Weighted sample accumulator
	public abstract class Accumulator<T, TCoef> {
		/// <summary>
		/// Add is called once per tap, and then Finish returns the weighted result. Finish must
		/// also reset the state, because the same accumulator is reused for every pixel.
		/// </summary>
		public abstract void Add(T v, TCoef w);
		public abstract T Finish();
	}

	// Conservative wrapper (float version)
	public static Beldero.Utils.Pixmap<T> ResampleConservative<T>(Beldero.Utils.Pixmap<T> pm, Accumulator<T, float> acc, float xf, float yf, ref Beldero.Utils.Pixmap<T> pm1, ref Beldero.Utils.Pixmap<T> pm2) {
		// Source size
		int sw = pm.h;

		// Destination size
		// Use round instead of ceiling here to adjust for potential floating point error in computing factors
		int dwn = (int)Math.Round(xf * pm.w);
		// Neither rounded size is checked against zero, so a very small factor can produce an
		// empty dimension.
		int dhn = (int)Math.Round(yf * pm.h);
		// After the x pass the buffer has dwn columns and the source's row count; sw holds the
		// source height despite its name.
		int dwnsw = dwn*sw;
		int dwndhn = dwn*dhn;
		// Sizes of temporary buffers
		int len1 = pm1 == null ? 0 : pm1.pixels.Length;
		int len2 = pm2 == null ? 0 : pm2.pixels.Length;

		// Accumulator flush
		acc.Finish();

		// Horizontal resample
		Beldero.Utils.Pixmap<T> pmh;
		// A factor of exactly 1 skips the x pass and reads the source directly.
		if (xf != 1f) {
			// Horizontal resample yields dwn*sw samples.
			// Choose which temporary buffer to copy from
			pmh = ConservativeChoice(dwnsw, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmh.w = dwn;
			pmh.h = sw;
			var src1 = pm;
			var dest1 = pmh;
			// Saturation for source samples outside source bounds
			int swj1 = src1.w - 1;
			// Calculate reciprocal stepping factor (dest to source)
			// and starting sample offset for centering
			float step = 1.0f / xf;
			// This centers destination pixels on the source pixels. Example: xf 0.5 gives step 2
			// and start 0.5, so output 0 sits between source pixels 0 and 1.
			float start = (step - 1) * 0.5f;
			int destlen = dest1.w;
			// Calculate kernels
			CalcKernels(step, start, dest1.w);
			// Get information for for loop
			var addrs = addressorsF;
			var wts = weightsF;
			var src_pixels = src1.pixels;
			int src_w = src1.w;
			var dest_pixels = dest1.pixels;
			int dest_w = dest1.w;
			// For each row
			for (int j = 0; j < src1.h; j++) {
				// Kernels are the same for every row, so the weight cursor k restarts at zero for
				// each row.
				int k = 0;
				// For each destination pixel
				for (int i = 0; i < destlen; i++) {
					// Get address and length of kernel, store in stack
					KernelAddressor addr = addrs[i];
					// For each source sample covered by kernel
					for (int n = addr.Min; n <= addr.Max; n++) {
						// Supply next sample and weight to accumulator
						acc.Add(src_pixels[(n < 0 ? 0 : (n > swj1 ? swj1 : n)) + (j*src_w)], wts[k++]);
					}
					// Write output of accumulator to destination pixels
					dest_pixels[i + (j*dest_w)] = acc.Finish();
				}
			}
		} else
			pmh = pm;

		// Vertical resample
		Beldero.Utils.Pixmap<T> pmv;
		if (yf != 1f) {
			// Vertical resample yields dwn*dhn samples.
			// Choose a temporary buffer to copy from.
			pmv = ConservativeChoice(dwndhn, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmv.w = dwn;
			pmv.h = dhn;
			var src2 = pmh;
			var dest2 = pmv;
			// Saturation for source samples outside source bounds
			int shj1 = src2.h - 1;
			// Calculate reciprocal stepping factor (dest to source)
			// and starting sample offset for centering
			float step = 1.0f / yf;
			float start = (step - 1) * 0.5f;
			int destlen = dest2.h;
			// Calculate kernels
			CalcKernels(step, start, dest2.h);
			// Get information for for loop
			var addrs = addressorsF;
			var wts = weightsF;
			var src_pixels = src2.pixels;
			int src_w = src2.w;
			var dest_pixels = dest2.pixels;
			int dest_w = dest2.w;
			// For each column
			for (int i = 0; i < src2.w; i++) {
				int k = 0;
				// For each destination pixel
				for (int j = 0; j < destlen; j++) {
					// Get address and length of kernel, store in stack
					KernelAddressor addr = addrs[j];
					// For each source sample covered by kernel
					for (int n = addr.Min; n <= addr.Max; n++) {
						// Supply next sample and weight to accumulator
						acc.Add(src_pixels[i + ((n < 0 ? 0 : (n > shj1 ? shj1 : n)) * src_w)], wts[k++]);
					}
					// Write output of accumulator to destination pixels
					dest_pixels[i + (j*dest_w)] = acc.Finish();
				}
			}
		} else if (xf == 1) {
			// Copy source buffer into a temporary buffer
			pmv = ConservativeChoice(dwndhn, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmv.w = dwn;
			pmv.h = dhn;
			// Copy horizontal result or source buffer to output
			Array.Copy(pmh.pixels, pmv.pixels, pmh.count);
		} else
			pmv = pmh;

		// Done
		return pmv;
	}


	// Storage that must be kept per thread
	[ThreadStatic] private static KernelAddressor[] addressorsD;
	[ThreadStatic] private static double[] weightsD;
	[ThreadStatic] private static double key_stepD;
	[ThreadStatic] private static double key_startD;
	[ThreadStatic] private static int key_lenD = -1;

	// Calculate kernel addresssors and weights (double version)
	private static void CalcKernels(double step, double start, int len) {
		// No need to re-calculate kernels if they are the same as what we have
		if (step == key_stepD && start == key_startD && len == key_lenD)
			return;

		// Record keys
		key_stepD = step;
		key_startD = start;
		key_lenD = len;

		// Get storage
		var addrs = addressorsD;
		var wts = weightsD;

		// Addressors storage
		if (addrs == null || addrs.Length < len) {
			addrs = new KernelAddressor[Math.Max(len, ADDRESSORS_DEFAULT_SIZE)];
			addressorsD = addrs;
		}

		// For storage and perf
		var addrs1 = addrs;
		KernelAddressor addr = new KernelAddressor();
		int a=0;

		if (step < 1) { // Downsampling
			// Weights storage
			int weightsSize = len*3;
			if (wts == null || wts.Length < weightsSize) {
				wts = new double[Math.Max(weightsSize, WEIGHTS_DEFAULT_SIZE)];
				weightsD = wts;
			}
			var wts1 = wts;

			// Calculate three-tap downsampling kernels
			for (int i = 0; i < len; i++) {
				// Fractional position of center of resampled pixel mapped to source array
				double c = start + (i * step);
				// Integer position of closest original sample
				int c0 = (int)Math.Round(c);
				// Bounds are always three taps
				addr.Min = c0 - 1;
				addr.Max = c0 + 1;
				addr.addr = a;
				// Calculate distance from original sample
				double x = c - c0;
				double x1 = x - 0.5;
				double x2 = x + 0.5;
				// There is no need to re-normalize: these weights always add to 1.0
				wts1[a++] = 0.5 * x1 * x1; // Negative tap
				wts1[a++] = 0.75 - x * x; // Center tap
				wts1[a++] = 0.5 * x2 * x2; // Positive tap
				addrs1[i] = addr;
			}
		} else { // Upsampling
			int weightsSize = (int)Math.Ceiling(len * (step * 3 + 1));
			if (wts == null || wts.Length < weightsSize) {
				wts = new double[Math.Max(weightsSize, WEIGHTS_DEFAULT_SIZE)];
				weightsD = wts;
			}
			var wts1 = wts;

			// Calculate kernels
			for (int i = 0; i < len; i++) {
				// Fractional position of center of resampled pixel mapped to source array
				double c = start + (i * step);
				// Integer positions of leftmost and rightmost original samples that cover the kernel
				double supp = 1.5 * step;
				addr.Min = (int)Math.Ceiling(c - supp);
				addr.Max = (int)Math.Floor(c + supp);
				addr.addr = a;
				int first = a;
				int count = addr.Max-addr.Min+1;
				// Calculate unnormalized weights
				double sum = 0;
				for (int j = addr.Min; j <= addr.Max; j++) {
					double w = Weight((j-c) / step);
					wts1[a++] = w;
					sum += w;
				}
				// Normalize to unity gain
				double scale = 1 / sum;
				for (int j = first; j < first+count; j++) {
					wts1[j] *= scale;
				}
				addrs1[i] = addr;
			}
		}
	}

	// The magic kernel (double version)
	public static double Weight(double x) {
		if (x < -1.5 || x > 1.5)
			return 0.0;
		if (x < -0.5) {
			var t = x + 1.5;
			return 0.5 * t * t;
		}
		if (x > 0.5) {
			var t = x - 1.5;
			return 0.5 * t * t;
		}
		return 3.0 / 4.0 - x * x;
	}

	// Conservative wrapper (double version)
	public static Beldero.Utils.Pixmap<T> ResampleConservative<T>(Beldero.Utils.Pixmap<T> pm, Accumulator<T, double> acc, double xf, double yf, ref Beldero.Utils.Pixmap<T> pm1, ref Beldero.Utils.Pixmap<T> pm2) {
		// Source size
		int sw = pm.h;

		// Destination size
		// Use round instead of ceiling here to adjust for potential floating point error in computing factors
		int dwn = (int)Math.Round(xf * pm.w);
		int dhn = (int)Math.Round(yf * pm.h);
		int dwnsw = dwn*sw;
		int dwndhn = dwn*dhn;
		// Sizes of temporary buffers
		int len1 = pm1 == null ? 0 : pm1.pixels.Length;
		int len2 = pm2 == null ? 0 : pm2.pixels.Length;

		// Accumulator flush
		acc.Finish();

		// Horizontal resample
		Beldero.Utils.Pixmap<T> pmh;
		if (xf != 1.0) {
			// Horizontal resample yields dwn*sw samples.
			// Choose which temporary buffer to copy from
			pmh = ConservativeChoice(dwnsw, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmh.w = dwn;
			pmh.h = sw;
			var src1 = pm;
			var dest1 = pmh;
			// Saturation for source samples outside source bounds
			int swj1 = src1.w - 1;
			// Calculate reciprocal stepping factor (dest to source)
			// and starting sample offset for centering
			double step = 1.0 / xf;
			double start = (step - 1) * 0.5;
			int destlen = dest1.w;
			// Calculate kernels
			CalcKernels(step, start, dest1.w);
			// Get information for for loop
			var addrs = addressorsD;
			var wts = weightsD;
			var src_pixels = src1.pixels;
			int src_w = src1.w;
			var dest_pixels = dest1.pixels;
			int dest_w = dest1.w;
			// For each row
			for (int j = 0; j < src1.h; j++) {
				int k = 0;
				// For each destination pixel
				for (int i = 0; i < destlen; i++) {
					// Get address and length of kernel, store in stack
					KernelAddressor addr = addrs[i];
					// For each source sample covered by kernel
					for (int n = addr.Min; n <= addr.Max; n++) {
						// Supply next sample and weight to accumulator
						acc.Add(src_pixels[(n < 0 ? 0 : (n > swj1 ? swj1 : n)) + (j*src_w)], wts[k++]);
					}
					// Write output of accumulator to destination pixels
					dest_pixels[i + (j*dest_w)] = acc.Finish();
				}
			}
		} else
			pmh = pm;

		// Vertical resample
		Beldero.Utils.Pixmap<T> pmv;
		if (yf != 1.0) {
			// Vertical resample yields dwn*dhn samples.
			// Choose a temporary buffer to copy from.
			pmv = ConservativeChoice(dwndhn, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmv.w = dwn;
			pmv.h = dhn;
			var src2 = pmh;
			var dest2 = pmv;
			// Saturation for source samples outside source bounds
			int shj1 = src2.h - 1;
			// Calculate reciprocal stepping factor (dest to source)
			// and starting sample offset for centering
			double step = 1.0 / yf;
			double start = (step - 1) * 0.5;
			int destlen = dest2.h;
			// Calculate kernels
			CalcKernels(step, start, dest2.h);
			// Get information for for loop
			var addrs = addressorsD;
			var wts = weightsD;
			var src_pixels = src2.pixels;
			int src_w = src2.w;
			var dest_pixels = dest2.pixels;
			int dest_w = dest2.w;
			// For each column
			for (int i = 0; i < src2.w; i++) {
				int k = 0;
				// For each destination pixel
				for (int j = 0; j < destlen; j++) {
					// Get address and length of kernel, store in stack
					KernelAddressor addr = addrs[j];
					// For each source sample covered by kernel
					for (int n = addr.Min; n <= addr.Max; n++) {
						// Supply next sample and weight to accumulator
						acc.Add(src_pixels[i + ((n < 0 ? 0 : (n > shj1 ? shj1 : n)) * src_w)], wts[k++]);
					}
					// Write output of accumulator to destination pixels
					dest_pixels[i + (j*dest_w)] = acc.Finish();
				}
			}
		} else if (xf == 1) {
			// Copy source buffer into a temporary buffer
			pmv = ConservativeChoice(dwndhn, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmv.w = dwn;
			pmv.h = dhn;
			// Copy horizontal result or source buffer to output
			Array.Copy(pmh.pixels, pmv.pixels, pmh.count);
		} else
			pmv = pmh;

		// Done
		return pmv;
	}

	// Conservative wrapper (color32 version)
	public static Beldero.Utils.Pixmap<UnityEngine.Color32> ResampleConservative(Beldero.Utils.Pixmap<UnityEngine.Color32> pm, float xf, float yf, ref Beldero.Utils.Pixmap<UnityEngine.Color32> pm1, ref Beldero.Utils.Pixmap<UnityEngine.Color32> pm2) {
		// Source size
		int sw = pm.h;

		// Destination size
		// Use round instead of ceiling here to adjust for potential floating point error in computing factors
		int dwn = (int)Math.Round(xf * pm.w);
		int dhn = (int)Math.Round(yf * pm.h);
		int dwnsw = dwn*sw;
		int dwndhn = dwn*dhn;
		// Sizes of temporary buffers
		int len1 = pm1 == null ? 0 : pm1.pixels.Length;
		int len2 = pm2 == null ? 0 : pm2.pixels.Length;

		// Horizontal resample
		Beldero.Utils.Pixmap<UnityEngine.Color32> pmh;
		if (xf != 1f) {
			// Horizontal resample yields dwn*sw samples.
			// Choose which temporary buffer to copy from
			pmh = ConservativeChoice(dwnsw, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmh.w = dwn;
			pmh.h = sw;
			var src1 = pm;
			var dest1 = pmh;
			// Saturation for source samples outside source bounds
			int swj1 = src1.w - 1;
			// Calculate reciprocal stepping factor (dest to source)
			// and starting sample offset for centering
			float step = 1.0f / xf;
			float start = (step - 1) * 0.5f;
			int destlen = dest1.w;
			// Calculate kernels
			CalcKernels(step, start, dest1.w);
			// Get information for for loop
			var addrs = addressorsF;
			var wts = weightsF;
			var src_pixels = src1.pixels;
			int src_w = src1.w;
			var dest_pixels = dest1.pixels;
			int dest_w = dest1.w;
			// For each row
			for (int j = 0; j < src1.h; j++) {
				int k = 0;
				// For each destination pixel
				for (int i = 0; i < destlen; i++) {
					float r = 0.0f;
					float g = 0.0f;
					float b = 0.0f;
					float a = 0.0f;
					KernelAddressor addr = addrs[i];
					for (int n = addr.Min; n <= addr.Max; n++) {
						float wt = wts[k++];
						UnityEngine.Color32 x = src_pixels[(n < 0 ? 0 : (n > swj1 ? swj1 : n)) + (j*src_w)];
						r += wt * x.r;
						g += wt * x.g;
						b += wt * x.b;
						a += wt * x.a;
					}
					// Rounded to the nearest byte; the weights are not negative, so no clamping.
					dest_pixels[i + (j*dest_w)] = new UnityEngine.Color32((byte)(r + 0.5f), (byte)(g + 0.5f), (byte)(b + 0.5f), (byte)(a + 0.5f));
				}
			}
		} else
			pmh = pm;

		// Vertical resample
		Beldero.Utils.Pixmap<UnityEngine.Color32> pmv;
		if (yf != 1f) {
			// Vertical resample yields dwn*dhn samples.
			// Choose a temporary buffer to copy from.
			pmv = ConservativeChoice(dwndhn, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmv.w = dwn;
			pmv.h = dhn;
			var src2 = pmh;
			var dest2 = pmv;
			// Saturation for source samples outside source bounds
			int shj1 = src2.h - 1;
			// Calculate reciprocal stepping factor (dest to source)
			// and starting sample offset for centering
			float step = 1.0f / yf;
			float start = (step - 1) * 0.5f;
			int destlen = dest2.h;
			// Calculate kernels
			CalcKernels(step, start, dest2.h);
			// Get information for for loop
			var addrs = addressorsF;
			var wts = weightsF;
			var src_pixels = src2.pixels;
			int src_w = src2.w;
			var dest_pixels = dest2.pixels;
			int dest_w = dest2.w;
			// For each column
			for (int i = 0; i < src2.w; i++) {
				int k = 0;
				// For each destination pixel
				for (int j = 0; j < destlen; j++) {
					float r = 0.0f;
					float g = 0.0f;
					float b = 0.0f;
					float a = 0.0f;
					KernelAddressor addr = addrs[j];
					for (int n = addr.Min; n <= addr.Max; n++) {
						float wt = wts[k++];
						UnityEngine.Color32 x = src_pixels[i + ((n < 0 ? 0 : (n > shj1 ? shj1 : n)) * src_w)];
						r += wt * x.r;
						g += wt * x.g;
						b += wt * x.b;
						a += wt * x.a;
					}
					dest_pixels[i + (j*dest_w)] = new UnityEngine.Color32((byte)(r + 0.5f), (byte)(g + 0.5f), (byte)(b + 0.5f), (byte)(a + 0.5f));
				}
			}
		} else if (xf == 1) {
			// Copy source buffer into a temporary buffer
			pmv = ConservativeChoice(dwndhn, ref pm1, ref len1, ref pm2, ref len2);
			// Store new dimensions for this pass
			pmv.w = dwn;
			pmv.h = dhn;
			// Copy horizontal result or source buffer to output
			Array.Copy(pmh.pixels, pmv.pixels, pmh.count);
		} else
			pmv = pmh;

		// Done
		return pmv;
	}

	// Helper for memory-optimized wrappers
	private static Beldero.Utils.Pixmap<T> ConservativeChoice<T>(int len, ref Beldero.Utils.Pixmap<T> pm1, ref int len1, ref Beldero.Utils.Pixmap<T> pm2, ref int len2) {
		if (len <= len1)
			if (len >= len2 || len1 <= len2)
				{ len1 = -1; return pm1; }
			else
				{ len2 = -1; return pm2; }
		else if (len <= len2) {
			len2 = -1;
			return pm2;
		} else if (len2 < 0) {
			if (pm1 == null) pm1 = new Beldero.Utils.Pixmap<T>();
			pm1.pixels = new T[len];
			len1 = -1;
			return pm1;
		} else if (len1 < 0) {
			if (pm2 == null) pm2 = new Beldero.Utils.Pixmap<T>();
			pm2.pixels = new T[len];
			len2 = -1;
			return pm2;
		} else if (len1 < len2) {
			if (pm1 == null) pm1 = new Beldero.Utils.Pixmap<T>();
			pm1.pixels = new T[len];
			len1 = -1;
			return pm1;
		} else {
			if (pm2 == null) pm2 = new Beldero.Utils.Pixmap<T>();
			pm2.pixels = new T[len];
			len2 = -1;
			return pm2;
		}
	}
}
