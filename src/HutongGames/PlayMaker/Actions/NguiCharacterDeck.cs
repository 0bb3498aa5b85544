/*
 * Builds the character card deck view from JSON held in the PlayMaker store. On entering, it reads
 * the user's character list, the character table, the upgrade table, the league table and the
 * regular line-up, and merges them into one display record per user entry. Owned and unowned cards
 * are sorted separately by the attribute named under the "attr" key, then joined, owned first, and
 * stored under jsArray. The same object drives sortObj, which lays out and hides the child
 * transforms of gameObject on a four-column grid, and Serialize, which fills each card's widgets.
 * cardAllCount and cardHaveIndex are set by the loop in OnEnter, and the sort and layout helpers
 * read them, so those helpers depend on that loop having run.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("FB3")]
    [Tooltip("Create/Update Character Deck list. note : FB3 Only Action.")]
    public class NguiCharacterDeck : FsmStateAction
    {
        public enum CharacterDeckSortType
        {
            Attr,
            Level,
            Count,
        }

        [RequiredField]
        public FsmGameObject gameObject;
        // 캐릭터 유저 해당 덱 리스트 1.
        [RequiredField]
        public FsmString jsUserCharacterList;

        private CharacterDeckSortType sortType;

        // 캐릭터 테이블 리스트 2.
        public FsmString jsTableCharacterData;
        // 강화 테이블 정보 리스트 3.
        public FsmString jsTableUpgradeData;
        // 레귤러 멤버 4.
        public FsmString jsUserAthleteRegular;
        // New Json
        public FsmString jsArray;

        /// <summary>
        /// cardAllCount is the length of the user character list. cardHaveIndex and cardNogotIndex
        /// count the cards whose count is above zero and at zero. OnEnter resets all three.
        /// </summary>
        private int cardAllCount = 0;
        private int cardHaveIndex = 0;
        private int cardNogotIndex = 0;
        
        /// <summary>
        /// Running counter added to every sort key so that cards with the same attribute value
        /// still get distinct keys in the order they are met. Nothing in this class resets it.
        /// </summary>
        private int tempT = 0;

        public override void Reset()
        {
            gameObject = null;
            jsUserCharacterList = "/DB/user/characters";
            // These defaults are paths into the JSON store. The league table path is fixed inside
            // OnEnter instead of being exposed as a field.
            jsTableCharacterData = "/DB/characters";
            jsTableUpgradeData = "/DB/upgrade/character";
            jsUserAthleteRegular = "/DB/user/athlete/regular";

            jsArray = "/DB/userAllCardList";
        }

        public override void OnEnter()
        {
            cardAllCount = 0;
            cardHaveIndex = 0;
            cardNogotIndex = 0;

            JSONNode userCharacterJson = JsonPlaymaker.GetJsonFromKey(jsUserCharacterList.Value, Fsm);
            JSONNode tableCharacterJson = JsonPlaymaker.GetJsonFromKey(jsTableCharacterData.Value, Fsm);
            JSONNode tableUpgradeJson = JsonPlaymaker.GetJsonFromKey(jsTableUpgradeData.Value, Fsm);
            JSONNode tableUserRegularMemberJson = JsonPlaymaker.GetJsonFromKey(jsUserAthleteRegular.Value, Fsm);
            JSONNode tableLeagueInfo = JsonPlaymaker.GetJsonFromKey("/DB/leagueInfo", Fsm);

            // If any of these sources is missing, the action ends without writing jsArray or
            // touching the layout.
            if (userCharacterJson == null || tableCharacterJson == null || tableUpgradeJson == null || tableLeagueInfo == null || tableUserRegularMemberJson == null)
            {
                Finish();
                return;
            }

            if (userCharacterJson != null)
            {
                // The loop below reads the user entries by index, from 0 up to Count - 1, so the
                // user list must be addressable by position.
                cardAllCount = userCharacterJson.Count;
            }

            JSONClass sortJson = new JSONClass();

            JSONClass cardDeckJson = new JSONClass();

            JSONClass deckHaveCard = new JSONClass();

            JSONClass deckNogotCard = new JSONClass();

            JSONClass sortHaveCardJson = new JSONClass();
            JSONClass sortNogotCardJson = new JSONClass();

            // Each index j addresses one user entry through a path built from jsUserCharacterList
            // and j. The same j becomes the card's key in every output object and is the child
            // transform name the layout looks for.
            for (int j = 0; j < cardAllCount; ++j)
            {
                JSONClass cardTmpJson = new JSONClass();

                {
                    string userCharacterInfo = string.Format("{0}/{1}", jsUserCharacterList, j);
                    JSONNode userCharacterDetail = JsonPlaymaker.GetJsonFromKey(userCharacterInfo, Fsm);
                    // A missing user entry, or an id absent from the character table, ends the
                    // whole action, leaving jsArray and the layout unchanged.
                    if (userCharacterDetail == null)
                    {
                        Finish();
                        return;
                    }

                    string tableCharacterInfo = userCharacterDetail["id"].Value;
                    JSONNode tableCharacterDetail = tableCharacterJson[tableCharacterInfo];
                    if (tableCharacterDetail == null)
                    {                        
                        Finish();
                        return;
                    }

                    // The table record's fields are copied into the fresh card first, so the user
                    // fields written next (id, lv, count) override any table fields with the same
                    // name.
                    Replace(tableCharacterDetail.AsObject, cardTmpJson.AsObject);

                    cardTmpJson["id"] = userCharacterDetail["id"].Value;

                    // The stored level is zero-based and is shown one higher. A stored 0 becomes
                    // "1" in lv, while realLv keeps "0" for the upgrade-table lookup in
                    // getMaxCount.
                    int userLv = userCharacterDetail["lv"].AsInt;
                    string lv = string.Format("Lv {0}", userLv+1);

                    // readl value
                    cardTmpJson["realLv"] = userCharacterDetail["lv"].Value;

                    // lv + 1.
                    cardTmpJson["lv"] = (userLv+1).ToString();

                    // card count.
                    float currentValue = float.Parse(userCharacterDetail["count"].Value);
                    float maxValue = 0F;
                    // maxValue is the number of copies needed for the next upgrade. For example, a
                    // count of 3 against 10 gives "3 / 10", progress "0.3" and upgradePossible
                    // "False".
                    maxValue = getMaxCount(cardTmpJson, tableUpgradeJson);
                    string valueString = string.Format("{0} / {1}", currentValue, maxValue);

                    cardTmpJson["count"] = valueString;
                    cardTmpJson["realCount"] = userCharacterDetail["count"].Value;
                    cardTmpJson["progressCount"] = getProgressBarRate(currentValue, maxValue);

                    bool possible = currentValue >= maxValue;
                    cardTmpJson["upgradePossible"] = possible.ToString();
                    
                    JSONArray tableLeagueJson = tableLeagueInfo.AsArray;
                    // The table character's league field is a zero-based index into the league
                    // array, whose name is shown on the card.
                    int league = int.Parse(tableCharacterDetail["league"].Value);
                    JSONNode leagueInfo = tableLeagueJson[league];
                    string leagueNameString = string.Format("{0}", leagueInfo["name"].Value);
                    cardTmpJson["league_name"] = leagueNameString;

                    bool checkUserRegularMember = false;
                    // A card is in the line-up when its index j equals one of the first three
                    // entries of the regular array, each parsed as an integer. lineUp later hides
                    // the card's transform and stops Serialize on it.
                    for( int i = 0; i < 3; ++i )
                    {
                        string member = tableUserRegularMemberJson[i].Value;
                        if( int.Parse( member ) == j )
                        {
                            checkUserRegularMember = true;
                            break;
                        }                                    
                    }
                    cardTmpJson["lineUp"] = string.Format("{0}", checkUserRegularMember);

                    // stored cardDeckJson
                    string k = j.ToString();
                    cardDeckJson[k] = new JSONClass();
                    cardDeckJson[k] = cardTmpJson;

                    // Cards with a positive count go to the owned set and the rest to the unowned
                    // set. cardHaveIndex ends as the number of owned cards, and sortObj uses it to
                    // place the partition.
                    if (currentValue > 0F)
                    {
                        string sortCount = cardHaveIndex.ToString();
                        deckHaveCard[k] = new JSONClass();
                        deckHaveCard[k] = cardTmpJson;

                        string sortProcessString = deckHaveCard.GetKey(cardHaveIndex);
                        cardHaveIndex++;
                    }
                    else
                    {
                        string sortCount = cardNogotIndex.ToString();
                        deckNogotCard[k] = new JSONClass();
                        deckNogotCard[k] = cardTmpJson;

                        string sortProcessString = deckNogotCard.GetKey(cardNogotIndex);
                        cardNogotIndex++;
                    }

                }

            } // for cardID

            // Each group is sorted on its own and appended to sortJson owned first. The layout
            // then follows the order in which sortJson enumerates its keys.
            sortUserCharactersDeck(sortType, deckHaveCard, sortHaveCardJson);
            sortUserCharactersDeck(sortType, deckNogotCard, sortNogotCardJson);

            int howMany = 0;
            foreach (KeyValuePair<string, JSONNode> cardKey in sortHaveCardJson.Dict)
            {
                sortJson[cardKey.Key] = cardKey.Value;
                ++howMany;
            }
            foreach (KeyValuePair<string, JSONNode> cardKey in sortNogotCardJson.Dict)
            {
                sortJson[cardKey.Key] = cardKey.Value;
                ++howMany;
            }

            sortObj(sortJson);

            {
                JsonPlaymaker.SetJsonFromKey(Fsm, jsArray.Value, sortJson);
            }

            {
                // Children are matched to cards by name, so the card objects under gameObject must
                // be named with the list indices used as keys.
                foreach (Transform child in gameObject.Value.transform)
                {
                    Serialize(child, sortJson[child.name]);
                }
            }

            Finish();
        }

        /// <summary>
        /// Builds a SortedDictionary key: index times cardAllCount sets the band and the counter
        /// orders cards within it. With 5 cards and tempT at 0, attribute 2 and then attribute 1
        /// give keys 10 and 6, so the second card sorts first.
        /// </summary>
        public int GetAscendingKeyIndex( int index )
        {
            return (index * cardAllCount) + (tempT++);
        }

        public int GetDescendingKeyIndex( int index )
        {
            // Subtracts the ascending key from int.MaxValue, so higher attribute values enumerate
            // first.
            return int.MaxValue - ( (index * cardAllCount) + (tempT++) );
        }

        /// <summary>
        /// Sorts the cards in json by the integer field whose name is stored under the "attr" key
        /// and writes them into sortJson in ascending key order. Only a JSONClass input is handled;
        /// any other node leaves sortJson empty. Card keys are parsed back as integers, so they
        /// must be numeric indices.
        /// </summary>
        private void sortUserCharactersDeck( CharacterDeckSortType sortType, JSONNode json, JSONNode sortJson )
        {
            string attr = JsonPlaymaker.GetStringFromKey("attr", Fsm);

            if (json.GetType() == typeof(JSONClass))
            {
                int sortKey = 0;
                int curAttrKey = 0;
                SortedDictionary<int, KeyValuePair<string, JSONNode>> sortedDic = new SortedDictionary<int, KeyValuePair<string, JSONNode>>();
                foreach (KeyValuePair<string, JSONNode> keyInfo in json.AsObject.Dict)
                {
                    curAttrKey = keyInfo.Value[attr].AsInt;
                    sortKey = GetAscendingKeyIndex(curAttrKey);
                    sortedDic[sortKey] = keyInfo;
                }

                foreach (KeyValuePair<int, KeyValuePair<string, JSONNode>> keyInfo in sortedDic)
                {
                    int tempKey = int.Parse(keyInfo.Value.Key);
                    string k = tempKey.ToString();
                    sortJson[k] = keyInfo.Value.Value;
                }
            }
        }

        /// <summary>
        /// Positions the card transforms on a grid four columns wide, with columns 169 units apart
        /// and rows 245 units apart. Positions are measured from the dummy child's local position,
        /// and each card copies the dummy's scale. Once the number of placed cards reaches
        /// cardHaveIndex - 3, the partition child is moved 170 units below that card, the row ends
        /// early, and every later row drops a further 65 units.
        /// </summary>
        private void sortObj(JSONClass json)
        {
            int cellCountWidth = 4;
            int key = 0;
            int nn = 0;

            Vector3 rowStep = new Vector3(0, -245, 0);
            Vector3 columnStep = new Vector3(169, 0, 0);

            Vector3 moveWL = new Vector3(0, -65, 0);

            // nn is zero here, so both grid offsets start at zero and the first card sits at the
            // dummy's position.
            int _y = nn / cellCountWidth;
            int _x = nn % cellCountWidth;

            Vector3 total = rowStep * _y;
            Vector3 l_total = total;
            l_total += columnStep * _x;

            // When cardHaveIndex is 3 or less, cardHaveIndex - 3 is at most 0, while key is at
            // least 1 after its increment. The partition check in the loop then never fires, so
            // the 65-unit drop is applied before any card is placed.
            if (cardHaveIndex <= 3)
            {
                moveWL.Set(0, -65, 0);
                total += moveWL;
                l_total += total;
            }

            Transform dummyParentTrans = gameObject.Value.transform.Find("dummy");
            Transform patitionTrans = gameObject.Value.transform.Find("patition");

            GameObject dummy = dummyParentTrans.gameObject;
            Vector3 originPos = Vector3.zero;
            Vector3 scaleValue = Vector3.up;

            if (dummy != null)
            {
                originPos = dummy.transform.localPosition;
            }

            key = 0;
            string curKeyString = null;

            List<int> visibleKeys = new List<int>();
            // First pass: line-up cards are found by name and deactivated, and every other card
            // keeps its sortJson order in visibleKeys.
            foreach (KeyValuePair<string, JSONNode> keyInfo in json.Dict)
            {
                string cardKey = keyInfo.Key;
                int keyVal = int.Parse(cardKey);

                if (json[cardKey]["lineUp"].AsBool)
                {
                    Transform child = gameObject.Value.transform.Find(cardKey);
                    child.gameObject.SetActive(false);
                }
                else
                {
                    visibleKeys.Add(keyVal);
                }
            }
            int vCount = visibleKeys.Count;
            for (key = 0; key < vCount;)
            {
                // nn starts at _x - 1 and is incremented in the condition, so a row fills columns
                // _x through 3. _x is set to zero after the first row.
                for (nn = _x - 1; (++nn) < cellCountWidth; )
                {
                    curKeyString = visibleKeys[key].ToString();

                    Transform child = gameObject.Value.transform.Find(curKeyString);
                    key++;

                    child.localPosition = originPos + l_total;
                    child.localScale = dummy.transform.localScale;

                    // For example, with cardHaveIndex 5 the partition goes under the second placed
                    // card. The break then starts the next card on a new row, 245 + 65 units
                    // lower.
                    if ((cardHaveIndex - 3) == key)
                    {
                        float originX = patitionTrans.localPosition.x;
                        moveWL.Set(originX, child.localPosition.y - 170, child.localPosition.z);
                        patitionTrans.localPosition = moveWL;
                        moveWL.Set(0, -65, 0);
                        total += moveWL;
                        break;
                    }

                    // The loop stops after the last visible card, so columnStep is not added
                    // beyond it.
                    if (key >= vCount)
                        break;
                    l_total += columnStep;
                }
                _x = 0;
                total += rowStep;
                l_total = total;
            }
        }

        /// <summary>
        /// Walks a card transform and its JSON together. A transform with children recurses into
        /// the children whose names are fields of the JSON object, while a leaf transform receives
        /// its field's string value through NguiSerialize.SerialzeWiget. Line-up cards stop here.
        /// </summary>
        private void Serialize(Transform tm, JSONNode json)
        {
            if (json == null)
                return;

            if (tm.childCount > 0)
            {
                // The card is skipped when the node cannot be used as an object.
                JSONClass obj = json.AsObject;
                if(obj==null)
                    return;

                if(json["lineUp"].AsBool)
                    return;

                JSONNode realCount = json["realCount"];
                if(realCount != null)
                {
                    int val = int.Parse(realCount.Value);
                    Transform progress = tm.FindChild("progressCount");
                    Transform count = tm.FindChild("count");
                    Transform foreground = tm.FindChild("Foreground");
                    Transform background = tm.FindChild("Background");
                    Transform leagueNameTarget = tm.FindChild("league_name");
                    Transform offlabel = tm.FindChild("card_off");
                    Transform newabel = tm.FindChild("new");
                    Transform uniqueAnsTrans = tm.FindChild("ef_unique");
                    Transform legendAnsTrans = tm.FindChild("ef_legend");
                    Transform debugLabel = tm.FindChild( "debugLabel" );

                    if (progress || count || foreground || background || leagueNameTarget || offlabel || newabel || uniqueAnsTrans || legendAnsTrans || debugLabel)
                    {
                        debugLabel.gameObject.SetActive(false);
                        uniqueAnsTrans.gameObject.SetActive(false);
                        legendAnsTrans.gameObject.SetActive(false);
                        // A count of zero hides the progress bar, count and bar parts, leaving the
                        // off label and league name. A positive count hides the off label and
                        // league name instead. The effect, debug and new markers are hidden in
                        // both cases.
                        if (val <= 0)
                        {
                            progress.gameObject.SetActive(false);
                            count.gameObject.SetActive(false);
                            foreground.gameObject.SetActive(false);
                            background.gameObject.SetActive(false);
                        }
                        else
                        {
                            offlabel.gameObject.SetActive(false);
                            leagueNameTarget.gameObject.SetActive(false);
                        }
                        newabel.gameObject.SetActive(false);
                    }

                }

                // Only children whose names are fields of the card object get filled; for example,
                // a label named "count" receives the "3 / 10" text.
                foreach (Transform child in tm)
                {
                    if (obj.ContainsKey(child.name))
                    {
                        Serialize(child, obj[child.name]);
                    }
                }
            }
            else
            {
                NguiSerialize.SerialzeWiget(tm.gameObject, json.Value);
            }
        }

        /// <summary>
        /// Copies every field of from into to, recursing into nested objects so their fields merge
        /// into to's sub-object instead of replacing it. Leaf values are assigned directly.
        /// </summary>
        private void Replace(JSONClass from, JSONClass to)
        {
            foreach (KeyValuePair<string, JSONNode> keyInfo in from.Dict)
            {
                if (keyInfo.Value.GetType() == typeof(JSONClass))
                {
                    Replace(keyInfo.Value.AsObject, to[keyInfo.Key].AsObject);
                }
                else
                {
                    to[keyInfo.Key] = keyInfo.Value;
                }
            }
        }

        /// <summary>
        /// Returns value / count as text for the progress bar, so 3 and 10 give "0.3". A count of
        /// zero gives an infinite or NaN float result instead of an exception.
        /// </summary>
        private string getProgressBarRate(float value, float count)
        {
            float rate = 0;

            rate = value / count;

            return string.Format( "{0}", rate );
        }

        /// <summary>
        /// Reads upgrade[attr][realLv] as text and parses it. The upgrade table is therefore keyed
        /// by attribute, then by zero-based level, and a value that is not numeric makes int.Parse
        /// throw.
        /// </summary>
        private int getMaxCount(JSONNode character, JSONNode upgrade)
        {
            string attr = (string)character["attr"];
            string lv = (string)character["realLv"];
            string count = (string)upgrade[attr][lv];

            return int.Parse(count);
        }
    
	}
}
