// Stand-in for Android.Graphics: decoding is handed on to StbImageSharp; a Bitmap keeps the size.
using StbImageSharp;

namespace Android.Graphics
{
    public class Bitmap
    {
        public int Width { get; init; }
        public int Height { get; init; }
    }

    public static class BitmapFactory
    {
        // Null where the bytes are no picture, as on a device.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            try
            {
                ImageResult image = ImageResult.FromStream(new MemoryStream(data, offset, length));
                return new Bitmap { Width = image.Width, Height = image.Height };
            }
            catch
            {
                return null;
            }
        }
    }
}
