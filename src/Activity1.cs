/*
 * Runs the launcher screen. It loads or creates a per-install device id and shows the request list
 * through a PrayerAdapter. Its buttons reload the list, append more rows, or open the add and
 * about screens. Tapping a row stores that item in a static field and opens the details screen,
 * which reads it back from there. The device id is also static, so the add and details screens can
 * send it with their service calls.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using net.cloudapp.tapdataservice;
using System.IO;

namespace TaPDroid
{
    [Activity(Label = "Thoughts and Prayers", MainLauncher = true, Icon = "@drawable/icon")]
    public class Activity1 : Activity
    {
        PrayerAdapter listAdapter;
        /// <summary>
        /// Empty means no id is loaded yet; GetDeviceId checks for that value to decide whether to
        /// create one.
        /// </summary>
        public static Guid deviceId = Guid.Empty;

        /// <summary>
        /// Hands the tapped item to PrayerActivity: it is set just before that screen starts and
        /// read in its OnCreate, instead of being passed as an intent extra.
        /// </summary>
        public static PrayerInfo currentPrayer;

        /// <summary>
        /// Reads the id from the first line of device.txt in the personal folder. A missing file, a
        /// read error or an unparsable line is swallowed and leaves the id Empty. A fresh GUID then
        /// overwrites the file, so later launches reuse it.
        /// </summary>
        void GetDeviceId()
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string deviceFile = Path.Combine(path, "device.txt");
            try
            {
                using( FileStream fs = File.Open(deviceFile, FileMode.Open, FileAccess.Read))
                using (StreamReader reader = new StreamReader(fs))
                {
                    Activity1.deviceId = Guid.Parse(reader.ReadLine());
                }
            }
            catch (Exception)
            {
                //if we can't do this, just don't use it.
            }
            //either we didn't find the file, we couldn't read it, or we can't parse it, so 
            //assign a new one

            if (Activity1.deviceId == Guid.Empty)
            {
                using (FileStream fs = File.Open(deviceFile, FileMode.Create, FileAccess.Write))
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    Activity1.deviceId = Guid.NewGuid();
                    writer.Write(Activity1.deviceId.ToString());
                }
            }

        }

        protected override void OnCreate(Bundle bundle)
        {
            // Runs before the UI is built, so the id is ready before any other screen can send it.
            GetDeviceId();
            base.OnCreate(bundle);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Main);

            Button moreButton = FindViewById<Button>(Resource.Id.MoreButton);
            moreButton.Click += moreButton_Click;

            Button refreshButton = FindViewById<Button>(Resource.Id.RefreshButton);
            refreshButton.Click += refreshButton_Click;

            Button addButton = FindViewById<Button>(Resource.Id.AddButton);
            addButton.Click += addButton_Click;

            Button aboutButton = FindViewById<Button>(Resource.Id.AboutButton);
            aboutButton.Click += aboutButton_Click;

            listAdapter = new PrayerAdapter(this);

            ListView list = FindViewById<ListView>(Resource.Id.list);
            list.Adapter = listAdapter;
            list.ItemClick += listView_ItemClick;

        }

        void listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ListView list = FindViewById<ListView>(Resource.Id.list);
            PrayerAdapter adapter = (PrayerAdapter)list.Adapter;

            currentPrayer = adapter.GetItemAtPosition(e.Position);

            Intent intent = new Intent(ApplicationContext, typeof(PrayerActivity));
            this.StartActivity(intent);
        }

        void aboutButton_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(ApplicationContext, typeof(AboutActivity));
            this.StartActivity(intent);
        }

        void addButton_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(ApplicationContext, typeof(AddActivity));
            this.StartActivity(intent);
        }

        void refreshButton_Click(object sender, EventArgs e)
        {
            // The adapter raises no change notification, so reassigning it makes the ListView
            // query Count again and rebuild its rows.
            listAdapter.Refresh();

            ListView list = FindViewById<ListView>(Resource.Id.list);
            list.Adapter = listAdapter;
        }

        void moreButton_Click(object sender, EventArgs e)
        {
            // Fetches synchronously on the UI thread, so the screen waits for the service call.
            listAdapter.LoadMore();

            ListView list = FindViewById<ListView>(Resource.Id.list);
            list.Adapter = listAdapter;
        }
    }
}
