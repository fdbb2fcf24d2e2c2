using System;
using UnityEngine;

namespace Ralvirel
{
	public class SaveAvatar : Request
	{
		// data comes escaped from the caller and is sent as it is.
		public void Execute (string data, Action<bool> callback)
		{
			Send ("save", SessionQuery () + "&avatar=" + data, () => {
				callback (string.IsNullOrEmpty (error));
			});
		}
	}
}
