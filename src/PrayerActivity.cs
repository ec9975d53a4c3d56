/*
 * Shows one request's date, message and prayed-for count, taken from the item the list screen
 * stored statically. The prayed-for button calls the service on a pool thread. The completion
 * handler writes the new count back to the label on the UI thread. Close just finishes the
 * activity.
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
using System.Threading;

namespace TaPDroid
{
    [Activity(Label = "Prayer Details")]
    public class PrayerActivity : Activity
    {
        public PrayerInfo prayer { get; set; }
        BasicHttpBinding_ITaPService client;
        

        protected override void OnCreate(Bundle bundle)
        {
            // Taken from the static set by the list tap, null in a restarted process; it must carry a
            // prayerDate, or the lines below throw.
            prayer = Activity1.currentPrayer;

            base.OnCreate(bundle);
            // Without a handed-over item there is nothing to show, so the screen closes before any
            // layout is set.
            if (prayer == null) { Finish(); return; }

            // Set our view from the "PrayerDetails" layout resource
            SetContentView(Resource.Layout.PrayerDetails);

            TextView dateView = FindViewById<TextView>(Resource.Id.PrayerDate);
            // Shows the stored timestamp as it is, unlike the list rows, which convert it to local
            // time.
            dateView.Text = prayer.prayerDate.Value.ToString();

            TextView prayedForView = FindViewById<TextView>(Resource.Id.PrayedFor);
            prayedForView.Text = prayer.prayedForCount.ToString() + " Prayed For";

            TextView messageView = FindViewById<TextView>(Resource.Id.Message);
            messageView.Text = prayer.prayerMessage;

            Button prayedButton = FindViewById<Button>(Resource.Id.PrayedForButton);
            prayedButton.Click += prayedForButton_Click;

            Button closeButton = FindViewById<Button>(Resource.Id.CloseButton);
            closeButton.Click += closeButton_Click;

            
        }

        void closeButton_Click(object sender, EventArgs e)
        {
            this.Finish();
        }

        void prayedForButton_Click(object sender, EventArgs e)
        {
            ThreadPool.QueueUserWorkItem(o => IncPrayedFor());
        }

        void client_PrayedForCompleted(object sender, PrayedForCompletedEventArgs e)
        {
            // The fallback is the local count plus one. With prayedForCount 4, the label shows 5
            // if the service gives no result or reading it throws, and otherwise shows the
            // service's value, such as 7. The early return still runs the finally block.
            int cnt = prayer.prayedForCount + 1;
            try
            {
                if (e.PrayedForResultSpecified == false)
                    return;
                cnt = e.PrayedForResult;
            }
            catch (Exception)
            {
            }
            finally
            {
                //update the person's UI with the current data
                RunOnUiThread(() =>
                {
                    TextView prayedForView = FindViewById<TextView>(Resource.Id.PrayedFor);
                    prayedForView.Text = cnt.ToString() + " Prayed For";
                });
            }
                
        }

        private void IncPrayedFor()
        {
            client = new BasicHttpBinding_ITaPService();
            client.PrayedForCompleted += new PrayedForCompletedEventHandler(client_PrayedForCompleted);
            client.PrayedForAsync(prayer.prayerIndex, true, Activity1.deviceId.ToString());
        }
    }
}
