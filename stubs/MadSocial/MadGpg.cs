// Stand-in for the studio's Google Play Games sign-in (Mad.MadGpg): the MadSocial stand-in under its own
// singleton object "MadGpg".
using UnityEngine;

namespace Mad
{
	public class MadGpg : MadSocial
	{
		static MadSocialInterface _instance;

		public static MadSocialInterface instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject container = new GameObject("MadGpg");
					_instance = container.AddComponent<MadGpg>();
					DontDestroyOnLoad(container);
				}
				return _instance;
			}
		}
	}
}
