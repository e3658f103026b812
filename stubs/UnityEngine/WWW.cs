// Stand-in for the Unity engine (see README): WWW sends a real HTTP request, but only to the address that WWW_REDIRECT names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public byte[] data
		{
			get { return Encoding.ASCII.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	/// <summary>The request keeps the URL's path and query and goes to WWW_REDIRECT; with it unset nothing is sent.</summary>
	public class WWW
	{
		/// <summary>
		/// Requests give up after 10 seconds, and the exception message becomes the error. Unity's
		/// WWW has no such time limit.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get; private set; }
		public string data { get; private set; }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			task = Send(url, form);
		}

		async Task Send(string url, WWWForm form)
		{
			string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
			if (string.IsNullOrEmpty(redirect))
			{
				error = "Couldn't resolve host: no network here (WWW_REDIRECT unset)";
				return;
			}
			var target = new Uri(url);
			string to = redirect.TrimEnd('/') + target.PathAndQuery;
			try
			{
				HttpResponseMessage answer;
				if (form == null) answer = await client.GetAsync(to).ConfigureAwait(false);
				else
				{
					var content = new ByteArrayContent(form.data);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					answer = await client.PostAsync(to, content).ConfigureAwait(false);
				}
				string body = await answer.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (answer.IsSuccessStatusCode) data = body;
				else error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}
}
