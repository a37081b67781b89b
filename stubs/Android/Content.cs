// Stand-in for Android.Content, Android.Net, Android.Util and the support library's FileProvider: the app's context, resources, assets, manifest, activities and shared files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Util
{
	public class DisplayMetrics
	{
		/// <summary>
		/// Fixed at 720 by 1280 pixels with density 2 here; on Android these come from the device's
		/// display.
		/// </summary>
		public int WidthPixels { get; set; } = 720;
		public int HeightPixels { get; set; } = 1280;
		public float Density { get; set; } = 2;
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri(string aText)
		{
			text = aText;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public static Uri FromFile(Java.IO.File file)
		{
			return new Uri("file://" + file.AbsolutePath);
		}

		/// <summary>
		/// Other URIs give System.Uri's AbsolutePath, which keeps percent escapes and throws for
		/// text that isn't an absolute URI, where Android's getPath decodes the path.
		/// </summary>
		public string Path { get { return text.StartsWith("file://") ? text.Substring(7) : new System.Uri(text).AbsolutePath; } }

		public override string ToString()
		{
			return text;
		}
	}
}

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		GrantReadUriPermission = 1,
	}

	public enum FileCreationMode
	{
		Private = 0,
		WorldReadable = 1,
	}

	public class ContentResolver
	{
		public Stream OpenInputStream(Android.Net.Uri uri)
		{
			if (!File.Exists(uri.Path))
			{
				throw new Java.IO.FileNotFoundException(uri.ToString());
			}
			return File.OpenRead(uri.Path);
		}
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public readonly Dictionary<string, object> Extras = new Dictionary<string, object>();
		public string Action { get; set; }
		public string Type { get; private set; }
		public Android.Net.Uri Data { get; set; }
		public Type Component { get; private set; }
		public ActivityFlags Flags { get; private set; }

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public Intent SetType(string type)
		{
			Type = type;
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			Extras[name] = value;
			return this;
		}

		public Intent PutExtra(string name, Java.Lang.Object value)
		{
			Extras[name] = value;
			return this;
		}

		public string GetStringExtra(string name)
		{
			object value;
			return Extras.TryGetValue(name, out value) ? value as string : null;
		}

		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.Extras[ExtraIntent] = target;
			chooser.Extras[ExtraTitle] = title;
			return chooser;
		}

		public override string ToString()
		{
			var parts = new List<string> { Component != null ? Component.Name : Action };
			if (Type != null) parts.Add("type=" + Type);
			if (Data != null) parts.Add("data=" + Data);
			if (Flags != 0) parts.Add("flags=" + Flags);
			parts.AddRange(Extras.Select(e => e.Key.Replace("android.intent.extra.", "") + "=" + (e.Value is Intent ? "[" + e.Value + "]" : e.Value)));
			return string.Join(" ", parts);
		}
	}

	public class Context : Java.Lang.Object
	{
		public virtual Android.Content.Res.Resources Resources { get { return Android.App.Application.Context.Resources; } }
		public virtual Android.Content.Res.AssetManager Assets { get { return Android.App.Application.Context.Assets; } }
		public virtual Context ApplicationContext { get { return Android.App.Application.Context; } }
		public virtual string PackageName { get { return Android.App.Application.Context.PackageName; } }
		public virtual Android.Content.PM.PackageManager PackageManager { get { return Android.App.Application.Context.PackageManager; } }
		public virtual ContentResolver ContentResolver { get { return Android.App.Application.Context.ContentResolver; } }

		public Java.IO.File FilesDir
		{
			get { return new Java.IO.File(Environment.GetFolderPath(Environment.SpecialFolder.Personal)); }
		}

		public Stream OpenFileOutput(string name, FileCreationMode mode)
		{
			var path = Path.Combine(FilesDir.AbsolutePath, name);
			var stream = new FileStream(path, FileMode.Create);
			// WorldReadable here grants read permission to others, where recent Android releases
			// throw SecurityException for that mode.
			File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.GroupRead | UnixFileMode.GroupWrite | (mode == FileCreationMode.WorldReadable ? UnixFileMode.OtherRead : UnixFileMode.None));
			return stream;
		}

		public virtual void StartActivity(Intent intent)
		{
			Android.App.Activity.Launch(intent, null, 0);
		}
	}
}

namespace Android.Support.V4.Content
{
	public class FileProvider
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

		public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
		{
			var provider = context.PackageManager.manifest.Descendants("provider").FirstOrDefault(p => (string)p.Attribute(android + "authorities") == authority);
			var paths = provider == null ? null : provider.Elements("meta-data").FirstOrDefault(m => (string)m.Attribute(android + "name") == "android.support.FILE_PROVIDER_PATHS");
			if (paths == null)
			{
				throw new Java.Lang.IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
			}
			var xml = ((string)paths.Attribute(android + "resource")).Substring(1) + ".xml";
			// Only files-path roots are searched, where Android's FileProvider also reads
			// cache-path, external-path and other roots; a resource of "@xml/paths" loads
			// Resources/xml/paths.xml.
			foreach (var root in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", xml)).Root.Elements("files-path"))
			{
				var relative = Path.GetRelativePath(Path.GetFullPath(Path.Combine(context.FilesDir.AbsolutePath, (string)root.Attribute("path"))), file.AbsolutePath);
				if (!relative.StartsWith(".."))
				{
					return Android.Net.Uri.Parse("content://" + authority + "/" + (string)root.Attribute("name") + "/" + string.Join("/", relative.Split('/').Select(System.Uri.EscapeDataString)));
				}
			}
			throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
		}
	}
}

namespace Android.Content.Res
{
	public class AssetFileDescriptor : Java.Lang.Object
	{
		readonly string path;

		internal AssetFileDescriptor(string aName, string aPath)
		{
			Name = aName;
			path = aPath;
		}

		public string Name { get; private set; }

		public Stream CreateInputStream()
		{
			return File.OpenRead(path);
		}
	}

	public class AssetManager : Java.Lang.Object
	{
		internal static string Root
		{
			get { return Environment.GetEnvironmentVariable("MUSICMAKER_ASSETS") ?? Path.Combine(AppContext.BaseDirectory, "Assets"); }
		}

		string Find(string fileName)
		{
			var path = Path.Combine(Root, fileName);
			if (!File.Exists(path))
			{
				throw new Java.IO.FileNotFoundException(fileName);
			}
			return path;
		}

		public Stream Open(string fileName)
		{
			return File.OpenRead(Find(fileName));
		}

		public AssetFileDescriptor OpenFd(string fileName)
		{
			return new AssetFileDescriptor(fileName, Find(fileName));
		}
	}

	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Java.Lang.Exception
		{
			public NotFoundException(string message) : base(message)
			{
			}
		}

		internal readonly Type resourceType;
		readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		public Android.Util.DisplayMetrics DisplayMetrics { get; private set; } = new Android.Util.DisplayMetrics();

		internal Resources(Type aResourceType)
		{
			resourceType = aResourceType;
		}

		FieldInfo[] Fields(string type)
		{
			var nested = resourceType.GetNestedType(char.ToUpper(type[0]) + type.Substring(1));
			return nested == null ? new FieldInfo[0] : nested.GetFields(BindingFlags.Public | BindingFlags.Static);
		}

		public int GetIdentifier(string name, string defType, string defPackage)
		{
			// defPackage is ignored here, where Android looks the name up in that package; an
			// unknown name gives 0 in both.
			var field = Fields(defType == "dimen" ? "dimension" : defType).FirstOrDefault(f => f.Name == name);
			return field == null ? 0 : (int)field.GetValue(null);
		}

		public string GetResourceEntryName(int resid)
		{
			foreach (var type in new[] { "drawable", "dimension", "id", "layout", "string", "color" })
			{
				var field = Fields(type).FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == resid);
				if (field != null)
				{
					return field.Name;
				}
			}
			throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));
		}

		public float GetDimension(int id)
		{
			var name = GetResourceEntryName(id);
			var dimen = XDocument.Load(Path.Combine(root, "values", "dimens.xml")).Root.Elements("dimen").FirstOrDefault(d => (string)d.Attribute("name") == name);
			if (dimen == null)
			{
				throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			}
			var value = dimen.Value.Trim();
			var number = float.Parse(value.Substring(0, value.Length - 2), System.Globalization.CultureInfo.InvariantCulture);
			// Any unit but px is multiplied by density, so both 16dp and 16sp give 32; Android
			// also scales sp by the font scale and converts pt, in and mm by the screen's dpi.
			return value.EndsWith("px") ? number : number * DisplayMetrics.Density;
		}

		public Android.Graphics.Drawables.Drawable GetDrawable(int id)
		{
			return new Android.Graphics.Drawables.BitmapDrawable { Name = GetResourceEntryName(id) };
		}

		public Stream OpenRawResource(int id)
		{
			// Only PNG files under drawable are found here, where Android opens a raw resource of
			// any kind.
			var path = Path.Combine(root, "drawable", GetResourceEntryName(id) + ".png");
			if (!File.Exists(path))
			{
				throw new NotFoundException("File res/drawable/" + Path.GetFileName(path) + " from drawable resource ID #0x" + id.ToString("x"));
			}
			return File.OpenRead(path);
		}

		internal string LayoutPath(int id)
		{
			return Path.Combine(root, "layout", GetResourceEntryName(id) + ".axml");
		}
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Orientation = 128,
		ScreenSize = 1024,
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
	}

	public class PackageInfo
	{
		public string VersionName { get; internal set; }
		public int VersionCode { get; internal set; }
	}

	public class PackageManager
	{
		internal readonly XElement manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

		internal string PackageName { get { return (string)manifest.Attribute("package"); } }

		public PackageInfo GetPackageInfo(string packageName, int flags)
		{
			// packageName and flags are ignored, so any name gives this app's info, where Android
			// throws NameNotFoundException for an unknown package.
			return new PackageInfo { VersionName = (string)manifest.Attribute(android + "versionName"), VersionCode = (int)manifest.Attribute(android + "versionCode") };
		}
	}
}
