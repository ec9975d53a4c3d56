/*
 * Shows a static screen from the AboutScreen layout when the main screen's About button starts it;
 * it keeps no state and handles no input.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace TaPDroid
{
    [Activity(Label = "About Thoughts and Prayers")]
    public class AboutActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "AboutScreen" layout resource
            SetContentView(Resource.Layout.AboutScreen);
        }
    }
}
