/*
 * Shows a cat picture from thecatapi.com in the activity's ImageView and replaces it again and
 * again without end. OnCreate sets the layout and stores the display metrics, then starts
 * BringOnTheCats. Each round of that loop sizes the image view for the orientation, requests an
 * XML reply from the API, takes the first url element from it, downloads and decodes that image on
 * a thread-pool thread, puts it in the view, then waits one minute.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Graphics;

using System.Threading.Tasks;
using System.Net;
using System.IO;
using System.Xml;

namespace EndlessCats
{
    [Activity(Label = "Endless Cats", MainLauncher = true, Icon = "@drawable/icon")]
    public class MainActivity : Activity
    {
        private DisplayMetrics metrics;
        /// <summary>
        /// Width and Height read 0 until OnCreate sets metrics, so before then ScreenOrientation
        /// reports Vertical, since 0 &lt; 0 is false.
        /// </summary>
        public int Width => metrics?.WidthPixels ?? 0;
        public int Height => metrics?.HeightPixels ?? 0;
        /// <summary>
        /// Horizontal only when strictly wider than tall: 1920x1080 gives Horizontal, while a
        /// square screen gives Vertical.
        /// </summary>
        public Orientation ScreenOrientation => Height < Width ? Orientation.Horizontal : Orientation.Vertical;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Main);

            // Must be set before BringOnTheCats starts, because its first step, UpdateUI, reads
            // ScreenOrientation.
            metrics = Resources.DisplayMetrics;

            BringOnTheCats();
        }

        /// <summary>
        /// OnCreate does not await this, so OnCreate returns when the loop reaches its first await.
        /// </summary>
        private async void BringOnTheCats()
        {
            while (true)
            {
                UpdateUI();
                string response = await MakeApiRequest();
                if (!string.IsNullOrEmpty(response))
                {
                    string url = GetUrlFromXML(response);
                    if (!string.IsNullOrEmpty(url))
                    {
                        await ShowPicture(url);
                    }
                }

                // The one-minute wait starts only after the round's download has finished or
                // failed.
                await Task.Delay(60000);
            }
        }

        private async Task<string> MakeApiRequest()
        {
            string response = string.Empty;
            try
            {
                WebRequest request = WebRequest.Create("http://thecatapi.com/api/images/get?format=xml");
                request.ContentType = "xml";
                request.Method = "GET";
                using (WebResponse webResponse = await request.GetResponseAsync())
                using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                {
                    response = await reader.ReadToEndAsync();
                }

                string url = GetUrlFromXML(response);
                await ShowPicture(url);
            }
            catch
            {
                // we tried.  :-/
                response = string.Empty;
            }

            // A network or parse failure gives an empty string, which the loop treats as nothing
            // to show.
            return !string.IsNullOrEmpty(response) ? response : string.Empty;
        }

        private string GetUrlFromXML(string response)
        {
            XmlDocument doc = new XmlDocument();
            // With a null resolver, LoadXml does not fetch external DTDs or entities named in the
            // reply.
            doc.XmlResolver = null;
            doc.LoadXml(response);
            // Finds a url element at any depth. If there is none, the empty node list yields null
            // at index 0, and the method returns "".
            return doc.GetElementsByTagName("url")?[0]?.InnerText ?? string.Empty;
        }

        private async Task<bool> ShowPicture(string url)
        {
            bool success = true;
            try
            {
                Bitmap bitmap = await Task.Run(() => LoadBitmap(url));
                SetImageViewSrc(bitmap);
            }
            catch
            {
                // A failed download or decode leaves the view unchanged and returns false.
                success = false;
            }

            return success;
        }

        private Bitmap LoadBitmap(string url)
        {
            Bitmap imageBitmap = null;
            using (WebClient wc = new WebClient())
            {
                byte[] bytes = wc.DownloadData(url);
                // An empty download leaves imageBitmap null, and that null is passed on as is.
                if (bytes != null && bytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                }
            }

            return imageBitmap;
        }

        private void SetImageViewSrc(Bitmap imageBitmap)
        {
            ImageView imgCat = FindViewById<ImageView>(Resource.Id.imgCat);
            imgCat.SetImageBitmap(imageBitmap);
        }

        private void UpdateUI()
        {
            ImageView imgCat = FindViewById<ImageView>(Resource.Id.imgCat);
            // In landscape the image fills the width and wraps its height. In portrait it fills
            // the height and wraps its width.
            if (ScreenOrientation == Orientation.Horizontal)
                imgCat.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            else
                imgCat.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
        }
    }
}
