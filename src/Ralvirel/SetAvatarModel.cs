/*
 * Picks a model by id and gender and stores the raw answer text as result, even when the request
 * failed, so callers must check error themselves.
 */
using System;
using UnityEngine;

namespace Ralvirel
{
	public class SetAvatarModel : Request
	{
		public string id;
		public string gender;
		// The answer's text, in the shape of AvatarCreator.AvatarJson.
		public string result;

		public void Execute (Action<SetAvatarModel> callback)
		{
			Send ("setmodel", SessionQuery () + "&id=" + WWW.EscapeURL (id) + "&gender=" + WWW.EscapeURL (gender), () => {
				result = text;
				callback (this);
			});
		}
	}
}
