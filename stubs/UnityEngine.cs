// Stand-in for the Unity engine: only what the project and its example call.
using System;
using System.Net.Http;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class ScriptableObject
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			return new T();
		}
	}

	// Reaches the stand-in class in stubs/ that bears the Java class's simple name.
	public class AndroidJavaClass
	{
		private readonly Type type;

		public AndroidJavaClass(string className)
		{
			type = Type.GetType(className.Substring(className.LastIndexOf('.') + 1));
		}

		public T CallStatic<T>(string method, params object[] args)
		{
			return (T)type.GetMethod(method).Invoke(null, args);
		}

		public void CallStatic(string method, params object[] args)
		{
			CallStatic<object>(method, args);
		}
	}

	// Posts at once; the setting UNITY_WWW_HOST sends each request to that host, the original host first in the path.
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		public string text;
		public string error;

		public WWW(string url, byte[] postData)
		{
			string host = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
			if (!string.IsNullOrEmpty(host))
			{
				Uri uri = new Uri(url);
				url = host.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery;
			}
			try
			{
				HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) });
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (HttpRequestException e)
			{
				error = e.Message;
			}
		}
	}
}
