/*
 * Supplies the main list's rows from an in-memory list of request records fetched from the service
 * in pages of 20. The constructor and Refresh replace the list with the first page, and LoadMore
 * appends another. GetView binds a record's message and its local date and time to a row.
 */
using System;
using System.Linq;
using Android.Widget;
using Android.App;
using Java.Lang;
using Android.Content;
using Android.Views;
using net.cloudapp.tapdataservice;
using System.Collections.Generic;

namespace TaPDroid
{
    /// <summary>
    /// Holds the loaded requests and builds their list rows; pages are 20 items, and a failed load
    /// keeps the items it had.
    /// </summary>
    class PrayerAdapter : BaseAdapter
    {
        Activity context;

        public List<PrayerInfo> items = new List<PrayerInfo>();

        public PrayerAdapter(Activity con)
        {
            context = con;
            // Loads the first page synchronously during construction, so the list has rows when it
            // is first attached.
            Refresh();
        }

        public void LoadMore()
        {
            BasicHttpBinding_ITaPService client = new BasicHttpBinding_ITaPService();

            try
            {
                // Passes the count already held, so each call asks for rows beyond those loaded;
                // any failure leaves items as they were.
                PrayerInfo[] prayers = client.GetPrayerListPartial(20,true, items.Count, true);
                items.AddRange(prayers);
            }
            catch (System.Exception)
            {
            }
        }

        public void Refresh()
        {
            BasicHttpBinding_ITaPService client = new BasicHttpBinding_ITaPService();

            try
            {
                // The assignment happens only after the call returns, so a failed fetch keeps the
                // old list.
                items = client.GetPrayerListPartial(20, true, 0, true).ToList();
            }
            catch (System.Exception)
            {
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position boxed as a Java object; the record itself comes from
            // GetItemAtPosition.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PrayerInfo item = items[position];
            // Reuses a recycled row when the ListView offers one and inflates list_item only
            // otherwise.
            LinearLayout view = (convertView ?? context.LayoutInflater.Inflate(Resource.Layout.list_item, parent, false)) as LinearLayout;
            var msgView = view.FindViewById(Resource.Id.textMessage) as TextView;
            var dateView = view.FindViewById(Resource.Id.textDate) as TextView;

            msgView.SetText(item.prayerMessage, TextView.BufferType.Normal);
            dateView.SetText(item.prayerDate.Value.ToLocalTime().ToShortDateString()  + " " + item.prayerDate.Value.ToLocalTime().ToShortTimeString()  , TextView.BufferType.Normal);
            return view;
        }

        public PrayerInfo GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}
