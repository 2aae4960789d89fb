// Stand-in for Mono.Android's Java binding types (Java.Lang, Java.IO, Java.Util) and Android.Runtime:
// plain .NET objects, with no Java VM behind them.
using System;
using System.Globalization;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public Object()
		{
		}

		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	public sealed class Class : Object
	{
		private Class(Type type)
		{
			Type = type;
		}

		/// <summary>The .NET type the class stands for (the stand-in's own member).</summary>
		public Type Type { get; }

		public static Class FromType(Type type)
		{
			return new Class(type);
		}
	}

	public class IllegalArgumentException : Exception
	{
		public IllegalArgumentException(string message) : base(message)
		{
		}
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public string AbsolutePath { get; }
	}

	public class IOException : Exception
	{
		public IOException(string message) : base(message)
		{
		}
	}
}

namespace Java.Util
{
	public sealed class Locale : Java.Lang.Object
	{
		public static Locale Default => new Locale { _tag = CultureInfo.CurrentCulture.Name };

		private string _tag;

		public string ToLanguageTag()
		{
			return _tag;
		}
	}
}

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		/// <summary>
		/// On a phone this copies the resource ids of referenced Android libraries into the app's
		/// Resource class; the stand-in app references none, so its ids stay as aapt gave them.
		/// </summary>
		public static void UpdateIdValues()
		{
		}
	}
}
