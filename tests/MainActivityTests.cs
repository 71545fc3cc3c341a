using System;
using System.Linq;
using System.Net;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace EndlessCats.Tests
{
    // The app's requests go to a local server: the API's path gets the reply, any other the picture.
    public class MainActivityTests : IDisposable
    {
        private const string CatReply = "<response><data><images><image><url>http://cat.test/a.png</url></image></images></data></response>";
        private readonly WebApplication server = WebApplication.Create();
        private string reply = CatReply;
        private byte[] picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGM40WMDQQxwFgBhHAlhe/p1fgAAAABJRU5ErkJggg==");

        public MainActivityTests()
        {
            server.Urls.Add("http://127.0.0.1:0");
            server.Run(context => context.Request.Path == "/api/images/get" ? context.Response.WriteAsync(reply) : context.Response.Body.WriteAsync(picture).AsTask());
            server.StartAsync().Wait();
            WebRequest.DefaultWebProxy = new WebProxy(server.Urls.Single());
        }

        public void Dispose() => server.StopAsync().Wait();

        private ImageView LaunchAndFindCat() => Host.Launch(new Looper()).FindViewById<ImageView>(Resource.Id.imgCat);

        [Fact]
        public void ShowsTheCatThatTheApiNames()
        {
            Bitmap cat = LaunchAndFindCat().Bitmap;

            Assert.Equal((3, 2), (cat.Width, cat.Height));
        }

        [Theory]
        [InlineData("not xml")]
        [InlineData("<response />")]
        [InlineData(CatReply)]
        public void ARoundThatFailsShowsNothing(string apiReply)
        {
            reply = apiReply;
            picture = [1, 2, 3];

            Assert.Null(LaunchAndFindCat().Bitmap);
        }

        [Theory]
        [InlineData(1920, 1080, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)]
        [InlineData(1000, 1000, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent)]
        public void LaysTheCatOutByOrientation(int width, int height, int layoutWidth, int layoutHeight)
        {
            Resources.System.DisplayMetrics.WidthPixels = width;
            Resources.System.DisplayMetrics.HeightPixels = height;

            ViewGroup.LayoutParams layout = LaunchAndFindCat().LayoutParameters;

            Assert.Equal((layoutWidth, layoutHeight), (layout.Width, layout.Height));
        }
    }
}
