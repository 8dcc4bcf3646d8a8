namespace Beldero.Utils
{
    /// <summary>
    /// A w×h pixel buffer, row-major: pixel (x, y) is pixels[x + y*w]. The array may be longer than
    /// w*h, so a buffer can be reused for a smaller image.
    /// </summary>
    public class Pixmap<T>
    {
        public int w;
        public int h;
        public T[] pixels;

        public Pixmap()
        {
        }

        public Pixmap(int w, int h)
        {
            this.w = w;
            this.h = h;
            pixels = new T[w * h];
        }

        /// <summary>
        /// The number of pixels of the image (w*h), not the length of the array.
        /// </summary>
        public int count
        {
            get { return w * h; }
        }

        public T this[int x, int y]
        {
            get { return pixels[x + y * w]; }
            set { pixels[x + y * w] = value; }
        }
    }
}
