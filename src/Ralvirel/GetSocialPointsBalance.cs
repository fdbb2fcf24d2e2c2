using UnityEngine;

namespace Ralvirel
{
	public class GetSocialPointsBalance : Request
	{
		public delegate void OnBalanceReceived (GetSocialPointsBalance b);

		// Kept as it was when the request fails, so that it is always a number.
		public string balance = "0";

		public void Execute (OnBalanceReceived callback)
		{
			Send ("balance", SessionQuery (), () => {
				if (string.IsNullOrEmpty (error))
				{
					balance = (string)answer ["balance"];
				}
				callback (this);
			});
		}
	}
}
