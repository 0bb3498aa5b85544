/*
 * PlayMaker actions in the FB2 category: one switches a GameObject on or off from a flag read
 * through a key, and the rest read, combine and write values through JsonPlaymaker keys. Each
 * action resolves its FsmString fields with JsonPlaymaker. There, a leading '/DB/' reaches
 * CDTables, '/JS/' reaches a scratch JSON object owned by the running Fsm, and other text is used
 * as a literal. The others write results back through SetStringFromKey or SetJsonFromKey and
 * finish at once, or repeat in OnUpdate when everyFrame is set. Many of them remove the Fsm's
 * whole scratch object in OnExit, so '/JS/' values written during that state are gone once it
 * exits.
 */
using UnityEngine;
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Activates/deactivates a Game Object. Use this to hide/show areas, or enable/disable many Behaviours at once.")]
	[ActionCategory("FB2")]
	public class JsActivateGameObject : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to activate/deactivate.")]
		public FsmOwnerDefault gameObject;
		
		/// <summary>
		/// Holds a key or literal, not a checkbox: the resolved string is turned into a bool by
		/// DMData.toBool on each run.
		/// </summary>
		[RequiredField]
		[Tooltip("Check to activate, uncheck to deactivate Game Object.")]
		public FsmString jsActivate;
		
		[Tooltip("Recursively activate/deactivate all children.")]
		public FsmBool recursive;
		
		[Tooltip("Reset the game objects when exiting this state. Useful if you want an object to be active only while this state is active.\nNote: Only applies to the last Game Object activated/deactivated (won't work if Game Object changes).")]
		public bool resetOnExit;
		
		[Tooltip("Repeat this action every frame. Useful if Activate changes over time.")]
		public bool everyFrame;
		
		/// <summary>
		/// Only the last non-null target is remembered, which is what OnExit restores.
		/// </summary>
		private GameObject activatedGameObject;

        /// <summary>
        /// Set on each run, even when no target is found, so OnExit restores using the most recent
        /// flag, not necessarily the one applied to activatedGameObject.
        /// </summary>
        private bool IsActivate;
		
		public override void Reset()
		{
			gameObject = null;
			jsActivate = null;
			recursive = false;
			resetOnExit = false;
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			DoActivateGameObject();
			
            if (!everyFrame)
            {
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			DoActivateGameObject();
		}
		
		/// <summary>
		/// Nothing happens if no target was ever found; otherwise resetOnExit applies the opposite
		/// of the last flag, using the same recursive choice.
		/// </summary>
		public override void OnExit()
		{
			if (activatedGameObject == null)
            {
				return;
			}
            
			if (resetOnExit)
			{
                if(recursive.Value)
                {
				    SetActiveRecursively(activatedGameObject, !IsActivate);
                }
                else
                {
                    activatedGameObject.SetActive(!IsActivate);
                }
			}
		}
		
		private void DoActivateGameObject()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
            // The flag is resolved before the null check, so it changes even when there is no
            // GameObject to apply it to.
            IsActivate = DMData.toBool(JsonPlaymaker.GetStringFromKey(jsActivate.Value, Fsm));
            if (go == null)
            {
                return;
            }
            if (recursive.Value)
			{
                SetActiveRecursively(go, IsActivate);
			}
            else
            {
                go.SetActive(IsActivate);
            }
			activatedGameObject = go;
		}

        /// <summary>
        /// Sets the object first and then walks its children depth-first, so every descendant ends
        /// up with the same state. Example: a root with child A, and A with child B, gives the
        /// order root, A, B.
        /// </summary>
        public void SetActiveRecursively(GameObject go, bool state)
        {
            go.SetActive(state);
            
            foreach (Transform child in go.transform)
            {
                SetActiveRecursively(child.gameObject, state);
            }
        }
    }

	[ActionCategory("FB2")]
	[Tooltip("Add Json int")]
	public class JsAddInt : FsmStateAction
	{
		[RequiredField]
		public FsmString jsValue;

        [RequiredField]
        public FsmInt value;

		public FsmString storeJs;
        public FsmInt store;

        public bool everyFrame;

        public override void Reset()
        {
            jsValue = "/DB/";
            value = 0;
            storeJs = "/JS/";
            everyFrame = false;
        }

        public override void OnEnter()
        {
            OnUpdate();
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            int i = 0;
            // int.TryParse leaves i at 0 when the text is missing or not an integer, so such input
            // yields just value.Value. A literal such as "3" (no leading '/') is parsed directly.
            int.TryParse(JsonPlaymaker.GetStringFromKey(jsValue.Value, Fsm), out i);
            i += value.Value;
            JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value, i.ToString());
            // store is optional; the sum is always written through storeJs, and to store only when
            // a variable is bound.
            if (!store.IsNone)
            {
                store.Value = i;
            }
		}

        /// <summary>
        /// Clears this Fsm's entire '/JS/' scratch object, not only the key this action wrote.
        /// </summary>
        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}

	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsAddIntFromTrue : FsmStateAction
	{
        [RequiredField]
		public FsmString jsBool;
        public eCompare compare;

        [RequiredField]
        public FsmString valueJs;

        [RequiredField]
        public FsmString storeJs;

        public override void Reset()
        {
            jsBool = "/DB/";
            valueJs = "/JS/value";
            storeJs = "/JS/value";
            compare = eCompare.True;
        }

        public override void OnEnter()
        {
            bool b = false;
            // bool.TryParse only accepts "true" or "false", ignoring case. Any other text,
            // including an empty result for a missing key, counts as false, so with compare False
            // it still adds 1.
            bool.TryParse(JsonPlaymaker.GetStringFromKey(jsBool.Value, Fsm), out b);
            int i = 0;
            int.TryParse(JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm), out i);
            switch (compare)
            {
                case eCompare.True:
                    if (b)
                    {
                        i += 1;
                    }
                    break;
                case eCompare.False:
                    if (!b)
                    {
                        i += 1;
                    }
                    break;
            }

			JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value, i.ToString());
            Finish();
        }

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }

        public enum eCompare
        {
            True,
            False,
        }
	}

	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsArrayAdd : FsmStateAction
	{
        [RequiredField]
		public FsmString jsArray;
		public FsmString valueJs;
        public bool everyFrame;

        public override void Reset()
        {
            jsArray = "/DB/";
            valueJs = "/JS/";
            everyFrame = false;
        }

        public override void OnEnter()
        {
            OnUpdate();
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            JSONArray jarray = JsonPlaymaker.GetJsonFromKey(jsArray.Value, Fsm) as JSONArray;
            // A non-array node at the key is replaced by the new array, not merged.
            if (jarray == null)
			{
				jarray = new JSONArray();
				JsonPlaymaker.SetJsonFromKey(Fsm, jsArray.Value, jarray);
			}

			// When the resolved string is non-empty it is appended as a string. Otherwise the node
			// stored at the same key is appended, which lets keys holding nested nodes add the
			// node itself. With everyFrame set, a value is appended on every frame.
			if (!valueJs.IsNone)
			{
				var value = JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm);
				if (!value.Equals(string.Empty))
				{
					jarray.Add(value);
				}
				else
				{
					jarray.Add(JsonPlaymaker.GetJsonFromKey(valueJs.Value, Fsm));
				}
			}
        }

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }

	}

	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsArrayAddArray : FsmStateAction
	{
        [RequiredField]
		public FsmString jsArray0;
		public FsmString jsArray1;
        public FsmBool isEqualExclude;

        public FsmString storeJs;

        public override void Reset()
        {
            jsArray0 = "/DB/";
            jsArray1 = "/DB/";
            storeJs = "/JS/";
            isEqualExclude = false;
        }

        public override void OnEnter()
        {
            JSONArray jarray = new JSONArray();
            JSONArray jarray0 = JsonPlaymaker.GetJsonFromKey(jsArray0.Value, Fsm) as JSONArray;
            JSONArray jarray1 = JsonPlaymaker.GetJsonFromKey(jsArray1.Value, Fsm) as JSONArray;
            // isEqualExclude is consulted only when both arrays exist.
            if (jarray0 == null || jarray1 == null)
            {
                if(jarray0 != null)
                {
                    foreach (JSONNode child in jarray0.Childs)
                    {
                        // Only child.Value is copied, so elements become plain strings in the
                        // result.
                        jarray.Add(child.Value);
                    }
                }
                if(jarray1 != null)
                {
                    foreach (JSONNode child in jarray1.Childs)
                    {
                        jarray.Add(child.Value);
                    }
                }
            }
            else
            {
                foreach (JSONNode child in jarray0.Childs)
                {
                    jarray.Add(child.Value);
                }
                // Each element of the second array is checked against the result built so far, so
                // repeats inside the second array are skipped as well, while repeats inside the
                // first are kept. Example: [a,b,a] and [b,c,c] give [a,b,a,c].
                if(isEqualExclude.Value)
                {
                    foreach (JSONNode child in jarray1.Childs)
                    {
                        if (jarray.FindString(child.Value) == -1)
                            jarray.Add(child.Value);
                    }
                }
                else
                {
                    foreach (JSONNode child in jarray1.Childs)
                    {
                        jarray.Add(child.Value);
                    }
                }
            }

			JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, jarray);
            Finish();
        }

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }

	}

	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsArrayDelFromIndex : FsmStateAction
	{
        [RequiredField]
		public FsmString jsArray;
		public FsmString indexJs;

        public override void Reset()
        {
            jsArray = "/DB/";
            indexJs = "/JS/";
        }

        public override void OnEnter()
        {
            JSONArray jarray = JsonPlaymaker.GetJsonFromKey(jsArray.Value, Fsm) as JSONArray;
            if (jarray == null)
            {
                Finish();
                return;
            }
            jarray.Remove(DMData.toInt(JsonPlaymaker.GetStringFromKey(indexJs.Value, Fsm)));

            Finish();
		}
	}

	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsArrayDelFromValue : FsmStateAction
	{
        [RequiredField]
		public FsmString jsArray;
		public FsmString valueJs;

        public override void Reset()
        {
            jsArray = "/DB/";
            valueJs = "/JS/";
        }

        public override void OnEnter()
        {
            JSONArray jarray = JsonPlaymaker.GetJsonFromKey(jsArray.Value, Fsm) as JSONArray;
            if (jarray == null)
            {
                Finish();
                return;
            }

            jarray.Remove(jarray.FindString(JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm)));

            Finish();
        }
	}

	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsArrayFind : FsmStateAction
	{
        [RequiredField]
		public FsmString jsArray;
		public FsmString valueJs;
		public FsmString storeIndexJs;
        public FsmEvent isFind;
        public FsmEvent isNotFind;

        public override void Reset()
        {
            jsArray = "/DB/";
            valueJs = "/JS/";
            isFind = null;
            isNotFind = null;
        }

        public override void OnEnter()
        {
            JSONArray jarray = JsonPlaymaker.GetJsonFromKey(jsArray.Value, Fsm) as JSONArray;
            // With no array, isNotFind fires and no index is written.
            if (jarray == null)
			{
				Fsm.Event(isNotFind);
				Finish();
				return;
			}

			var index = jarray.FindString(JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm));
			JsonPlaymaker.SetStringFromKey(Fsm, storeIndexJs.Value, index.ToString());
			// FindString's -1 means not found, and that "-1" has already been stored before the
			// event fires.
			Fsm.Event((index != -1) ? isFind : isNotFind);
            Finish();
		}

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}

	[ActionCategory("FB2")]
	public class JsArrayGetValue : FsmStateAction
	{
		[RequiredField]
		public FsmString arrayJs;

		[RequiredField]
		public FsmInt index;

		public FsmString storeJs;
        public FsmString store;
        public bool everyFrame;

        public override void Reset()
        {
            arrayJs = null;
            index = 0;
            storeJs = "/JS/";
            // Marks store as variable-backed with no variable chosen, so the IsNone check skips
            // the write until one is picked.
            store = new FsmString() { UseVariable = true };
            everyFrame = false;
        }

        public override void OnEnter()
        {
            OnUpdate();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            JSONArray jarray = JsonPlaymaker.GetJsonFromKey(arrayJs.Value, Fsm).AsArray;
            if (jarray != null)
            {
                var result = jarray[index.Value].Value;
                JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value, result);
                if (!store.IsNone)
                {
                    store.Value = result;
                }
            }
        }

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}

	[ActionCategory("FB2")]
	public class JsArraySetIndex : FsmStateAction
	{
        [RequiredField]
		public FsmString jsArrayCount;
		public FsmInt startIndex;
		public FsmString startValueJs;
		public FsmString addValueJs;

        [RequiredField]
        public FsmString storeJs;

        public override void Reset()
        {
            jsArrayCount = "1";
            storeJs = "/JS/";
            startIndex = 0;
            startValueJs = "0";
        }

        public override void OnEnter()
        {
            // The default "1" is a literal, since it lacks a leading '/', so it is used as the
            // count directly. A count of zero or less stores an empty object.
            int count = DMData.toInt(JsonPlaymaker.GetStringFromKey(jsArrayCount.Value, Fsm));
            JSONClass jobj = new JSONClass();
            int ind = startIndex.Value;
            int startValue = DMData.toInt(JsonPlaymaker.GetStringFromKey(startValueJs.Value, Fsm));
            int addValue = DMData.toInt(JsonPlaymaker.GetStringFromKey(addValueJs.Value, Fsm));
            for (int i = 0; i < count; i++)
            {
                jobj[ind.ToString()] = startValue.ToString();
                ind++;
                startValue += addValue;
            }
            JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, jobj);
            Finish();
		}
        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}

	[ActionCategory("FB2")]
	public class JsArraySetMatch : FsmStateAction
	{
        [RequiredField]
		public FsmString nodeJs1;
        [RequiredField]
		public FsmString nodeJs2;
		public FsmString storeArrayJs;

        public override void Reset()
        {
            nodeJs1 = "/DB/";
            nodeJs2 = "/DB/";
            storeArrayJs = "/JS/";
        }

        public override void OnEnter()
        {
            JSONClass jobj1 = JsonPlaymaker.GetJsonFromKey(nodeJs1.Value, Fsm) as JSONClass ?? new JSONClass();
            JSONClass jobj2 = JsonPlaymaker.GetJsonFromKey(nodeJs2.Value, Fsm) as JSONClass ?? new JSONClass();
            JSONArray jarray = new JSONArray();

            foreach (KeyValuePair<string, JSONNode> child in jobj1)
            {
                if (jobj2.ContainsKey(child.Key))
                {
                    jarray.Add(child.Key);
                }
            }
            JsonPlaymaker.SetJsonFromKey(Fsm, storeArrayJs.Value, jarray);
            Finish();
        }

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}

	[ActionCategory("FB2")]
	public class JsArraySetValue : FsmStateAction
	{
        [RequiredField]
		public FsmString jsArrayCount;
		public FsmInt startIndex;
		public FsmVar value;

        [RequiredField]
        public FsmString storeJs;

        public override void Reset()
        {
            jsArrayCount = "1";
            storeJs = "/JS/";
            startIndex = 0;
        }

        public override void OnEnter()
        {
            // The count goes through int.Parse, so the resolved text must be an integer or this
            // throws.
            int count = int.Parse(JsonPlaymaker.GetStringFromKey(jsArrayCount.Value, Fsm));
            // UpdateValue pulls the current variable value into the FsmVar before GetValue reads
            // it.
            value.UpdateValue();
            string strValue = value.GetValue().ToString();

            JSONClass jobj = new JSONClass();
            int ind = startIndex.Value;
            for (int i = 0; i < count; i++)
            {
                jobj[ind.ToString()] = strValue;
                ind++;
            }
            JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, jobj);
            Finish();
		}

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}

	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsArrayToObjects : FsmStateAction
	{
        [RequiredField]
		public FsmString jsArray;
		public FsmString jsObjects;

		/// <summary>
		/// keys and formats are paired by position: formats[j] is applied to the field named
		/// keys[j].
		/// </summary>
		[CompoundArray("FormatList", "Key", "Format")]
		public FsmString[] keys;
		public FsmString[] formats;

        public FsmString storeJs;

        public override void Reset()
        {
            jsArray = "/JS/";
            jsObjects = "/DB/";
            storeJs = "/JS/";
        }

        public override void OnEnter()
        {
			JSONArray jarray = JsonPlaymaker.GetJsonFromKey(jsArray.Value, Fsm) as JSONArray;
			JSONClass jobjs = JsonPlaymaker.GetJsonFromKey(jsObjects.Value, Fsm) as JSONClass ?? new JSONClass();
			JSONClass objs = new JSONClass();

			int keyCount = keys.Length;
			int arrayLength = (jarray == null) ? 0 : jarray.Count;

			for (int i = 0; i < arrayLength; i++)
			{
				var key = jarray[i].Value;
				// Names missing from the source object are skipped, so they are absent from the
				// result.
				if (!jobjs.ContainsKey(key)) continue;

				var formatJObj = new JSONClass();
				// Copies the field references into a new object, so reformatting replaces fields
				// in the copy and leaves the source object's own fields in place.
				foreach (var fkp in jobjs[key].AsObject.Dict)
				{
					formatJObj[fkp.Key] = fkp.Value;
				}
				for (int j = 0; j < keyCount; j++)
				{
					var formatKey = keys[j].Value;
					if (!formatJObj.ContainsKey(formatKey)) continue;

					int fobjInt = 0;

					// Integer text is formatted as an int so numeric specifiers such as D3 apply.
					// Any other text is formatted as the raw string.
					if (int.TryParse(formatJObj[formatKey].Value, out fobjInt))
					{
						formatJObj[formatKey] = string.Format(formats[j].Value, fobjInt);
					}
					else
					{
						formatJObj[formatKey] = string.Format(formats[j].Value, formatJObj[formatKey].Value);
					}
				}
				objs[key] = formatJObj;
			}
			JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, objs);
			Finish();
        }

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}
}
