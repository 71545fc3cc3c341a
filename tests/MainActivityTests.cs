/*
 * Runs the app's launcher activity on a Looper, with a local HTTP server set as the default proxy,
 * and checks the picture and layout of the cat ImageView. xUnit builds a new instance for each
 * test, so each test gets its own server, looper and reply. The constructor starts the server and
 * sets the proxy before any test calls Launch. Resources.System is static, so a display size that
 * one test sets stays for the tests that run after it.
 */
using System.Net;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;
using static Android.Views.ViewGroup.LayoutParams;

namespace EndlessCats.Tests
{
    // The app's requests go to a local server: the API's path gets the reply, any other the picture,
    // once the UI thread has run something; if it could not within a second, the reply is empty.
    public class MainActivityTests : IDisposable
    {
        /// <summary>
        /// Its host need not resolve, since the default proxy sends the request to the local server
        /// anyway.
        /// </summary>
        private const string CatReply = "<response><url>http://cat.test/a.png</url></response>";
        private readonly WebApplication server = WebApplication.Create();
        private readonly Looper looper = new Looper();
        private string reply = CatReply;
        /// <summary>
        /// ShowsTheCatThatTheApiNames expects this to decode as a 3 by 2 picture.
        /// </summary>
        private readonly byte[] picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGM40WMDQQxwFgBhHAlhe/p1fgAAAABJRU5ErkJggg==");

        public MainActivityTests()
        {
            // Port 0 lets the system pick a free port, and Urls holds the bound address once the
            // server has started, which the proxy below uses.
            server.Urls.Add("http://127.0.0.1:0");
            server.Run(context =>
            {
                TaskCompletionSource ran = new TaskCompletionSource();
                looper.Post(state => ran.SetResult(), null);
                return !ran.Task.Wait(1000) ? Task.CompletedTask : context.Request.Path == "/api/images/get" ? context.Response.WriteAsync(reply) : context.Response.Body.WriteAsync(picture).AsTask();
            });
            server.StartAsync().Wait();
            WebRequest.DefaultWebProxy = new WebProxy(server.Urls.Single());
        }

        public void Dispose() => server.StopAsync().Wait();

        /// <summary>
        /// Launch blocks until OnCreate has run on the looper, so the views exist when FindViewById
        /// looks them up.
        /// </summary>
        private ImageView LaunchAndFindCat() => Host.Launch(looper).FindViewById<ImageView>(Resource.Id.imgCat);

        [Fact]
        public void ShowsTheCatThatTheApiNames()
        {
            ImageView cat = LaunchAndFindCat();

            // The picture arrives some time after launch, so this polls for up to ten seconds
            // instead of checking once.
            Assert.True(SpinWait.SpinUntil(() => cat.Bitmap != null, 10000));
            Assert.Equal((3, 2), (cat.Bitmap.Width, cat.Bitmap.Height));
        }

        [Theory]
        [InlineData("not xml")]
        [InlineData("<response />")]
        public void ARoundThatFailsShowsNothing(string apiReply)
        {
            reply = apiReply;

            ImageView cat = LaunchAndFindCat();

            // If the looper is still running after two seconds, the bad reply did not crash the UI
            // thread.
            Assert.False(SpinWait.SpinUntil(() => looper.Stopped.IsCompleted, 2000));
            Assert.Null(cat.Bitmap);
        }

        [Theory]
        [InlineData(1920, 1080, MatchParent, WrapContent)]
        [InlineData(1000, 1000, WrapContent, MatchParent)]
        public void LaysTheCatOutByOrientation(int width, int height, int layoutWidth, int layoutHeight)
        {
            // A 1920 by 1080 screen is wider than tall and expects MatchParent by WrapContent; a
            // 1000 by 1000 screen expects the reverse.
            Resources.System.DisplayMetrics.WidthPixels = width;
            Resources.System.DisplayMetrics.HeightPixels = height;

            ViewGroup.LayoutParams layout = LaunchAndFindCat().LayoutParameters;

            Assert.Equal((layoutWidth, layoutHeight), (layout.Width, layout.Height));
        }
    }
}
