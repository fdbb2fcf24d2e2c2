using System;
using UnityEngine;

namespace Ralvirel
{
	public class Register : Request
	{
		// A new member is logged in at once: the session is kept as a login keeps it.
		public void Excecute (string referrer, string email, string firstName, string lastName, string password, Action<Register> callback)
		{
			Send ("register", "referrer=" + WWW.EscapeURL (referrer) + "&email=" + WWW.EscapeURL (email) + "&firstname=" + WWW.EscapeURL (firstName)
				+ "&lastname=" + WWW.EscapeURL (lastName) + "&password=" + WWW.EscapeURL (password), () => {
				if (string.IsNullOrEmpty (error))
				{
					Manager.Instance.sessionID = (string)answer ["sid"];
					Manager.Instance.memberID = (int)answer ["mid"];
				}
				callback (this);
			});
		}
	}
}
