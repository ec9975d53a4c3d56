// Stand-in for the Android host (Mono.Android): the members the app calls. Views are built from the
// app's Resources/layout/*.axml beside its assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Runtime
{
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Content
{
    public class Context { }

    public class Intent
    {
        public Intent(Context context, Type type) { Type = type; }
        internal Type Type { get; }
    }
}

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    public class Activity : Context
    {
        // The back stack, top last; its lock stands for the UI thread.
        internal static readonly List<Activity> Stack = new List<Activity>();
        internal View Content;

        protected virtual void OnCreate(Bundle bundle) { }

        /// <summary>
        /// Unlike Android, which returns the application's own context, this ApplicationContext is
        /// the activity itself.
        /// </summary>
        public void SetContentView(int layoutResId) { Content = LayoutInflater.Inflate(layoutResId, null, false); }

        public T FindViewById<T>(int id) where T : View { return (T)Content.FindViewById(id); }

        public void StartActivity(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Type);
            lock (Stack) Stack.Add(activity);
            // Android creates the new activity later through the system; this stub builds it and
            // runs OnCreate(null) at once, inside the caller's call.
            activity.OnCreate(null);
        }

        public void Finish() { lock (Stack) Stack.Remove(this); }

        /// <summary>
        /// Android posts the action to the UI thread when called from another thread; this stub
        /// runs it at once on the calling thread while holding the stack's lock.
        /// </summary>
        public void RunOnUiThread(Action action) { lock (Stack) action(); }

        public Context ApplicationContext { get { return this; } }

        public LayoutInflater LayoutInflater { get { return new LayoutInflater(GetType().Assembly); } }
    }
}

namespace Android.Views
{
    public class View
    {
        internal string Name;
        internal int Id;
        public event EventHandler Click;
        internal void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }

        internal IEnumerable<View> All()
        {
            return new[] { this }.Concat((this as ViewGroup)?.Children.SelectMany(c => c.All()) ?? Enumerable.Empty<View>());
        }

        public View FindViewById(int id)
        {
            return All().FirstOrDefault(v => v.Id == id);
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
    }

    public class LayoutInflater
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Type ids;
        readonly Type layouts;
        readonly string folder;

        internal LayoutInflater(Assembly app)
        {
            Type resource = app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName);
            ids = resource.GetNestedType("Id");
            layouts = resource.GetNestedType("Layout");
            folder = Path.Combine(Path.GetDirectoryName(new Uri(app.CodeBase).LocalPath), "Resources", "layout");
        }

        /// <summary>
        /// root and attachToRoot are ignored here, so the view is never attached, unlike Android.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            string name = layouts.GetFields().First(f => (int)f.GetValue(null) == resource).Name;
            return Build(XElement.Load(Path.Combine(folder, name + ".axml")));
        }

        View Build(XElement element)
        {
            var view = (View)Activator.CreateInstance(Type.GetType("Android.Widget." + element.Name.LocalName));
            string id = (string)element.Attribute(android + "id");
            if (id != null)
            {
                view.Name = id.Substring("@+id/".Length);
                view.Id = (int)ids.GetField(view.Name).GetValue(null);
            }
            if (view is Android.Widget.TextView text)
                text.Text = (string)element.Attribute(android + "text");
            foreach (XElement child in element.Elements())
                ((ViewGroup)view).Children.Add(Build(child));
            return view;
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public enum BufferType { Normal }
        public string Text { get; set; }
        public void SetText(string text, BufferType type) { Text = text; }
    }

    public class Button : TextView { }

    public class EditText : TextView { }

    public class LinearLayout : ViewGroup { }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public int Position { get; set; }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        internal void PerformItemClick(int position) { ItemClick?.Invoke(this, new ItemClickEventArgs { Position = position }); }
        public BaseAdapter Adapter { get; set; }
    }

    public class ListView : AdapterView { }
}

namespace Java.Lang
{
    public class Object
    {
        /// <summary>
        /// Xamarin wraps the int in a Java.Lang.Integer; this stub discards the value.
        /// </summary>
        public static implicit operator Object(int value) { return new Object(); }
    }
}
