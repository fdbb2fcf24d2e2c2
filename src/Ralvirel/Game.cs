using System;
using System.Collections;
using LitJson;
using UnityEngine;

namespace Ralvirel
{
	public class Game
	{
		// The web service's base address, ending in "/"; a run or a test points it at its service.
		public static string url = "http://localhost:8080/";

		public static bool JsonDataContainsKey (JsonData data, string key)
		{
			return data != null && data.IsObject && data.ContainsKey (key);
		}
	}

	// A request to the web service: a GET of url + action + "?" + query, answered by a JSON object.
	public class Request : MonoBehaviour
	{
		// The transport's error, or the service's own unless the caller reads that from the answer.
		public string error;
		internal string text;
		internal JsonData answer;

		protected void Send (string action, string query, Action done, bool serviceErrors = true)
		{
			StartCoroutine (SendCo (action, query, done, serviceErrors));
		}

		IEnumerator SendCo (string action, string query, Action done, bool serviceErrors)
		{
			WWW www = new WWW (Game.url + action + "?" + query);
			yield return www;

			error = www.error;
			text = www.text;
			answer = null;
			if (string.IsNullOrEmpty (error))
			{
				try
				{
					answer = JsonMapper.ToObject (text);
				}
				catch (Exception e)
				{
					error = e.Message;
				}
			}
			if (string.IsNullOrEmpty (error) && serviceErrors && Game.JsonDataContainsKey (answer, "error"))
			{
				error = (string)answer ["error"];
			}
			done ();
		}

		protected static string SessionQuery ()
		{
			return "sid=" + WWW.EscapeURL (Manager.Instance.sessionID);
		}
	}
}
