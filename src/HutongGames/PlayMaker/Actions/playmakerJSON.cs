/*
 * PlayMaker actions that work on JSON nodes addressed by path-like keys through JsonPlaymaker.
 * They read vectors, count booleans against a target, filter arrays or objects by a comparison, do
 * arithmetic on numbers or vectors, pick random floats, merge objects, send a node as a Unity
 * message and store booleans or comparison results. Each action resolves its keys against its Fsm
 * with GetStringFromKey or GetJsonFromKey, computes a result, and writes it back with
 * SetStringFromKey or SetJsonFromKey, sometimes also copying it to an FSM variable. Some actions
 * keep the Fsm in instID during OnEnter and use it for lookups and cleanup; the rest pass Fsm
 * directly. Actions with everyFrame run their work once from OnEnter and keep running it each
 * frame only when it is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetVectorLength : FsmStateAction
	{
		[RequiredField]
		public FsmString jsValue;
		public FsmString storeJs;
		public FsmOwnerDefault storeObject;
		[UIHint(UIHint.Variable)]
		public FsmFloat store;
		/// <summary>
		/// Set in OnEnter so OnExit removes the same Fsm entry; it stays null after Reset, so an
		/// exit without an enter removes nothing.
		/// </summary>
		Fsm instID;
		
		public override void Reset()
		{
			jsValue = "/DB/";
			storeJs = "/JS/";
			store = null;
			instID = null;
			storeObject = null;
		}
		
		public override void OnEnter()
		{
			instID = Fsm;
			
			// The node is turned into a Vector3 and its length taken. For example, (3, 4, 0) gives
			// 5, which is then stored as the string "5".
			float v = DMData.Json2Vector3(JsonPlaymaker.GetJsonFromKey( jsValue.Value, instID )).magnitude;
			
			JsonPlaymaker.SetStringFromKey( instID, storeJs.Value, v.ToString());
			
			var go = Fsm.GetOwnerDefaultTarget(storeObject);
			// store is only written when the owner target resolves and a store object exists;
			// Reset sets store to null. The cast makes this a plain reference test.
			if (go != null && (object)store != null)
			{
				store.Value = v;
			}
			
			Finish();
		}
		
		public override void OnExit(){
			if(instID != null)
				JsonPlaymaker.jsonList.Remove( instID );
			instID = null;
		}
	}
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetVector3 : FsmStateAction
	{
		[RequiredField]
		public FsmString jsValue;
		public FsmString storeJs;
		[UIHint(UIHint.Variable)]
		public FsmVector3 store;
		
		public override void Reset()
		{
			jsValue = "/DB/";
			storeJs = "/JS/";
			store = null;
		}
		
		public override void OnEnter()
		{
			DMSimpleJSON.JSONNode node = JsonPlaymaker.GetJsonFromKey(jsValue.Value, Fsm);
			// A missing node stores nothing and finishes.
			if(node == null){
				Finish();
				return;
			}
			
			// The node is written under storeJs in its JSON form before the optional conversion to
			// a Vector3 variable.
			JsonPlaymaker.SetJsonFromKey( Fsm, storeJs.Value, node);
			
			if(!store.IsNone){
				store.Value = DMData.Json2Vector3(node);
			}
			
			Finish();
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsProgressFromArray : FsmStateAction
	{
		[RequiredField]
		public FsmString jsBoolArray;
		[RequiredField]
		public FsmString jsCount;
		public FsmString storeSucessedJs;
		public FsmString storeFailedJs;
		
		public bool storeProgressIsFailed;
		public FsmString storeProgressFormatJs;
		public FsmString storeProgressJs;
		
		public override void Reset()
		{
			jsBoolArray = "/DB/user/episode/0";
			jsCount = "/JS/count";
			storeSucessedJs = "/JS/complete";
			storeFailedJs = "/JS/progress";
			
			storeProgressIsFailed = true;
			storeProgressFormatJs = "{0}/{1}";
			storeProgressJs = "/JS/text";
		}
		
		public override void OnEnter()
		{
			int trueCount = 0;
			// The required count is read as a JSON node and taken with AsInt.
			int count = JsonPlaymaker.GetJsonFromKey( jsCount.Value, Fsm ).AsInt;
			
			DMSimpleJSON.JSONArray j = JsonPlaymaker.GetJsonFromKey( jsBoolArray.Value, Fsm ) as DMSimpleJSON.JSONArray;
			// A missing node or a node that is not a JSONArray counts as zero entries, so
			// trueCount stays 0.
			int arrayCount = (j == null) ? 0 : j.Count;
			for(int i=0; i < arrayCount; i++){
				if(j[i].AsBool)
					trueCount++;
			}
			
			// Example: [true, false, true] with count 2 gives trueCount 2 and success. The two
			// keys receive "True" and "False", as produced by bool.ToString.
			bool isSucess = trueCount >= count;
			
			JsonPlaymaker.SetStringFromKey( Fsm, storeSucessedJs.Value, isSucess.ToString());
			JsonPlaymaker.SetStringFromKey( Fsm, storeFailedJs.Value, (!isSucess).ToString());
			
			// With storeProgressIsFailed set, the progress text is written only on failure.
			// Otherwise it is always written. The default "{0}/{1}" would give "1/3" for one true
			// of three needed.
			if(storeProgressIsFailed && isSucess){
			}else{
				string format = JsonPlaymaker.GetStringFromKey( storeProgressFormatJs.Value, Fsm );
				JsonPlaymaker.SetStringFromKey( Fsm, storeProgressJs.Value, string.Format(format, trueCount, count) );
			}
			
			Finish();
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	[ActionCategory("FB2")]
	public class JsQuery : FsmStateAction
	{		
		[RequiredField]
		public FsmString jsNode;
		public DMData.eCompare compare;
		public FsmString keyJs;
		public FsmString valueJs;
		public FsmString storeArrayJs;
		public bool everyFrame;
		
		public override void Reset()
		{
			jsNode = "/DB/";
			compare = DMData.eCompare.Equal;
			keyJs = "/JS/";
			valueJs = "/JS/";
			storeArrayJs = "/JS/";
			everyFrame = false;
		}

		public override void OnEnter()
		{
			OnUpdate();
			if(!everyFrame)
				Finish();
		}
		
		public override void OnUpdate(){
			DMSimpleJSON.JSONNode j = JsonPlaymaker.GetJsonFromKey(jsNode.Value, Fsm);
			
			string k = JsonPlaymaker.GetStringFromKey(keyJs.Value, Fsm);
			// The key name and the comparison value are both resolved through GetStringFromKey;
			// the value is then parsed by DMData.String2Object so DMData.Compare can compare it
			// with each candidate.
			object v = DMData.String2Object( JsonPlaymaker.GetStringFromKey( valueJs.Value, Fsm ) );
			
			// This is an exact type test, so only a JSONArray takes the array branch; any other
			// node is treated as an object through AsObject.
			if(j.GetType() == typeof(DMSimpleJSON.JSONArray)){
				int count = j.Count;
				
				DMSimpleJSON.JSONArray a = new DMSimpleJSON.JSONArray();
				// Each element's field k is compared with v. Matching elements are appended in
				// their original order to a new array, which replaces storeArrayJs on every run.
				for(int i=0; i < count; i++){
					object v2 = DMData.String2Object( j[i][k].Value );
					if(DMData.Compare( v2, v, compare ) == false)
						continue;
					a.Add(j[i]);
				}
				JsonPlaymaker.SetJsonFromKey( Fsm, storeArrayJs.Value, a );
			}else{
				DMSimpleJSON.JSONClass c = new DMSimpleJSON.JSONClass();
				// In the object branch each member's own value is compared, not a field named k;
				// matching members keep their keys in the new object.
				foreach(KeyValuePair<string, DMSimpleJSON.JSONNode> a in j.AsObject.Dict){
					object v2 = DMData.String2Object( a.Value.Value );
					if(DMData.Compare( v2, v, compare ) == false)
						continue;
					c[a.Key] = a.Value;
				}
				JsonPlaymaker.SetJsonFromKey( Fsm, storeArrayJs.Value, c );
			}
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsOperation : FsmStateAction
	{
		[RequiredField]
		public FsmString jsValue1;
		[RequiredField]
		public FsmString jsValue2;
		public Operation oper;
		public varType storeType;
		public FsmString storeJs;
		[UIHint(UIHint.Variable)]
		public FsmString store;
		
		public bool everyFrame = false;
		
		public enum Operation
		{
			Add = 0,
			Subtract = 1,
			Multiply = 2,
			Divide = 3,
			Min = 4,
			Max = 5,
			Remainder = 6
		}
		
		public enum varType
		{
			Float = 0,
			Int = 1,
			Vector2 = 2,
			Vector3 = 3,
		}
		
		public override void Reset()
		{
			jsValue1 = "/JS/";
			jsValue2 = "/JS/";
			oper = Operation.Add;
			storeType = varType.Int;
			storeJs = "/JS/";
			store = new FsmString() { UseVariable = true };
			everyFrame = false;
		}
		
		/// <summary>
		/// Both strings are parsed with DMData.toFloat and combined by oper. Float division by zero
		/// yields infinity or NaN rather than throwing. Remainder follows the C# rule that the sign
		/// follows the dividend: 7 % 3 = 1 and -7 % 3 = -1.
		/// </summary>
		private float SetFloatOperater(string value1, string value2){
			float f1 = DMData.toFloat(value1);
			float f2 = DMData.toFloat(value2);
			switch( oper )
			{
			case Operation.Add:
				f1 += f2;
				break;
			case Operation.Subtract:
				f1 -= f2;
				break;
			case Operation.Multiply:
				f1 *= f2;
				break;
			case Operation.Divide:
				f1 /= f2;
				break;
			case Operation.Min:
				f1 = (f1 < f2) ? f1 : f2;
				break;
			case Operation.Max:
				f1 = (f1 > f2) ? f1 : f2;
				break;
			case Operation.Remainder:
				f1 %= f2;
				break;
			}
			return f1;
		}
		
		public override void OnEnter()
		{
			OnUpdate();
			if(!everyFrame)
				Finish();
		}
		
		public override void OnUpdate(){
			string v = string.Empty;
			// This local shadows the storeJs field, so the field is reached through this.storeJs.
			string storeJs = this.storeJs.Value;
			switch(storeType){
			case varType.Float:
			{
				// The float result is stored using float.ToString, for example "3.5".
				v = SetFloatOperater( JsonPlaymaker.GetStringFromKey( jsValue1.Value, Fsm ), JsonPlaymaker.GetStringFromKey( jsValue2.Value, Fsm ) ).ToString();
				
				JsonPlaymaker.SetStringFromKey( Fsm, storeJs, v );
				break;
			}
			case varType.Int:
			{
				string value1 = JsonPlaymaker.GetStringFromKey( jsValue1.Value, Fsm );
				string value2 = JsonPlaymaker.GetStringFromKey( jsValue2.Value, Fsm );
				
				long i1 = 0, i2 = 0;
				// When either string is not a whole number, such as "2.5", the float path runs and
				// its result is cast to long, which truncates toward zero. For example, "2.5" +
				// "1" gives 3.5 and is stored as "3".
				if(long.TryParse( value1 , out i1) == false || long.TryParse( value2, out i2 ) == false){
					//error
					i1 = (long)SetFloatOperater(value1, value2);
				}else{
					switch( oper )
					{
					case Operation.Add:
						i1 += i2;
						break;
					case Operation.Subtract:
						i1 -= i2;
						break;
					case Operation.Multiply:
						i1 *= i2;
						break;
					case Operation.Divide:
						// Long division truncates toward zero, for example 7 / 2 = 3. A zero
						// divisor here, or in Remainder, throws DivideByZeroException.
						i1 /= i2;
						break;
					case Operation.Min:
						i1 = (i1 < i2) ? i1 : i2;
						break;
					case Operation.Max:
						i1 = (i1 > i2) ? i1 : i2;
						break;
					case Operation.Remainder:
						i1 %= i2;
						break;
					}
				}
				
				v = i1.ToString();
				
				JsonPlaymaker.SetStringFromKey( Fsm, storeJs, v );
				break;
			}
			// The vector branches stop without writing anything if either node is missing, and
			// that return also skips the store variable.
			case varType.Vector2:
				DMSimpleJSON.JSONNode j1_ = JsonPlaymaker.GetJsonFromKey( jsValue1.Value, Fsm );
				DMSimpleJSON.JSONNode j2_ = JsonPlaymaker.GetJsonFromKey( jsValue2.Value, Fsm );
				if(j1_ == null || j2_ == null)
					return;
				
				Vector2 v1 = DMData.Json2Vector2(j1_);
				Vector2 v2 = DMData.Json2Vector2(j2_);
				
				// Multiply and Divide scale v1 by the x component of the second vector only. Min
				// and Max work per component. Remainder has no case, so v1 is stored unchanged.
				switch( oper )
				{
				case Operation.Add: v1 += v2; break;
				case Operation.Subtract: v1 -= v2; break;
				case Operation.Multiply: v1 *= v2.x; break;
				case Operation.Divide: v1 /= v2.x; break;
				case Operation.Min: v1 = Vector2.Min( v1, v2 ); break;
				case Operation.Max: v1 = Vector2.Max( v1, v2 ); break;
				}
				
				JsonPlaymaker.SetJsonFromKey( Fsm, storeJs, DMData.Vector2toJson(v1) );
				break;
			case varType.Vector3:
				DMSimpleJSON.JSONNode j1__ = JsonPlaymaker.GetJsonFromKey( jsValue1.Value, Fsm );
				DMSimpleJSON.JSONNode j2__ = JsonPlaymaker.GetJsonFromKey( jsValue2.Value, Fsm );
				if(j1__ == null || j2__ == null)
					return;
				
				Vector3 v1_ = DMData.Json2Vector3(j1__);
				Vector3 v2_ = DMData.Json2Vector3(j2__);
				
				switch( oper )
				{
				case Operation.Add: v1_ += v2_; break;
				case Operation.Subtract: v1_ -= v2_; break;
				case Operation.Multiply: v1_ *= v2_.x; break;
				case Operation.Divide: v1_ /= v2_.x; break;
				case Operation.Min: v1_ = Vector3.Min( v1_, v2_ ); break;
				case Operation.Max: v1_ = Vector3.Max( v1_, v2_ ); break;
				}
				
				JsonPlaymaker.SetJsonFromKey( Fsm, storeJs, DMData.Vector3toJson(v1_) );
				break;
			}
			
			// v is only set by the Float and Int branches, so after a vector operation the
			// variable receives an empty string.
			if(!store.IsNone){
				store.Value = v;
			}
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsRandomFloat : FsmStateAction
	{
		[RequiredField]
		public FsmString minJs;
		public FsmString maxJs;
		public FsmString storeJs;
		
		public override void Reset()
		{
			minJs = "0";
			maxJs = "1";
			storeJs = "/JS/";
		}
		
		public override void OnEnter()
		{
			// float.Parse throws when the resolved string is not a number. The default "0" and "1"
			// are still passed through GetStringFromKey as keys.
			float min = float.Parse(JsonPlaymaker.GetStringFromKey(minJs.Value, Fsm));
			float max = float.Parse(JsonPlaymaker.GetStringFromKey(maxJs.Value, Fsm));
			float newValue = UnityEngine.Random.Range( min, max);
			
			// Only the key is written; this action has no FSM variable output.
			JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, newValue.ToString());
			
			Finish();
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsReplaceJs : FsmStateAction
	{
		[RequiredField]
		public FsmString jsValue;
		public FsmBool isNullNewStore;
		public FsmString storeJs;
		
		public bool everyFrame = false;
		
		public override void Reset()
		{
			jsValue = "/DB/";
			storeJs = "/JS/";
			isNullNewStore = false;
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			OnUpdate();
			if(!everyFrame)
				Finish();
		}
		
		public override void OnUpdate(){
			DMSimpleJSON.JSONNode jFrom = JsonPlaymaker.GetJsonFromKey(jsValue.Value, Fsm);
			DMSimpleJSON.JSONNode jTo = JsonPlaymaker.GetJsonFromKey(storeJs.Value, Fsm);
			// With isNullNewStore set, a missing target gets a new empty JSONClass, stored under
			// storeJs, so the merge has something to write into.
			if(jTo == null && isNullNewStore.Value){
				jTo = new DMSimpleJSON.JSONClass();
				JsonPlaymaker.SetJsonFromKey( Fsm, storeJs.Value, jTo );
			}
			
			if(jFrom == null || jTo == null){
				return;
			}
			
			Replace( jFrom.AsObject, jTo.AsObject );
		}
		
		/// <summary>
		/// Merges from into to recursively. A member whose value is a JSONClass is merged into the
		/// matching member of to; every other value, arrays included, overwrites to's entry. Keys
		/// found only in to are kept. Example: from {a:1, b:{c:2}} into {b:{d:3}, e:4} gives
		/// {b:{d:3, c:2}, e:4, a:1}.
		/// </summary>
		public void Replace( DMSimpleJSON.JSONClass from, DMSimpleJSON.JSONClass to){
			// 소스 json
			foreach(KeyValuePair<string, DMSimpleJSON.JSONNode> n in from.Dict){
				if(n.Value.GetType() == typeof(DMSimpleJSON.JSONClass)){
					Replace( n.Value.AsObject, to[n.Key].AsObject );
					continue;
				}
				
				to[n.Key] = n.Value;
			}
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	[ActionCategory("FB2")]
	[Tooltip("Sends a Message to a Game Object. See Unity docs for SendMessage.")]
	public class JsSendMessage : FsmStateAction
	{
		public enum MessageType
		{
			SendMessage,
			SendMessageUpwards,
			BroadcastMessage
		}

		[RequiredField]
		[Tooltip("GameObject that sends the message.")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Where to send the message.\nSee Unity docs.")]
		public MessageType delivery;
		
		[Tooltip("Send options.\nSee Unity docs.")]
		public SendMessageOptions options;
		
		[RequiredField]
		public FsmString jsFunctionCall;
		[RequiredField]
		public FsmString jsValue;
		
		Fsm instID;
		public override void Reset()
		{
			gameObject = null;
			delivery = MessageType.SendMessage;
			options = SendMessageOptions.DontRequireReceiver;
			jsFunctionCall = string.Empty;
			jsValue = "/JS/";
			instID = null;
		}

		public override void OnEnter()
		{
			instID = Fsm;
			
			DoSendMessage();

			Finish();
		}

		void DoSendMessage()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				return;
			}
			
			// The JSON node itself is sent as the message argument. When it is missing, an empty
			// JSONClass is stored under the key and read back, and if the read still returns null
			// nothing is sent. The lookup uses instID and the write uses Fsm, which are the same
			// during OnEnter.
			object v = JsonPlaymaker.GetJsonFromKey(jsValue.Value, instID);
			if(v == null){
				JsonPlaymaker.SetJsonFromKey( Fsm, jsValue.Value, new DMSimpleJSON.JSONClass() );
				v = JsonPlaymaker.GetJsonFromKey(jsValue.Value, instID);
				if(v == null) return;
			}
			
			// Unity delivers the node to every method named jsFunctionCall on the target, on its
			// ancestors too with SendMessageUpwards, or on its children with BroadcastMessage. The
			// default DontRequireReceiver means no error when there is no receiver.
			switch (delivery)
			{
			case MessageType.SendMessage:
				go.SendMessage(jsFunctionCall.Value, v, options);
				break;
			case MessageType.SendMessageUpwards:
				go.SendMessageUpwards(jsFunctionCall.Value, v, options);
				break;
			case MessageType.BroadcastMessage:
				go.BroadcastMessage(jsFunctionCall.Value, v, options);
				break;
			}
		}
		
		public override void OnExit(){
			if(instID != null)
				JsonPlaymaker.jsonList.Remove( instID );
			instID = null;
		}
	}
	[ActionCategory("FB2")]
	[Tooltip("Sends a Message to a Game Object. See Unity docs for SendMessage.")]
	public class JsSendMessageFindScene : FsmStateAction
	{
		public enum MessageType
		{
			SendMessage,
			SendMessageUpwards,
			BroadcastMessage
		}

		[RequiredField]
		[Tooltip("GameObject that sends the message.")]
		public FsmString gameObject;
		
		[Tooltip("Where to send the message.\nSee Unity docs.")]
		public MessageType delivery;
		
		[Tooltip("Send options.\nSee Unity docs.")]
		public SendMessageOptions options;
		
		[RequiredField]
		public FsmString functionCall;
		public FsmString jsValue;
		
		Fsm instID;
		public override void Reset()
		{
			gameObject = null;
			delivery = MessageType.SendMessage;
			options = SendMessageOptions.DontRequireReceiver;
			functionCall = string.Empty;
			jsValue = string.Empty;
			instID = null;
		}

		public override void OnEnter()
		{
			instID = Fsm;
			
			DoSendMessage();

			Finish();
		}

		void DoSendMessage()
		{
			// An empty name targets the owner; otherwise GameObject.Find looks the object up by
			// name, and nothing is sent if it is not found.
			GameObject parent = string.IsNullOrEmpty(gameObject.Value) ? Owner : GameObject.Find(gameObject.Value);
			if (parent == null)
			{
				return;
			}
			
			// An empty jsValue sends the message with no argument, so receivers must take no
			// parameter; otherwise a node is sent as in JsSendMessage, created empty when missing.
			if(String.IsNullOrEmpty ( jsValue.Value )){
				switch (delivery)
				{
				case MessageType.SendMessage:
					parent.SendMessage(functionCall.Value, options);
					break;
				case MessageType.SendMessageUpwards:
					parent.SendMessageUpwards(functionCall.Value, options);
					break;
				case MessageType.BroadcastMessage:
					parent.BroadcastMessage(functionCall.Value, options);
					break;
				}
			}else{
				object v = JsonPlaymaker.GetJsonFromKey(jsValue.Value, instID);
				if(v == null){
					JsonPlaymaker.SetJsonFromKey( Fsm, jsValue.Value, new DMSimpleJSON.JSONClass() );
					v = JsonPlaymaker.GetJsonFromKey(jsValue.Value, instID);
					if(v == null) return;
				}
				
				switch (delivery)
				{
				case MessageType.SendMessage:
					parent.SendMessage(functionCall.Value, v, options);
					break;
				case MessageType.SendMessageUpwards:
					parent.SendMessageUpwards(functionCall.Value, v, options);
					break;
				case MessageType.BroadcastMessage:
					parent.BroadcastMessage(functionCall.Value, v, options);
					break;
				}
			}
		}
		
		public override void OnExit(){
			if(instID != null)
				JsonPlaymaker.jsonList.Remove( instID );
			instID = null;
		}
	}

	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsSetBool : FsmStateAction
	{
		[RequiredField]
		public FsmBool value;
		public FsmString storeJs;
		[UIHint(UIHint.Variable)]
		public FsmBool store;
		
		public bool everyFrame;
		
		public override void Reset()
		{
			value = true;
			everyFrame = false;
			
			storeJs = string.Empty;
			store = new FsmBool() { UseVariable = true };
		}
		
		public override void OnEnter()
		{
			DoSetBool();
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			DoSetBool();
		}
		
		private void DoSetBool(){
			bool result = value.Value;
			
			// The key receives "True" or "False" from bool.ToString.
			JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, result.ToString());
			if(!store.IsNone){
				store.Value = result;
			}
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsSetBoolCompare : FsmStateAction
	{
		public enum eCompare
		{
			Equal = 0,
			LessThan = 1,
			GreaterThan = 2,
			LessEqual = 3,
			GreaterEqual = 4
		}
		
		[RequiredField]
		public FsmString jsInteger1;
		
		[RequiredField]
		public FsmString jsInteger2;
		
		public eCompare compare;
		
		public FsmString storeJs;

		[UIHint(UIHint.Variable)]
		public FsmBool store;
		
		public bool everyFrame;

		Fsm instID;
		
		/// <summary>
		/// value1 and value2 carry the strings read in DoIntCompare into DoFloatCompare, so they must
		/// be set before it runs.
		/// </summary>
		string value1;
		string value2;
		
		public override void Reset()
		{
			jsInteger1 = "0";
			jsInteger2 = "0";
			compare = eCompare.Equal;
			everyFrame = false;
			
			storeJs = string.Empty;
			store = new FsmBool() { UseVariable = true };
			instID = null;
		}
		
		public override void OnEnter()
		{
			instID = Fsm;
			DoIntCompare();
			
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoIntCompare();
		}
		
		/// <summary>
		/// Returns false without writing anything when either string is not a float, so the caller
		/// decides what to do; on success it writes the result and returns true.
		/// </summary>
		private bool DoFloatCompare(){
			float f0, f1;
			if(DMData.tryFloat( value1, out f0 ) == false
				|| DMData.tryFloat( value2, out f1 ) == false){
				return false;
			}
			
			bool result = false;
			switch( compare ){
			case eCompare.Equal: result = (f0 == f1); break;
			case eCompare.LessThan: result = f0 < f1; break;
			case eCompare.GreaterThan: result = f0 > f1; break;
			case eCompare.LessEqual: result = f0 <= f1; break;
			case eCompare.GreaterEqual: result = f0 >= f1; break;
			}
			
			JsonPlaymaker.SetStringFromKey( instID, storeJs.Value, result.ToString());
			if(!store.IsNone){
				store.Value = result;
			}
			return true;
		}
		
		/// <summary>
		/// Integers are tried first. If either string fails and both parse as floats, the float
		/// comparison writes the result and returns. Example: "3" GreaterThan "2.5" fails tryInt on
		/// "2.5" and the float check gives true. If the float parse fails too, the integer
		/// comparison runs on whatever i0 and i1 hold after the failed tryInt calls.
		/// </summary>
		private void DoIntCompare(){
			int i0 = 0;
			int i1 = 0;
			value1 = JsonPlaymaker.GetStringFromKey( jsInteger1.Value, instID );
			value2 = JsonPlaymaker.GetStringFromKey( jsInteger2.Value, instID );
			if(DMData.tryInt( value1, out i0 ) == false
				|| DMData.tryInt( value2, out i1 ) == false){
				if(DoFloatCompare()) return;
			}
			
			bool result = false;
			switch( compare ){
			case eCompare.Equal: result = (i0 == i1); break;
			case eCompare.LessThan: result = i0 < i1; break;
			case eCompare.GreaterThan: result = i0 > i1; break;
			case eCompare.LessEqual: result = i0 <= i1; break;
			case eCompare.GreaterEqual: result = i0 >= i1; break;
			}
			
			JsonPlaymaker.SetStringFromKey( instID, storeJs.Value, result.ToString());
			if(!store.IsNone){
				store.Value = result;
			}
		}
		
		public override void OnExit(){
			if(instID != null)
				JsonPlaymaker.jsonList.Remove( instID );
			instID = null;
		}
	}
}
