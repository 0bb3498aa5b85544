using UnityEngine;
using UnityEngine.UI;
using Mad;

namespace Mad 
{
	public class MadIOSGC : MadSocial 
	{
		protected static GameObject					_container					= null;

		string _authcode                            = string.Empty ;


		protected static MadSocialInterface			_instance					= null;
		public static new MadSocialInterface		instance
		{
			get 
			{
				bool AddedComponent = false;

				// if the instance reference is not set, then try to find an existance object in the scene
				if( _instance == null )
				{
					_instance = FindObjectOfType( typeof( MadIOSGC ) ) as MadSocialInterface;
					if( _instance != null )	// already exist
					{
						_container				= (_instance as Component).gameObject;
					}

					AddedComponent				= true;
				}
				
				
				// if the reference is still not set, then try to create one
				if( _instance == null ) 
				{
					_container					= new GameObject( "MadIOSGC" );
					_instance					= _container.AddComponent( typeof( MadIOSGC ) ) as MadSocialInterface;

					AddedComponent				= true;
				}

        		if( AddedComponent )
				{
					DontDestroyOnLoad	( _container );
					(_instance as MadIOSGC).init	();
				}

				return _instance;
			} 
		}





		override protected void init()
		{
			
		}
	}
}
