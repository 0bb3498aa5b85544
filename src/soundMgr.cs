using UnityEngine;

public class soundMgr : MonoBehaviour {

	private static soundMgr _instance = null;

	public static soundMgr instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(soundMgr).ToString(), typeof(soundMgr) ).GetComponent<soundMgr>();
			}
			return _instance;
		}
	}

	private AudioSource _audioSource = null;

	void Awake(){
		_instance = this;
		_audioSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Plays the effect "Resources/sound/name" once at the volume, unless the sound option is off
	/// (PlayerPrefs soundOpt 1; 0, the default, is on). An empty name plays nothing.
	/// </summary>
	public void PlaySound(string name, float volume)
	{
		if (string.IsNullOrEmpty(name))
			return;

		if (PlayerPrefs.GetInt(globalGameData.soundOption) != 0)
			return;

		AudioClip clip = Resources.Load<AudioClip>("sound/" + name);
		_audioSource.PlayOneShot(clip, volume);
	}
}
