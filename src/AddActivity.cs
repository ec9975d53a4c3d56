/*
 * Shows a text box for a new request and sends its text, with the device id, to the service when
 * the add button is pressed. The send runs on a pool thread, and its completion event decides
 * whether the screen closes.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using net.cloudapp.tapdataservice;
using System.ComponentModel;

namespace TaPDroid
{
    [Activity(Label = "Add New Prayer")]
    public class AddActivity : Activity
    {
        BasicHttpBinding_ITaPService client;
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "AddScreen" layout resource
            SetContentView(Resource.Layout.AddScreen);

            Button addButton = FindViewById<Button>(Resource.Id.AddPrayerButton);
            addButton.Click += add_Click;
        }

        void add_Click(object sender, EventArgs e)
        {
            // Queued so the click returns at once; each further click starts another send.
            ThreadPool.QueueUserWorkItem(o => AddPrayer());
        }

        private void AddPrayer()
        {
            TextView txtNew = FindViewById<TextView>(Resource.Id.NewText);

            client = new BasicHttpBinding_ITaPService();
            client.AddPrayerCategoryCompleted += new AddPrayerCategoryCompletedEventHandler(client_AddPrayerCategoryCompleted);
            // The completed handler is attached before the call starts, so the result reaches it.
            client.AddPrayerCategoryAsync(Activity1.deviceId.ToString(), txtNew.Text, 0, true);
        }


        /// <summary>
        /// The screen closes only when the add succeeded; on an error the typed text stays.
        /// </summary>
        void client_AddPrayerCategoryCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
                this.Finish();
        }
        
    }
}
