// Plain stand-in for Dark Tonic's MasterAudio: there is no audio device here, so each sound is only logged.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		public static void PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0)
		{
			Debug.Log("sound " + sType + (delaySoundTime > 0 ? " after " + delaySoundTime + " s" : ""));
		}
	}
}
