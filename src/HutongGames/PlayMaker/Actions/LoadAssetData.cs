/*
 * Loads a text, material, texture or object asset by path into storeObject, and can also copy it
 * into a JSON-backed key. Paths containing /Resources/ go through Unity's Resources.Load, using
 * the part after that folder without its extension. Other paths go through FB2Resources.assetMng.
 * When checkNullLoad is on and the target already holds a value, loading is skipped. Every path
 * through OnEnter ends in Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("String,Material,Texture만 지원됨.")]
	public class LoadAssetData : FsmStateAction
	{
		[RequiredField]
		public FsmString path;
		public FsmBool checkNullLoad;
		[UIHint(UIHint.Variable)]
		public FsmVar storeObject;

		public FsmBool parserJs;
		public FsmString storeObjectJs;

		public override void Reset()
		{
			path = "Assets/name.png";
			storeObject = null;
			checkNullLoad = false;
			storeObjectJs = new FsmString { UseVariable = true };
			parserJs = false;
		}

		public override void OnEnter()
		{
			if ( checkNullLoad.Value )
			{
				// With parserJs off, the skip check looks at storeObject; with it on, it looks at
				// the JSON value under storeObjectJs.
				if ( parserJs.Value == false && storeObject.GetValue() != null )
				{
					Finish();
					return;
				}
				
				if ( parserJs.Value == true && JsonPlaymaker.GetJsonFromKey(storeObjectJs.Value, Fsm) != null )
				{
					Finish();
					return;
				}
			}
			
			object obj = null;
			string strPath = path.Value;
			if ( strPath.Contains( "/Resources/" ) == true )
			{			
				// Example: "Assets/Resources/ui/icon.png" becomes "ui/icon.png", and the next step
				// drops the extension to give "ui/icon".
				string strLoadPath = strPath.Substring( strPath.IndexOf("/Resources/") + "/Resources/".Length );
				
				int lastDot = strLoadPath.LastIndexOf( '.' );
				strLoadPath = lastDot == -1 ? strLoadPath : strLoadPath.Substring( 0, lastDot );

				// There is no Object case on this branch, so an Object target leaves obj null and
				// the action finishes without storing anything.
				switch ( storeObject.Type )
				{
				case VariableType.String:
					obj = Resources.Load<TextAsset>( strLoadPath );
					// String targets receive the TextAsset's text rather than the asset itself.
					if ( obj != null ) obj = (obj as TextAsset).text;
					break;
				case VariableType.Material:
					obj = Resources.Load<Material>( strLoadPath );
					break;
				case VariableType.Texture:
					obj = Resources.Load<Texture>( strLoadPath );
					break;
				}
			}
			else
			{
				switch ( storeObject.Type )
				{
				case VariableType.String:
					obj = FB2Resources.assetMng.LoadAsset<string>( strPath );
					break;
				case VariableType.Material:
					obj = FB2Resources.assetMng.LoadAsset<DMMaterial>( strPath )?.material;
					break;
				case VariableType.Texture:
					obj = FB2Resources.assetMng.LoadAsset<DMTexture>( strPath )?.texture;
					break;
				case VariableType.Object:
					obj = FB2Resources.assetMng.LoadAsset<DMObject>( strPath )?.mainObj;
					break;
				}
			}
			
			if ( obj == null )
			{
				Finish();
				return;
			}
			
			storeObject.SetValue( obj );
			// After Reset, storeObjectJs is None, so this step runs only once a key variable is
			// assigned; obj.ToString() is then stored either as parsed JSON or as a plain string.
			if ( !storeObjectJs.IsNone )
			{
				if ( parserJs.Value == true )
				{
					JsonPlaymaker.SetJsonFromKey( Fsm, storeObjectJs.Value, DMSimpleJSON.JSON.Parse( obj.ToString() ) );
				}
				else
				{
					JsonPlaymaker.SetStringFromKey( Fsm, storeObjectJs.Value, obj.ToString() );
				}
			}
			Finish();
		}
	}
}
