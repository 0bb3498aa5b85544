/*
 * Sets up in-app purchasing through the MadIAP wrapper and keeps one instance of this component
 * across scenes. initProductList must run before any lookup or purchase. It maps each logical
 * product name, such as cash1, to a separate product ID for Google, iOS and OneStore. It passes
 * that map to MadIAP.instance.initProducts with the caller's init callback, then registers the
 * service endpoint and an error handler. After that, getIAPProductMetadata and clickBuyIAP pass
 * logical names through to MadIAP, while MadIAP's callbacks fill _notYetConsumeIdList and may quit
 * the app.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;




public class IAPMgr : MonoBehaviour {

/// <summary>
/// Service endpoint, passed to MadIAP.setRalvarenService together with serviceName and ralvarenKey
/// at the end of initProductList.
/// </summary>
private const string url = "https://gm.service.example";
private const int ivSize = 32;
private const string serviceName = "storeservice";
private const string ralvarenKey = "YOUR_SERVICE_KEY";
private static IAPMgr _instance;
/// <summary>
/// Set to true just before a purchase starts; nothing in this class sets it back to false.
/// </summary>
public bool iapPause;
/// <summary>
/// IDs reported through onNotiNotYetConsume. The list only grows here, and a duplicate ID is added
/// again.
/// </summary>
public List<string>  _notYetConsumeIdList = new List<string>();

  /// <summary>
  /// Lazy singleton. If no instance exists yet, it creates a GameObject with this component
  /// attached, and that component's Awake also stores itself in _instance.
  /// </summary>
  public static IAPMgr instance {
    get {
      if (IAPMgr._instance == null)
        IAPMgr._instance = new GameObject("IAPMgr", new System.Type[1]{ typeof (IAPMgr) }).GetComponent<IAPMgr>();
      return IAPMgr._instance;
    }
  }

  /// <summary>
  /// An instance placed in a scene takes over the singleton slot, replacing any instance stored
  /// earlier.
  /// </summary>
  void Awake() {
    IAPMgr._instance = this;
  }

  void Start() {
    DMScene.DontDestroyOnScene((UnityEngine.Object) this.gameObject);
  }

  /// <summary>
  /// Must be called before any lookup or purchase. The callback passed in is handed to MadIAP
  /// unchanged, and this method does not call it itself.
  /// </summary>
  public void initProductList(MadIAP.InitDelegate InitDelegate)
  {
    MadOneStoreIAP.TestPurchase = globalGameData.oneStoreTestVer;

    // The cast to bool uses Unity's object test, so a missing root is skipped. The loading child
    // it enables is not switched off anywhere in this class.
    GameObject loadingRoot = GameObject.Find("/root");
    if ((bool)loadingRoot)
      loadingRoot.transform.FindChild("loading").gameObject.SetActive(true);

    // All products are registered as consumables in one PurchaseProductInfo, which is the only
    // entry in productList.
    MadIAP.PurchaseProductInfo purchaseProductInfo = new MadIAP.PurchaseProductInfo(ProductType.Consumable);

    // The googlePlus build uses the same Google IDs with a ".plus" suffix. For example, cash1 maps
    // to "cartoon_g05000.plus" here and to "cartoon_g05000" otherwise.
    if ( globalGameData.googlePlus )
    {
      purchaseProductInfo.addProductInfo("gameSpeedUp", "cartoon_v05000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("gameSUpExtend", "cartoon_v09000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("cash1", "cartoon_g05000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("cash2", "cartoon_g10000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("cash3", "cartoon_g30000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("cash4", "cartoon_g100000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("characterPackage1", "cartoon_p10000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("characterPackage2", "cartoon_p30000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("characterPackage3", "cartoon_p100000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("indieBook", "cartoon_b30000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("driftingBook", "cartoon_b30001.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("fixedCharge", "cartoon_v01000.plus", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("mileagePackage", "cartoon_p10001.plus", MadIAP.StoreType.GOOGLE);
    }
    else
    {
      purchaseProductInfo.addProductInfo("gameSpeedUp", "cartoon_v05000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("gameSUpExtend", "cartoon_v09000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("cash1", "cartoon_g05000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("cash2", "cartoon_g10000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("cash3", "cartoon_g30000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("cash4", "cartoon_g100000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("characterPackage1", "cartoon_p10000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("characterPackage2", "cartoon_p30000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("characterPackage3", "cartoon_p100000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("indieBook", "cartoon_b30000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("driftingBook", "cartoon_b30001", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("fixedCharge", "cartoon_v01000", MadIAP.StoreType.GOOGLE);
      purchaseProductInfo.addProductInfo("mileagePackage", "cartoon_p10001", MadIAP.StoreType.GOOGLE);
    }

    // iOS IDs are registered no matter which Google branch ran. A few of them differ from the
    // Google base ID by more than the suffix, such as gameSpeedUp, which maps to
    // cartoon_v05002.ios rather than v05000.
    purchaseProductInfo.addProductInfo("gameSpeedUp", "cartoon_v05002.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("cash1", "cartoon_g05000.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("cash2", "cartoon_g10000.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("cash3", "cartoon_g30000.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("cash4", "cartoon_g100000.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("characterPackage1", "cartoon_p10000.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("characterPackage2", "cartoon_p30000.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("characterPackage3", "cartoon_p100001.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("indieBook", "cartoon_b30002.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("driftingBook", "cartoon_b30003.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("fixedCharge", "cartoon_v01000.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("gameSUpExtend", "cartoon_v09001.ios", MadIAP.StoreType.IOS);
    purchaseProductInfo.addProductInfo("mileagePackage", "cartoon_p10001.ios", MadIAP.StoreType.IOS);

    // OneStore uses numeric IDs and is the only store that also lists cfRewardUp, so that name
    // resolves only when OneStore is the active store.
    purchaseProductInfo.addProductInfo("gameSpeedUp", "0910071479", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("cfRewardUp", "0910071480", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("cash1", "0910064518", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("cash2", "0910064519", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("cash3", "0910071477", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("cash4", "0910071478", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("characterPackage1", "0910071483", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("characterPackage2", "0910071482", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("characterPackage3", "0910071481", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("indieBook", "0910079069", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("driftingBook", "0910086094", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("fixedCharge", "0910086419", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo ("gameSUpExtend", "0910091050", MadIAP.StoreType.ONESTORE);
    purchaseProductInfo.addProductInfo("mileagePackage", "0910098319", MadIAP.StoreType.ONESTORE);

    IDictionary<ProductType, MadIAP.PurchaseProductInfo> productList = new Dictionary<ProductType, MadIAP.PurchaseProductInfo>();
    productList.Add(ProductType.Consumable, purchaseProductInfo);

    MadIAP.instance.oneStoreAppId = "YOUR_ONESTORE_APP_ID";
    // The store type comes from globalGameData.madIapStoreType. onNotiNotYetConsume is registered
    // here to collect the IDs MadIAP reports.
    MadIAP.instance.initProducts(
      globalGameData.madIapStoreType,
      productList,
      InitDelegate,
      onNotiNotYetConsume);
    // The service, the apply check and the error delegate are set after initProducts. Their values
    // are the constants above plus a literal key.
    MadIAP.instance.setRalvarenService(url, serviceName, ralvarenKey);
    MadIAP.instance.setCheckApply(false, "YOUR_CHECK_APPLY_KEY");
    MadIAP.instance.setErrorDelegate(onRalvarenRequestError);
  }

  /// <summary>
  /// Only status 403 has an effect, and it quits the application. Other codes, reqId and msg are
  /// ignored.
  /// </summary>
  private void onRalvarenRequestError(int reqId, int statusCode, string msg)
  {
    if (statusCode == 403)
    {
      Application.Quit();
    }
  }

  private void onNotiNotYetConsume(string notYetConsumeId)
  {
    // An empty ID is dropped, while any other ID is appended even if it is already in the list.
    if (notYetConsumeId.Length > 0)
    {
      _notYetConsumeIdList.Add(notYetConsumeId);
    }
  }

  /// <summary>
  /// Takes the logical name, such as "cash1", and returns whatever MadIAP holds for it under the
  /// active store.
  /// </summary>
  public ProductMetadata getIAPProductMetadata(string iapName)
  {
    var metadata = MadIAP.instance.getProductInfo (iapName);
    return metadata;
  }

  public void clickBuyIAP(string productName, MadIAP.BuyDelegate buyDelegate)
  {
    // When MadIAP reports that it is not available, the method returns without a purchase, and
    // buyDelegate is never called.
    if (!MadIAP.instance.available)
    {
      return;
    }

    // The pause flag is raised before buyProduct, so it is already set when any result comes back.
    iapPause = true;

    MadIAP.instance.buyProduct(productName, buyDelegate);
  }
}
