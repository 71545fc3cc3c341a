// Stand-in for Android's views. The screen is the console: ImageView prints a line each time its
// picture is set.
using Android.Graphics;
using Android.Views;

namespace Android.Views
{
    public class View
    {
        public int Id { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
    }

    public class ViewGroup : View
    {
        public class LayoutParams(int width, int height)
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public int Width { get; } = width;
            public int Height { get; } = height;
        }
    }
}

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public class ImageView : View
    {
        public Bitmap Bitmap { get; private set; }

        public void SetImageBitmap(Bitmap bm)
        {
            Bitmap = bm;
            // With LayoutParameters unset, this line throws, whereas Android's ImageView takes a
            // picture without layout parameters.
            Console.WriteLine((bm == null ? "no picture" : $"a {bm.Width}x{bm.Height} picture") + $", laid out {LayoutParameters.Width} by {LayoutParameters.Height}");
        }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams(int width, int height) : ViewGroup.LayoutParams(width, height);
    }
}
