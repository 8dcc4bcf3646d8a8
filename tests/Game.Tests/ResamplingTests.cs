/*
 * Checks the image and utility code against small synthetic inputs whose correct output is known
 * without a reference image. A flat image must come back exactly flat, a 0-to-1 step must rise
 * monotonically, alternating one-pixel stripes must blur to 0.5 when shrunk, and conservative
 * resampling must keep the mean. Map builds a Pixmap from a function of (x, y). Turn transposes
 * one, so column passes can be checked with the row checks. The later tests cover TextureTools'
 * scaling, plane mesh and pixel numbering, SimpleGraph, CurveSegmentIterator and ChangeListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldero.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The resampling library (Pixmap resamplers, MagicKernelLite), TextureTools and the Beldero utilities.</summary>
    public class ResamplingTests : World
    {
        static Pixmap<T> Map<T>(int w, int h, Func<int, int, T> at)
        {
            var pm = new Pixmap<T>(w, h);
            // Fills row by row through the indexer, so `at` receives every (x, y) exactly once.
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) pm[x, y] = at(x, y);
            return pm;
        }

        static void Flat(Pixmap<Color> pm, int w, int h, Color c)
        {
            Assert.Equal((w, h), (pm.w, pm.h));
            // Pixels are compared exactly, not within a tolerance, and only the first count
            // entries are checked.
            for (int i = 0; i < pm.count; i++) Assert.True(pm.pixels[i] == c, i + ": " + pm.pixels[i]);
        }

        /// <summary>Each row rises from about 0 to about 1 without a dip or an overshoot.</summary>
        static void Monotone(Pixmap<float> pm)
        {
            for (int y = 0; y < pm.h; y++)
            {
                // The 1e-5 margins allow float rounding, while a dip below the left neighbour or a
                // value past 0 or 1 fails.
                Assert.InRange(pm[0, y], -1e-5f, 0.1f);
                Assert.InRange(pm[pm.w - 1, y], 0.9f, 1 + 1e-5f);
                for (int x = 1; x < pm.w; x++) Assert.True(pm[x, y] >= pm[x - 1, y] - 1e-5f, x + ": " + pm[x - 1, y] + " > " + pm[x, y]);
            }
        }

        static void Stripes(Pixmap<float> pm)
        {
            // Only row 0 is checked, and its first and last columns are skipped, since those edge
            // pixels fall outside the 0.5 expected elsewhere.
            for (int x = 1; x < pm.w - 1; x++) Assert.Equal(0.5f, pm[x, 0], 5);
        }

        /// <summary>
        /// Columns below w / 2 are 0 and the rest are 1. For w = 16, columns 0–7 are 0; for w = 11,
        /// columns 0–4 are 0.
        /// </summary>
        static Pixmap<float> Step(int w, int h) { return Map(w, h, (x, y) => x < w / 2 ? 0f : 1f); }

        /// <summary>A transposed copy, so a column pass can be checked as a row pass.</summary>
        static Pixmap<float> Turn(Pixmap<float> pm) { return Map(pm.h, pm.w, (x, y) => pm[y, x]); }

        [Fact]
        public void ResamplingByAFactorKeepsFlatImagesFlatSizesByTheFactorAndKeepsStepsMonotone()
        {
            Color c = new Color(0.2f, 0.4f, 0.6f, 0.8f);
            var flat = Map(6, 4, (x, y) => c);
            // Output sizes round to the nearest pixel: 6×4 at 2.5 gives 15×10, at (0.5, 1.5) gives
            // 3×6, and 13×7 at 1.75 gives 22.75 → 23 by 12.25 → 12.
            Flat(flat.Resample(2.5), 15, 10, c);
            Flat(flat.Resample(0.5, 1.5), 3, 6, c);
            Flat(PixmapColorMagicResampler.Resample(flat, 2.5), 15, 10, c);
            Flat(PixmapColorMagicResampler.Resample(flat, 0.5, 1.5), 3, 6, c);
            var g = new Color32(99, 1, 254, 255);
            var c32 = PixmapColorMagicResampler.Resample(Map(13, 7, (x, y) => g), 1.75);
            Assert.Equal((23, 12), (c32.w, c32.h));
            Assert.All(c32.pixels, p => Assert.Equal(g, p));
            Assert.All(Map(13, 7, (x, y) => g).Resample(1.75).pixels, p => Assert.Equal(g, p));

            foreach (double f in new[] { 3.0, 1.5, 0.5, 0.25 })
            {
                Pixmap<float> up = Step(16, 3).ResampleX(f);
                // Only the width changes: 16 becomes 48, 24, 8 and 4 for the four factors, while
                // the height stays 3.
                Assert.Equal(((int)Math.Round(16 * f), 3), (up.w, up.h));
                Monotone(up);
                // ResampleY is checked by turning the image, resampling its columns and turning it
                // back, so Monotone sees rows again.
                Monotone(Turn(Turn(Step(16, 3)).ResampleY(f)));
            }
            // Shrinking widens the kernel: one-pixel stripes blur to grey, inside the edges.
            Stripes(Map(12, 1, (x, y) => x % 2 * 1f).ResampleX(0.5));
            // The library's colour resampler and the generic one weigh alike.
            var ramp = Map(8, 8, (x, y) => new Color(x / 7f, y / 7f, x * y / 49f, 1));
            // Both resamplers must agree exactly, pixel for pixel.
            Pixmap<Color> a = ramp.Resample(1.75), b = PixmapColorMagicResampler.Resample(ramp, 1.75);
            Assert.Equal(a.count, b.count);
            for (int i = 0; i < a.count; i++) Assert.True(a.pixels[i] == b.pixels[i], i + ": " + a.pixels[i] + " " + b.pixels[i]);
        }

        [Fact]
        public void UpAndDownByTwoGiveTwiceAndHalfTheSizeAndKeepFlatAndMonotone()
        {
            Color c = new Color(0.5f, 0.25f, 1, 1);
            // Upsample doubles each side. Downsample halves it rounding up (5×3 → 3×2, 11 → 6), so
            // up then down gives back 5×3.
            Flat(Map(5, 3, (x, y) => c).Upsample(), 10, 6, c);
            Flat(Map(5, 3, (x, y) => c).Downsample(), 3, 2, c);
            Flat(Map(5, 3, (x, y) => c).Upsample().Downsample(), 5, 3, c);
            // A double pixmap is checked too, to 6 decimal places.
            Assert.All(Map(5, 3, (x, y) => 0.75).Downsample().pixels, p => Assert.Equal(0.75, p, 6));

            var step = Step(10, 2);
            Assert.Equal(20, step.UpsampleX().w);
            Monotone(step.UpsampleX());
            Assert.Equal(5, step.DownsampleX().w);
            Monotone(step.DownsampleX());
            Assert.Equal(6, Step(11, 2).DownsampleX().w);
            Stripes(Map(12, 1, (x, y) => x % 2 * 1f).DownsampleX());
            Monotone(Turn(Turn(step).UpsampleY()));
            Monotone(Turn(Turn(step).DownsampleY()));
        }

        /// <summary>
        /// Weighted sum as an accumulator. Finish returns the total and resets it, so one instance
        /// serves every output pixel in turn.
        /// </summary>
        class Sum : MagicKernelLite.Accumulator<float, float>
        {
            float s;
            public override void Add(float v, float w) { s += v * w; }
            public override float Finish() { float r = s; s = 0; return r; }
        }

        [Fact]
        public void MagicKernelWeightsAndConservativeResamplingKeepsTheMean()
        {
            // At integer offsets the weights 0.125 + 0.75 + 0.125 sum to 1, and at half offsets
            // 0.5 + 0.5 do. Weights are 0 from 1.5 outward, so the kernel reaches at most three
            // samples and a flat input stays flat.
            Assert.Equal(0.75f, MagicKernelLite.Weight(0f));
            Assert.Equal(0.5f, MagicKernelLite.Weight(0.5f));
            Assert.Equal(0.5f, MagicKernelLite.Weight(-0.5f));
            Assert.Equal(0.125f, MagicKernelLite.Weight(1f));
            Assert.Equal(0f, MagicKernelLite.Weight(1.5f));
            Assert.Equal(0f, MagicKernelLite.Weight(-2f));
            Assert.Equal(0.5, MagicKernelLite.Weight(0.5));

            // A bump well inside a dark image: the edges add nothing, so the mean is kept exactly.
            var bump = Map(16, 12, (x, y) => x >= 6 && x < 10 && y >= 5 && y < 8 ? 1f : 0f);
            // Twelve lit pixels out of 192 give a mean of 0.0625.
            float mean = bump.pixels.Average();
            // Buffers are passed by ref and carried through the loop; they start null.
            Pixmap<float> pm1 = null, pm2 = null;
            foreach (var (xf, yf, w, h) in new[] { (0.5f, 0.5f, 8, 6), (2f, 1.5f, 32, 18), (0.5f, 1f, 8, 12), (1f, 1f, 16, 12) })
            {
                var r = MagicKernelLite.ResampleConservative(bump, new Sum(), xf, yf, ref pm1, ref pm2);
                // Sizes scale by the factors: 16×12 at 0.5 gives 8×6, at (2, 1.5) gives 32×18 and
                // at (0.5, 1) gives 8×12. A factor of 1 still returns a pixmap other than the
                // input.
                Assert.Equal((w, h), (r.w, r.h));
                Assert.NotSame(bump, r);
                // Only the first count pixels form the image, so a reused buffer longer than the
                // result does not enter the mean.
                Assert.Equal(mean, r.pixels.Take(r.count).Average(), 5);
            }
            // Colour bytes: a flat image keeps its value, neither pass loses a level.
            var g = new Color32(99, 1, 254, 255);
            Pixmap<Color32> q1 = null, q2 = null;
            // 13×7 at 0.7 gives 9.1 → 9 by 4.9 → 5, and at 1.25 gives 16.25 → 16 by 8.75 → 9.
            foreach (var (xf, w, h) in new[] { (0.7f, 9, 5), (1.25f, 16, 9) })
            {
                var r = MagicKernelLite.ResampleConservative(Map(13, 7, (x, y) => g), xf, xf, ref q1, ref q2);
                Assert.Equal((w, h), (r.w, r.h));
                Assert.All(r.pixels.Take(r.count), p => Assert.Equal(g, p));
            }
        }

        [Fact]
        public void TextureToolsScaleTexturesMakeThePlaneAndNumberPixels()
        {
            // A 2×1 red and blue source with clamped wrapping, scaled to 4×3. The end columns keep
            // pure red and blue, blue rises left to right in between, and ScaleTextureColors
            // returns the same pixels row-major at x + y·4.
            var src = new Texture2D(2, 1, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp };
            src.SetPixels(new[] { Color.red, Color.blue });
            src.Apply();
            Texture2D big = TextureTools.ScaleTexture(src, 4, 3);
            Assert.Equal((4, 3), (big.width, big.height));
            Color[] colors = TextureTools.ScaleTextureColors(src, 4, 3);
            Assert.Equal(12, colors.Length);
            for (int y = 0; y < 3; y++)
            {
                Assert.True(big.GetPixel(0, y) == Color.red && big.GetPixel(3, y) == Color.blue);
                for (int x = 1; x < 4; x++) Assert.True(big.GetPixel(x, y).b >= big.GetPixel(x - 1, y).b);
                for (int x = 0; x < 4; x++) Assert.Equal((Color32)colors[x + y * 4], (Color32)big.GetPixel(x, y));
            }

            // Sizes of 200×100 give a quad with corners at (±2, ±1). Each corner's UV is 0 or 1,
            // set by the sign of its coordinates.
            Mesh mesh = TextureTools.CreatePlaneMesh(200, 100);
            Vector3[] v = mesh.vertices;
            Assert.Equal(4, v.Length);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(2f, Math.Abs(v[i].x));
                Assert.Equal(1f, Math.Abs(v[i].y));
                Assert.Equal(new Vector2(v[i].x > 0 ? 1 : 0, v[i].y > 0 ? 1 : 0), mesh.uv[i]);
            }
            // Two triangles of one winding covering the 4×2 quad.
            float total = 0;
            for (int t = 0; t < 6; t += 3)
            {
                Vector3 a = v[mesh.triangles[t]], b = v[mesh.triangles[t + 1]], c = v[mesh.triangles[t + 2]];
                // The z part of the 2D cross product. Negative means clockwise with x right and y
                // up, and half its size is the triangle's area: 4 for three corners of the 4×2
                // quad.
                float cross = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
                Assert.True(cross < 0);
                total -= cross / 2;
            }
            Assert.Equal(8f, total);
            Assert.Equal(4, mesh.triangles.Distinct().Count());

            for (int id = 0; id < 35; id++)
            {
                Vector2 p = TextureTools.PixelIDToVector2(7, 5, id);
                // Ids run row-major with width 7: id = x + y·7, so id 17 is (3, 2), and
                // PixelVector2ToID inverts it.
                Assert.Equal(new Vector2(id % 7, id / 7), p);
                Assert.Equal(id, TextureTools.PixelVector2ToID(7, (int)p.x, (int)p.y));
            }
        }

        [Fact]
        public void SimpleGraphLinksFindsDropsInvalidNodesAndClusters()
        {
            var g = new SimpleGraph<int>();
            var n = new[] { 1, 1, 2, 2, 3 }.Select(g.Add).ToArray();
            // Links along the chain are made both ways (true). The later self-link and repeated
            // link add nothing, leaving the end nodes with one link and the inner ones with two.
            for (int i = 0; i < 4; i++) n[i].AddLink(n[i + 1], true);
            n[0].AddLink(n[0]);
            n[0].AddLink(n[1]);
            Assert.Equal(new[] { 1, 2, 2, 2, 1 }, n.Select(x => x.LinksCount));
            // With true as second argument, a node counts as linked to itself.
            Assert.True(n[1].LinkedTo(n[0]) && n[0].LinkedTo(n[1]) && !n[0].LinkedTo(n[2]) && n[0].LinkedTo(n[0], true));
            Assert.True(n[1].LinkedToAll(new[] { n[0], n[2] }) && !n[1].LinkedToAll(new[] { n[0], n[3] }) && n[1].LinkedToAny(new[] { n[3], n[2] }));
            // From n[1], Other(n[0]) gives its other neighbour, and FindLink(2) on n[3] gives the
            // linked node whose data is 2.
            Assert.Same(n[2], n[1].Other(n[0]));
            Assert.Same(n[2], n[3].FindLink(2));
            Assert.Same(n[4], g.Find(3));
            Assert.Same(n[0], SimpleGraph<int>.StartingNode(g.Nodes));

            // Three runs of equal values make three clusters in a chain.
            SimpleGraph<List<SimpleGraph<int>.Node>> clusters = g.ClusterizeData((a, b) => a == b);
            var c = clusters.Nodes.ToArray();
            Assert.Equal(new[] { "1,1", "2,2", "3" }, c.Select(x => string.Join(",", x.Data.Select(d => d.Data))));
            // Each node records its cluster number, counted from 1 in chain order.
            Assert.Equal(new[] { 1, 1, 2, 2, 3 }, n.Select(x => x.Cluster));
            Assert.True(c[0].LinkedTo(c[1]) && c[1].LinkedTo(c[2]) && !c[0].LinkedTo(c[2]) && c[2].LinkedTo(c[1]));

            // Removing with true drops the link on both sides.
            n[2].RemoveLink(n[3], true);
            Assert.False(n[3].LinkedTo(n[2]) || n[2].LinkedTo(n[3]));
            // An invalid node stops counting in NodesCount and vanishes from its neighbours'
            // links. That leaves n[2], which has also lost n[3], with none. Cleanup then removes
            // it from Nodes, and new links to it are refused.
            n[1].Valid = false;
            Assert.Equal(4, g.NodesCount);
            Assert.Equal(0, n[2].LinksCount);
            Assert.Empty(n[0].Links);
            g.Cleanup();
            Assert.Equal(new[] { n[0], n[2], n[3], n[4] }, g.Nodes);
            n[0].AddLink(n[1]);
            Assert.Equal(0, n[0].LinksCount);
        }

        [Fact]
        public void CurveSegmentsComeInOrderWithTheirNeighbours()
        {
            // Each window is a segment p1→p2 with its neighbours p0 and p3. At the ends the
            // missing neighbour repeats the end point, so four points give three segments.
            var it = new CurveSegmentIterator<char>("ABCD");
            var windows = new List<string>();
            while (it.MoveNext()) windows.Add("" + it.p0 + it.p1 + it.p2 + it.p3);
            Assert.Equal(new[] { "AABC", "ABCD", "BCDD" }, windows);

            it = new CurveSegmentIterator<char>("AB");
            Assert.True(it.MoveNext());
            // Two points still make one segment, with both ends repeated; one or zero points make
            // none.
            Assert.Equal("AABB", "" + it.p0 + it.p1 + it.p2 + it.p3);
            Assert.False(it.MoveNext());
            Assert.False(new CurveSegmentIterator<char>("A").MoveNext());
            Assert.False(new CurveSegmentIterator<char>("").MoveNext());
        }

        [Fact]
        public void ChangeListenerCallsBackOnlyWhenTheValueChanges()
        {
            var seen = new List<string>();
            ChangeListener<string> l = null;
            // The callback records l.saved, so seen shows what saved holds at each call. The five
            // updates below give three entries.
            l = new ChangeListener<string>(() => seen.Add(l.saved));
            l.Update("a");
            l.Update("a");
            // changed reports whether the latest Update differed from the saved value.
            Assert.False(l.changed);
            l.Update("b");
            Assert.True(l.changed);
            l.Update(null);
            l.Update(null);
            Assert.Equal(new[] { "a", "a", "b" }, seen);

            int calls = 0;
            // The second argument is the starting value, so Update(3) is no change and only
            // Update(4) calls back, saving 4.
            var pre = new ChangeListener<int>(() => calls++, 3);
            pre.Update(3);
            Assert.Equal(0, calls);
            pre.Update(4);
            Assert.Equal((1, 4), (calls, pre.saved));
        }
    }
}
