using System;
using LitJson;
using UnityEngine;

namespace Ralvirel
{
	public class SetAvatarGender : Request
	{
		public string gender;
		// The answer's text; when the request fails, an object with its error and no models.
		public string result;

		public void Execute (Action<SetAvatarGender> callback)
		{
			Send ("setgender", SessionQuery () + "&gender=" + WWW.EscapeURL (gender), () => {
				if (string.IsNullOrEmpty (error))
				{
					result = text;
				}
				else
				{
					JsonData failed = new JsonData ();
					failed ["error"] = error;
					result = failed.ToJson ();
				}
				callback (this);
			});
		}
	}
}
