using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sound effects by clip name through one AudioSource. A name with no clip in
/// the list plays nothing.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioAssistant : MonoBehaviour
{
	public static AudioAssistant main;

	public List<AudioClip> clips = new List<AudioClip> ();

	AudioSource source;
	Dictionary<string, float> lastShot = new Dictionary<string, float> ();

	void Awake ()
	{
		main = this;
		source = GetComponent<AudioSource> ();
		if (source == null)
			source = gameObject.AddComponent<AudioSource> ();
	}

	/// <summary>
	/// Plays a clip once. The same clip asked again within 0.1 s (many chips cleared at once) is
	/// skipped unless force is set.
	/// </summary>
	public static void Shot (string clip, bool force = false)
	{
		if (main == null)
			return;
		main.Play (clip, force);
	}

	void Play (string clip, bool force)
	{
		AudioClip audioClip = clips.Find (c => c != null && c.name == clip);
		if (audioClip == null)
			return;
		if (!force && lastShot.ContainsKey (clip) && Time.unscaledTime - lastShot [clip] < 0.1f)
			return;
		lastShot [clip] = Time.unscaledTime;
		source.PlayOneShot (audioClip);
	}

	/// <summary>
	/// Silences the game's sounds while an ad plays.
	/// </summary>
	public void MuteAllAudio (bool mute)
	{
		source.mute = mute;
	}
}
