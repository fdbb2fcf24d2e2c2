/*
 * Logs in with userName and password. Service errors are left out of error here, so result carries
 * the service's own error field; result is null only when the transport or the JSON failed.
 */
using System;
using LitJson;
using UnityEngine;

namespace Ralvirel
{
	public class Login : Request
	{
		public class LoginResult
		{
			public string error;
			public string sid;
			public int mid;
		}

		public string userName;
		public string password;
		public LoginResult result;

		public void Execute (Action<Login> callback)
		{
			Send ("login", "email=" + WWW.EscapeURL (userName) + "&password=" + WWW.EscapeURL (password), () => {
				result = string.IsNullOrEmpty (error) ? JsonMapper.ToObject<LoginResult> (text) : null;
				callback (this);
			}, false);
		}
	}
}
