// Stand-in for the Android device: starts the app's MainLauncher activity, then takes typed commands
// (tap ID, type ID TEXT, item N, back, wait) and prints the top screen after each.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Device
    {
        public static void Main(string[] args)
        {
            Console.Write(Launch(Assembly.LoadFrom(args[0])));
            string line;
            while (Activity.Stack.Count > 0 && (line = Console.ReadLine()) != null)
                Console.Write(Command(line));
        }

        public static string Launch(Assembly app)
        {
            Type main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            lock (Activity.Stack)
            {
                Activity.Stack.Clear();
                // The launcher starts from a bare Activity and a null context, which this Intent
                // ignores.
                new Activity().StartActivity(new Intent(null, main));
                return Screen();
            }
        }

        public static string Command(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3);
            if (words[0] == "wait")
                Thread.Sleep(1000);
            lock (Activity.Stack)
            {
                Activity top = Activity.Stack.Last();
                switch (words[0])
                {
                    case "tap": Find(top, words[1]).PerformClick(); break;
                    case "type": ((TextView)Find(top, words[1])).Text = words.Length > 2 ? words[2] : ""; break;
                    case "item": top.Content.All().OfType<AdapterView>().First().PerformItemClick(int.Parse(words[1])); break;
                    case "back": top.Finish(); break;
                }
                return Screen();
            }
        }

        static View Find(Activity activity, string name)
        {
            return activity.Content.All().First(v => v.Name == name);
        }

        static string Screen()
        {
            var screen = new StringBuilder();
            Activity top = Activity.Stack.LastOrDefault();
            if (top != null)
            {
                screen.AppendLine("== " + top.GetType().GetCustomAttribute<ActivityAttribute>().Label + " ==");
                Print(top.Content, screen, "");
            }
            return screen.ToString();
        }

        // Each view's id name and text; a list's rows as its adapter builds them.
        static void Print(View view, StringBuilder screen, string prefix)
        {
            string[] parts = new[] { view.Name, (view as TextView)?.Text }.Where(s => s != null).ToArray();
            if (parts.Length > 0)
                screen.AppendLine(prefix + string.Join(": ", parts));
            if (view is AdapterView list && list.Adapter != null)
                for (int i = 0; i < list.Adapter.Count; i++)
                    Print(list.Adapter.GetView(i, null, list), screen, prefix + "[" + i + "] ");
            if (view is ViewGroup group)
                foreach (View child in group.Children)
                    Print(child, screen, prefix);
        }
    }
}
