/*
 * Plays a named sound through MasterAudio at full volume, optionally delayed.
 */
using DarkTonic.MasterAudio;

public class AudioManager : MySingletonMonoBehaviour<AudioManager>
{
	public void PlaySound(string soundName, float delay = 0)
	{
		MasterAudio.PlaySound(soundName, 1, null, delay);
	}
}
