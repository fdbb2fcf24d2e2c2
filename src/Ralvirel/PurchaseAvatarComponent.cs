/*
 * Buys one avatar part in one colour for the session. The callback gets true on success, or false
 * with the transport, JSON or service error.
 */
using System;
using UnityEngine;

namespace Ralvirel
{
	public class PurchaseAvatarComponent : Request
	{
		public void Excecute (string modelId, string type, string id, string color, Action<bool, string> callback)
		{
			Send ("purchase", SessionQuery () + "&model=" + WWW.EscapeURL (modelId) + "&type=" + WWW.EscapeURL (type)
				+ "&id=" + WWW.EscapeURL (id) + "&color=" + WWW.EscapeURL (color), () => {
				callback (string.IsNullOrEmpty (error), error);
			});
		}
	}
}
