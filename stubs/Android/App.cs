// Stand-in for Android.App: Host.Main starts the launcher activity on a UI thread, as a device does.
using System.Reflection;
using System.Xml.Linq;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    public class Activity
    {
        private View[] views;

        public Resources Resources => Resources.System;

        /// <summary>
        /// The base OnCreate does nothing here, so an override that skips base.OnCreate still runs,
        /// unlike Android, which throws SuperNotCalledException.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Only OnCreate runs; Android would go on to call OnStart and OnResume, which this stub
        /// never calls.
        /// </summary>
        internal void PerformCreate() => OnCreate(null);

        // Makes a view of each element of Resources/layout/(the id's name in Resource.Layout).axml.
        public void SetContentView(int layoutResID)
        {
            Type resource = GetType().Assembly.GetType(GetType().Assembly.GetCustomAttribute<ResourceDesignerAttribute>().FullName);
            string name = resource.GetNestedType("Layout").GetFields().First(field => (int)field.GetValue(null) == layoutResID).Name;
            XDocument layout = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml"));
            views = layout.Descendants().Select(element =>
            {
                View view = (View)Activator.CreateInstance(Type.GetType("Android.Widget." + element.Name.LocalName));
                string id = (string)element.Attribute(XName.Get("id", "http://schemas.android.com/apk/res/android"));
                if (id != null)
                {
                    view.Id = (int)resource.GetNestedType("Id").GetField(id.Split('/')[1]).GetValue(null);
                }

                return view;
            }).ToArray();
        }

        public T FindViewById<T>(int id) where T : View => (T)views.FirstOrDefault(view => view.Id == id);
    }

    public static class Host
    {
        // Arguments, if given: the screen's width and height in pixels.
        public static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                Resources.System.DisplayMetrics.WidthPixels = int.Parse(args[0]);
                Resources.System.DisplayMetrics.HeightPixels = int.Parse(args[1]);
            }

            Looper looper = new Looper();
            Launch(looper);
            looper.Stopped.GetAwaiter().GetResult();
        }

        // Returns the launcher activity once the looper has created it, or throws what stopped the looper.
        public static Activity Launch(Looper looper)
        {
            Activity activity = (Activity)Activator.CreateInstance(typeof(Host).Assembly.GetTypes().Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            TaskCompletionSource created = new TaskCompletionSource();
            looper.Post(state =>
            {
                activity.PerformCreate();
                created.SetResult();
            }, null);
            Task.WhenAny(created.Task, looper.Stopped).Unwrap().GetAwaiter().GetResult();
            return activity;
        }
    }
}
