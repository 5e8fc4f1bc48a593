// Engine stand-in: WWW downloads (http and https through HttpClient, which honours
// HttpClient.DefaultProxy; file:// from disk) and the device's Java bridge, which only records the
// calls made of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	/// <summary>The download runs when the WWW is made, so it is done at once; error is null on success.</summary>
	public class WWW : IDisposable
	{
		public readonly string url;
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get; private set; }
		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return Texture2D.FromPNG(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring("file://".Length));
				else if (url.StartsWith("http://") || url.StartsWith("https://")) bytes = Download(url);
				else error = "<url> malformed";
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
				bytes = null;
			}
			isDone = true;
		}

		static byte[] Download(string url)
		{
			using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
			using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
			{
				if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
			}
		}

		public void Dispose() { }
	}

	public sealed class AndroidJavaCall
	{
		public string className, method;
		public object[] args;
		public override string ToString() { return className + "." + method + "(" + string.Join(", ", args) + ")"; }
	}

	/// <summary>Reached only on the device path: every call is recorded in calls for a test to read.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<AndroidJavaCall> calls = new List<AndroidJavaCall>();
		protected readonly string className;
		readonly string description;

		public AndroidJavaObject(string className, params object[] args) : this(className, "new", args) { }
		AndroidJavaObject(string className, string method, object[] args)
		{
			this.className = className;
			description = Record(method, args).ToString();
		}

		AndroidJavaCall Record(string method, object[] args)
		{
			AndroidJavaCall call = new AndroidJavaCall { className = className, method = method, args = args ?? new object[0] };
			calls.Add(call);
			return call;
		}

		T Answer<T>(string method, object[] args)
		{
			AndroidJavaCall call = Record(method, args);
			// Made-up answers stand in for Java results: a string call gives the member name when
			// it has no arguments, or the recorded call text otherwise, and any other non-object
			// type gives its default.
			if (typeof(T) == typeof(string)) return (T)(object)(args.Length == 0 ? method : call.ToString());
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className + "." + method, "result", args);
			return default(T);
		}

		public void Call(string method, params object[] args) { Record(method, args); }
		public T Call<T>(string method, params object[] args) { return Answer<T>(method, args); }
		public void CallStatic(string method, params object[] args) { Record(method, args); }
		public T CallStatic<T>(string method, params object[] args) { return Answer<T>(method, args); }
		public T GetStatic<T>(string field) { return Answer<T>(field, new object[0]); }
		public override string ToString() { return description; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
