/*
 * Asks the service about a referrer, sending it escaped, then keeps the answer's RefID, or null if
 * the request failed, and calls back.
 */
using System;
using UnityEngine;

namespace Ralvirel
{
	public class CheckReferrer : Request
	{
		// The referrer's member id, or "Not Found".
		public string RefID;

		public void Excecute (string referrer, Action<CheckReferrer> callback)
		{
			Send ("checkreferrer", "referrer=" + WWW.EscapeURL (referrer), () => {
				RefID = string.IsNullOrEmpty (error) ? answer ["RefID"].ToString () : null;
				callback (this);
			});
		}
	}
}
