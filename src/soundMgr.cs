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

	void Awake(){
		_instance = this;
	}

	// TODO(issue 9): play the sound of the name at the volume (with the sound option on); "" plays
	// nothing.
	public void PlaySound(string name, float volume)
	{
	}
}
