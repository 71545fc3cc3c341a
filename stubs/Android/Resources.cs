// Stand-in for Android's resources: the app's Resource class, and the screen, 1080 by 1920 unless set.
using Android.Util;

namespace Android.Runtime
{
    public class ResourceDesignerAttribute(string fullName) : Attribute
    {
        public string FullName { get; } = fullName;
        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Empty here, while Xamarin.Android updates the app's Resource ids at this call.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920 };
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}
