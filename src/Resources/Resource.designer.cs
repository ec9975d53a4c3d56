[assembly: Android.Runtime.ResourceDesignerAttribute("TaPDroid.Resource", IsApplication = true)]

namespace TaPDroid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int icon = 0x7f020000;
        }

        public partial class Id
        {
            public const int AboutButton = 0x7f040007;
            public const int AddButton = 0x7f040006;
            public const int AddPrayerButton = 0x7f040001;
            public const int CloseButton = 0x7f04000d;
            public const int Message = 0x7f04000b;
            public const int MoreButton = 0x7f040004;
            public const int NewText = 0x7f040000;
            public const int PrayedFor = 0x7f04000a;
            public const int PrayedForButton = 0x7f04000c;
            public const int PrayerDate = 0x7f040009;
            public const int RefreshButton = 0x7f040005;
            public const int list = 0x7f040008;
            public const int textDate = 0x7f040003;
            public const int textMessage = 0x7f040002;
        }

        public partial class Layout
        {
            public const int AboutScreen = 0x7f030000;
            public const int AddScreen = 0x7f030001;
            public const int list_item = 0x7f030002;
            public const int Main = 0x7f030003;
            public const int PrayerDetails = 0x7f030004;
        }
    }
}
