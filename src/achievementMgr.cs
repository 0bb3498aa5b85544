/*
 * Reports achievements against tables loaded into CDTables.rootJson. The definitions are read from
 * ["achievement"] and the user's progress from ["tables"]["user"]["achievement"]. Each check finds
 * the table rows whose "value" matches the input, reports them through CDsocial with an ID built
 * from a prefix plus that value and the row index, and sets the matching user row's "complete"
 * flag. Definition rows and user rows are paired only by index, so the two arrays must have the
 * same order and length. Awake caches the touch definitions and the count of each section, so
 * CDTables must be loaded before this component wakes.
 */
using UnityEngine;
using System;

using DMSimpleJSON;

public class achievementMgr : MonoBehaviour {

public int levelCount;
public int pageCount;
public int touchCount;
private JSONNode touchNode;
public string[] level = new string[14] {
"CgkIyNe455cDEAIQAQ",
"CgkIyNe455cDEAIQBQ",
"CgkIyNe455cDEAIQBg",
"CgkIyNe455cDEAIQBw",
"CgkIyNe455cDEAIQCA",
"CgkIyNe455cDEAIQCQ",
"CgkIyNe455cDEAIQCg",
"CgkIyNe455cDEAIQCw",
"CgkIyNe455cDEAIQDA",
"CgkIyNe455cDEAIQDQ",
"CgkIyNe455cDEAIQDg",
"CgkIyNe455cDEAIQDw",
"CgkIyNe455cDEAIQEA",
"CgkIyNe455cDEAIQEQ"
};
public string[] page = new string[14] {
"CgkIyNe455cDEAIQEg",
"CgkIyNe455cDEAIQEw",
"CgkIyNe455cDEAIQFA",
"CgkIyNe455cDEAIQFQ",
"CgkIyNe455cDEAIQFg",
"CgkIyNe455cDEAIQFw",
"CgkIyNe455cDEAIQGA",
"CgkIyNe455cDEAIQGQ",
"CgkIyNe455cDEAIQGg",
"CgkIyNe455cDEAIQGw",
"CgkIyNe455cDEAIQHA",
"CgkIyNe455cDEAIQHQ",
"CgkIyNe455cDEAIQHg",
"CgkIyNe455cDEAIQHw"
};
public string[] touch = new string[11] {
"CgkIyNe455cDEAIQIA",
"CgkIyNe455cDEAIQIQ",
"CgkIyNe455cDEAIQIg",
"CgkIyNe455cDEAIQIw",
"CgkIyNe455cDEAIQJA",
"CgkIyNe455cDEAIQJQ",
"CgkIyNe455cDEAIQJg",
"CgkIyNe455cDEAIQJw",
"CgkIyNe455cDEAIQKA",
"CgkIyNe455cDEAIQKQ",
"CgkIyNe455cDEAIQKg"
};
private static achievementMgr _instance = null;

  public static achievementMgr instance {
    get {
      if (achievementMgr._instance == null)
        achievementMgr._instance = new GameObject("achievementMgr", new System.Type[1]{ typeof (achievementMgr) }).GetComponent<achievementMgr>();
      return achievementMgr._instance;
    }
  }

  void Awake() {
    achievementMgr._instance = this;
    // Only the touch section is cached. The level and page checks read their sections from
    // rootJson on every call.
    this.touchNode = CDTables.rootJson["achievement"]["touch"];
    this.touchCount = this.touchNode.Count;
    this.levelCount = CDTables.rootJson["achievement"]["level"].Count;
    this.pageCount = CDTables.rootJson["achievement"]["page"].Count;
  }

  void Start() {
    DMScene.DontDestroyOnScene(this.gameObject);
  }

  /// <summary>
  /// Returns without doing anything when gameMgr.instance tests false.
  /// </summary>
  public void completeCheck() {
    if (!gameMgr.instance)
      return;
    gameMgr.instance.completeCheck();
  }

  public void levelAchievmentCheck(int level) {
    // The input is raised by one before it is compared. For example, a call with 4 is checked
    // against table values of 5 or less.
    ++level;
    int foundIndex = -1;
    string taptap = "level";
    JSONArray userLevel = CDTables.rootJson["tables"]["user"]["achievement"]["level"].AsArray;
    JSONNode levelTable = CDTables.rootJson["achievement"]["level"];
    for (int i = 0; i < levelTable.Count; ++i) {
      // Every row at or below the level that is not yet complete is marked and reported. With rows
      // valued 5 and 10 and a level of 5, only row 0 is reported, as "level5".
      if (levelTable[i]["value"].AsInt <= level && !userLevel[i]["complete"].AsBool) {
        userLevel[i]["complete"].AsBool = true;
        string taptapId = "level" + levelTable[i]["value"].AsInt;
        CDsocial.instance.onSendLevleAchievement(taptapId, i);
      }
    }
    for (int i = 0; i < levelTable.Count; ++i) {
      if (levelTable[i]["value"].AsInt == level && !userLevel[i]["complete"].AsBool) {
        taptap += level;
        foundIndex = i;
        break;
      }
    }
    if (foundIndex < 0)
      return;
    CDsocial.instance.onSendLevleAchievement(taptap, foundIndex);
    CDTables.rootJson["tables"]["user"]["achievement"]["level"][foundIndex]["complete"].AsBool = true;
  }

  public void pageAchievmentCheck(int page) {
    // The comparison is exact after the increment, so a call with 2 matches only a row whose value
    // is 3, reported as "page3".
    ++page;
    int foundIndex = -1;
    string taptap = "page";
    JSONNode pageTable = CDTables.rootJson["achievement"]["page"];
    for (int i = 0; i < pageTable.Count; ++i) {
      if (pageTable[i]["value"].AsInt == page) {
        taptap += page;
        foundIndex = i;
        break;
      }
    }
    if (foundIndex < 0)
      return;
    // The complete flag is written here but not read in this method, so each matching call reports
    // again.
    CDsocial.instance.onSendPageAchievement(taptap, foundIndex);
    CDTables.rootJson["tables"]["user"]["achievement"]["page"][foundIndex]["complete"].AsBool = true;
  }

  public void touchAchievmentCheck(int touch) {
    // No offset is applied here: a touch count of 100 matches a row valued 100 and is reported as
    // "taptap100".
    int foundIndex = -1;
    string taptap = "taptap";
    for (int i = 0; i < this.touchNode.Count; ++i) {
      if (this.touchNode[i]["value"].AsInt == touch) {
        taptap += touch;
        foundIndex = i;
        break;
      }
    }
    if (foundIndex < 0)
      return;
    CDsocial.instance.onSendTouchAchievement(taptap, foundIndex);
    CDTables.rootJson["tables"]["user"]["achievement"]["touch"][foundIndex]["complete"].AsBool = true;
  }
}
