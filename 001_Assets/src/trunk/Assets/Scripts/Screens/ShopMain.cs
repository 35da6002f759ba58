/*
 * Runs Google Play in-app billing for the shop and builds the shop's message windows. OnEnabled
 * subscribes handlers to the GoogleIABManager events, sets canRequest and initializes billing;
 * once billing is reported supported and the service is online and initialized, Update queries the
 * inventory once. A purchase goes buyItem, payAutoMethod (payload "value;type;hash"),
 * purchaseSucceededEvent, a server check, then purchaseOnSuccess, which grants the pending amount
 * kept in "Temp.shop.*" prefs; purchases left unconsumed are granted from their payload in
 * productListReceived. Static wrappers route through the most recently started instance, and the
 * NoMoney/Need* helpers build windows that destroy themselves when hidden.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using MEService;
using UnityEngine;

[Serializable]
public class ShopMain : ShopMainBridge
{
    /// <summary>
    /// Shown while a purchase or server save is pending and hidden by the success, failure and save
    /// callbacks; it is created in Start, so purchase methods need Start to have run.
    /// </summary>
    private Window waitingWin;
    private Window fastBox;
    /// <summary>
    /// Set by OnEnabled and cleared after one inventory query in Update or by OnDisabled; together
    /// with billingSupported it gates that single query.
    /// </summary>
    private bool canRequest;
    private bool billingSupported;

    /// <summary>
    /// Assigned in Start; every static helper dereferences it, so they need a started ShopMain.
    /// </summary>
    [NonSerialized]
    public static ShopMain instance;
    public Window shopWin;
    [NonSerialized]
    private static Window needInternetWindow;

    /// <summary>
    /// Product id of the latest successful purchase, consumed in onTransactionChecked once the
    /// server accepts it; a later purchase overwrites it.
    /// </summary>
    private string lastPid;

    public ShopMain()
    {
        lastPid = string.Empty;
    }

    public override void Start()
    {
        instance = this;
        // fastBox is shared by the success and no-money messages, so each use overwrites its
        // header and text.
        fastBox = Windows.createWindow(Windows.Type.MessageBoxTimed);
        waitingWin = Windows.createWindow(Windows.Type.WaitingCancel);
        fastBox.transform.parent = transform;
        waitingWin.transform.parent = transform;
        waitingWin.lockBackground();
        waitingWin.setBackgroundInactive();
    }

    public override void Update()
    {

        bool yes = true;
        ShopMain self = this;
        // The query needs both flags. If the service is not yet initialized online, the early
        // return leaves canRequest set so a later frame retries; clearing it afterwards stops a
        // query on every frame.
        bool shouldQuery = (canRequest == yes) && (billingSupported == yes);
        if (shouldQuery)
        {
            if (!((Service.instance.internetState == InternetState.WITH_INTERNET_INITIALIZED)))
                return;
            self.queryProducts();
            canRequest = false;
        }
    }

    /// <summary>
    /// Clearing billingSupported makes Update wait for a fresh billingSupportedEvent after
    /// re-initialization; OnDisabled runs first so OnEnabled does not add each handler twice.
    /// </summary>
    public virtual void Reset()
    {
        billingSupported = false;
        OnDisabled();
        OnEnabled();

    }

    private void showJailMessage()
    {
        // The box destroys itself once hidden, so nothing keeps a reference to it.
        Window jailBox = Windows.createWindow(Windows.Type.MessageBox);
        jailBox.lockBackground();
        jailBox.setBackgroundActive();
        jailBox.setHeader(Localization.instance.Get("JailBrake.header"));
        jailBox.setText(Localization.instance.Get("JailBrake.text"));
        jailBox.OnHided = new OnHideWindowEventHendler(jailBox.destroy);
        jailBox.show();
    }

    private void onInternetStateChange(bool state)
    {
        bool yes = true;
        // Only a change to true re-runs billing setup through Reset.
        if (state == yes)
        {
            Reset();
        }
    }

    public virtual void OnEnabled()
    {
        // When online, the cached price and title for every shop key are blanked so stale values
        // are not shown before productListReceived writes new ones.
        if (Service.instance.internetState == InternetState.WITH_INTERNET_INITIALIZED)
        {
            for (int i = 0; i < Keys.shopKeys.Length; i++)
            {
                PlayerPrefsExt.SetString(Boo.Lang.Runtime.RuntimeServices.op_Addition(("Shop.price."),(Keys.getShopKey(Keys.shopKeys[i]))),string.Empty);
                PlayerPrefsExt.SetString(Boo.Lang.Runtime.RuntimeServices.op_Addition(("Shop.price.title."),(Keys.getShopKey(Keys.shopKeys[i]))),string.Empty,PlayerPrefsExt.SetType.GLOBAL);
            }
        }

        GlobalEvents.OnSetKey();
        GoogleIABManager.queryInventorySucceededEvent += new Action<List<GooglePurchase>,List<GoogleSkuInfo>>(productListReceived);
        GoogleIABManager.queryInventoryFailedEvent += new Action<string>(productListFailed);
        GoogleIABManager.billingNotSupportedEvent += new Action<string>(billingNotSupportedEvent);
        GoogleIABManager.billingSupportedEvent += new Action(billingSupportedEvent);
        GoogleIABManager.purchaseSucceededEvent += new Action<GooglePurchase>(purchaseSucceededEvent);
        GoogleIABManager.purchaseFailedEvent += new Action<string>(purchaseFailedEvent);
        // Set before init so Update can query as soon as billingSupportedEvent sets the other
        // flag.
        canRequest = true;
        GoogleIAB.init(Keys.googlePlayKey);
        GlobalEventsExt.OnInternetStateChange += new GlobalEventsExt.OnInternetStateChangeEventHandler(onInternetStateChange);

    }

    public virtual void OnDisabled()
    {
        // Removing with new delegate instances works because C# delegate equality compares target
        // and method.
        GoogleIABManager.queryInventorySucceededEvent -= new Action<List<GooglePurchase>,List<GoogleSkuInfo>>(productListReceived);
        GoogleIABManager.queryInventoryFailedEvent -= new Action<string>(productListFailed);
        GoogleIABManager.billingNotSupportedEvent -= new Action<string>(billingNotSupportedEvent);
        GoogleIABManager.billingSupportedEvent -= new Action(billingSupportedEvent);
        GoogleIABManager.purchaseSucceededEvent -= new Action<GooglePurchase>(purchaseSucceededEvent);
        GoogleIABManager.purchaseFailedEvent -= new Action<string>(purchaseFailedEvent);
        canRequest = false;
        GlobalEventsExt.OnInternetStateChange -= new GlobalEventsExt.OnInternetStateChangeEventHandler(onInternetStateChange);
    }

    /// <summary>
    /// Reads the pending amount and type, then resets both to 0 and empty before granting, so a
    /// repeated call grants nothing. Example: value 500 and type "nuts" lead to
    /// purchaseOnSuccess(500, "nuts"); a value of 0 or an empty type returns without any message.
    /// </summary>
    private void purchaseOnSuccess()
    {
        bool yes = true;
        ShopMain self = this;
        waitingWin.hide();
        int val = PlayerPrefsExt.GetInt("Temp.shop.value",0);
        string type = PlayerPrefsExt.GetString("Temp.shop.buyType",string.Empty);
        PlayerPrefsExt.SetInt("Temp.shop.value",0);
        PlayerPrefsExt.SetString("Temp.shop.buyType",string.Empty);
        if(val == 0)
        {
            return;
        }
        bool typeMissing = string.IsNullOrEmpty(type);
        if(typeMissing == yes)
        {
            return;
        }
        self.purchaseOnSuccess(val,type);
    }

    /// <summary>
    /// Only the type "nuts" changes resources: val is added as gold locally and to the server user
    /// property, then RegisterUser pushes the user and refreshes the loader's resources. Any other
    /// type shows just the done message. Example: val 500 adds 500 gold.
    /// </summary>
    private void purchaseOnSuccess(int val, string type)
    {
        
        PlayerResources reward = new PlayerResources();
        if(type == "nuts")
        {
            reward.defaultGold = val;
            PlayerInfo.addResources(reward);
            Service.user.properties.addValue("ResourcesGold",val);
            Service.RegisterUser((state, user) => MainLoader.updateUserResources());
            GlobalEvents.OnShopBuy((PlayerInfo.resources).gold,reward.defaultGold);
        }
        fastBox.setHeader(Localization.instance.Get("Shop.main.header.done"));
        fastBox.setText(Localization.instance.Get("Shop.main.text.done"));
        fastBox.show(3f);
        // The pending item name is cleared and prefs are saved so the grant state survives a
        // restart.
        PlayerPrefsExt.SetString("Temp.shop.name",string.Empty);
        PlayerPrefs.Save();

    }

    private void billingSupportedEvent()
    {
        billingSupported = true;
    }

    private void queryProducts()
    {
        GoogleIAB.queryInventory(Keys.shopKeys);

    }

    private void billingNotSupportedEvent(string error)
    {
        billingSupported = false;
    }

    /// <summary>
    /// A failed query is ignored; canRequest is already false, so no retry happens until Reset.
    /// </summary>
    public virtual void productListFailed(string error)
    {
     
    }

       
    /// <summary>
    /// Grants purchases that are still owned, then caches store prices. A payload such as
    /// "500;nuts;hash" is split on ';' and granted only when the hash equals the MD5 of the product
    /// id plus the fixed suffix, as written by payAutoMethod.
    /// </summary>
    public virtual void productListReceived(List<GooglePurchase> purchases, List<GoogleSkuInfo> productIdentifiers)
    {
       
        ShopMain self = this;
        for(int i=0;i < purchases.Count;i++)
        {
            if(purchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
     
                string payload = purchases[i].developerPayload;
                if(!((string.IsNullOrEmpty(payload))))
                {
                    string[] s = payload.Split(";"[0]);
                    int tempVal = 0;
                    string type = s[1];
                    string pmd5 = s[2];
                    if(pmd5 == PlayerPrefsExt.Md5Sum(purchases[i].productId + "PAYLOAD_SALT"))
                    {


                        // If the amount does not parse, tempVal stays 0; for "nuts" that adds 0
                        // gold but still shows the done message.
                        int.TryParse(s[0],out tempVal);
                        self.purchaseOnSuccess(tempVal,type);
                    }
                }
                // Every purchased item is consumed, whether or not its payload matched, so it will
                // not appear in the next inventory.
                GoogleIAB.consumeProduct(purchases[i].productId);
            }
        }
        for(int j = 0; j < productIdentifiers.Count;j++)
        {
            // Price and description are stored per shop key with the GLOBAL set type, then
            // OnSetKey is raised after all of them.
            PlayerPrefsExt.SetString(Boo.Lang.Runtime.RuntimeServices.op_Addition(("Shop.price."),(Keys.getShopKey(productIdentifiers[j].productId))),productIdentifiers[j].price,PlayerPrefsExt.SetType.GLOBAL);
            PlayerPrefsExt.SetString(Boo.Lang.Runtime.RuntimeServices.op_Addition(("Shop.price.title."),(Keys.getShopKey(productIdentifiers[j].productId))),productIdentifiers[j].description,PlayerPrefsExt.SetType.GLOBAL);
        }
        GlobalEvents.OnSetKey();
    }

    private void purchaseFailedEvent(string error)
    {
        // The null check covers failures that arrive before Start has created the window.
        if(waitingWin != null)
        {
            waitingWin.hide();
        }
    }

    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
        lastPid = purchase.productId;

        // Sends order id, product id, quantity 1, the raw purchase JSON and its signature for the
        // server check; the answer comes back in onTransactionChecked.
        Service.CheckStoreTransaction(purchase.orderId,purchase.productId,1,purchase.originalJson,purchase.signature,new Action<MEService.WWW.ResponseState>(onTransactionChecked));
    }

    private void onTransactionChecked(MEService.WWW.ResponseState state)
    {
        ShopMain self = this;
        // On success the pending amount is granted and lastPid consumed. Otherwise the waiting
        // window is only hidden and the product stays unconsumed, so a later inventory query may
        // grant it through productListReceived.
        if(state == MEService.WWW.ResponseState.SUCCESS)
        {

            self.purchaseOnSuccess();
            GoogleIAB.consumeProduct(lastPid);
        }
        else{
            self.purchaseFailedEvent("Try to hack?");
        }

    }

    private void payAutoMethod(int value, string productId)
    {
      
        // Example: value 500, pending type "nuts" and product p give the payload "500;nuts;" plus
        // the MD5 of p with the fixed suffix, the format productListReceived splits.
        GoogleIAB.purchaseProduct(productId, value + ";" + PlayerPrefsExt.GetString("Temp.shop.buyType", string.Empty) + ";" + PlayerPrefsExt.Md5Sum(productId + "PAYLOAD_SALT"));

    }

    public virtual void buyItem(int value)
    {
        // The "bottle" product is the default; the "nuts" branch picks the same one, and only the
        // "exp" type selects another product.
        string productId = Keys.getShopItem(value,"bottle");
        if(PlayerPrefsExt.GetString("Temp.shop.buyType",string.Empty) == "nuts")
        {
            productId = Keys.getShopItem(value,"bottle");
        }
        if(PlayerPrefsExt.GetString("Temp.shop.buyType",string.Empty) == "exp")
        {
            productId = Keys.getShopItem(value,"exp");
        }
        buyItem(value,productId);
    }

    public virtual void buyItem(int value, string productId)
    {
        ShopMain self = this;
        // When offline nothing is bought and only the need-internet box appears; otherwise the
        // waiting window stays up until the purchase success or failure handlers hide it.
        if (Service.instance.internetState != InternetState.WITH_INTERNET_INITIALIZED)
        {
            NeedInternet();
        }
        else {
                waitingWin.show();
                self.payAutoMethod(value,productId);
          
        }
    }

    public static void OnHide()
    {

        // Hides only the last window NoMoney opened, if any.
        if (instance.shopWin != null)
            instance.shopWin.hide();

    }

    public static void BuyItem(int value)
    {

        instance.buyItem(value);
    }

    public virtual void buyBullet(StorageBullet bullet)
    {
        bool yes = true;
        // When affordable, only the gold part of the cost is removed from the server property
        // while spentResources takes the full cost locally; the bullets are added and the user is
        // pushed with Trebuchet's callback.
        if(((bool)(PlayerInfo.resources.canSpent(bullet.cost))) == yes)
        {

            Service.user.properties.subValue("ResourcesGold",bullet.cost.gold);
            PlayerInfo.spentResources(bullet.cost);
            Trebuchet.addBullets(bullet.index,bullet.count);
            Service.RegisterUser(new Action<MEService.WWW.ResponseState,User>(Trebuchet.onRegisterUser));
            GlobalEvents.OnShopBuy((PlayerInfo.resources).gold,(bullet.cost).gold);
            fastBox.setHeader(Localization.instance.Get("Shop.bullet.header.done"));
            fastBox.setText(Localization.instance.Get("Shop.bullet.text.done"));
            fastBox.show(2f);
            Statistic.addValue(-1,"nutsSpent",bullet.cost.gold);
            GlobalEvents.OnSetKey();
            string eventName = "On trebuchet buy";
            Boo.Lang.Hash eventParams = new Boo.Lang.Hash();

            // Level and difficulty come from prefs and default to 0, so the labels read "Level: 0;
            // Difficulty: 0" when nothing was stored.
            eventParams.Add("Level",Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty,((object)(PlayerPrefsExt.GetInt("LastLevel",0)))));
            eventParams.Add("Difficulty",Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty,((object)(PlayerPrefsExt.GetInt("LevelDifficulty",0)))));
            eventParams.Add("Level and difficulty",Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Level: ",((object)(PlayerPrefsExt.GetInt("LastLevel",0)))),"; Difficulty: "),((object)(PlayerPrefsExt.GetInt("LevelDifficulty",0)))));
            eventParams.Add("Slots",Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty,((object)(bullet.index))));
            Analytics.logEvent(eventName,eventParams);
           
        }
        else {
            NoMoney();
        }
    }

    public static void BuyBullet(StorageBullet bullet)
    {

        instance.buyBullet(bullet);
    }

    /// <summary>
    /// Returns true when the item was affordable and bought, false after showing the no-money
    /// message.
    /// </summary>
    public virtual bool buySpecialItem(SpecialItemConfig item)
    {

        bool yes = true;
        bool retVal = false;
        if(((bool)(PlayerInfo.resources.canSpent(item.cost))) == yes)
        {
            Service.user.properties.subValue("ResourcesGold",item.cost.gold);
            // Stores the item index under a key built from the unit's unique id and the current
            // shop slot. Example: unit id 7 and slot 2 give "Unit7.special.item2".
            Service.user.properties.setValue(Boo.Lang.Runtime.RuntimeServices.op_Addition(((string)(Boo.Lang.Runtime.RuntimeServices.op_Addition(((string)(Boo.Lang.Runtime.RuntimeServices.op_Addition(("Unit"),((object)(UpgradesSpecial.currentUnit.getUniqueId()))))),(".special.item")))),((object)(UpgradesSpecial.currentShopItemNumber))),item.index);
            PlayerInfo.spentResources(item.cost);
            Service.RegisterUser(new Action<MEService.WWW.ResponseState,User>(buySpecialItemAfter));
            GlobalEvents.OnShopBuy((PlayerInfo.resources).gold,(item.cost).gold);
            // The waiting window stays up until buySpecialItemAfter hides it when RegisterUser
            // answers.
            waitingWin.show();
            Statistic.addValue(-1,"nutsSpent",item.cost.gold);
            GlobalEvents.OnSetKey();
            string eventName = "On skill buy";
            Boo.Lang.Hash eventParams = new Boo.Lang.Hash();
            eventParams.Add("Skill",item.index);
            eventParams.Add("Unit",UpgradesSpecial.currentUnit.ToString());
            eventParams.Add("Skill and Unit",Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Skill: ",((object)(item.index))),"; Unit: "),UpgradesSpecial.currentUnit.ToString()));
            Analytics.logEvent(eventName,eventParams);
            retVal = true;
        }
        else
        {

            NoMoney();
            retVal = false;
        }

        return retVal;
    }

    private void buySpecialItemAfter(MEService.WWW.ResponseState state, User user)
    {
        waitingWin.hide();
        UpgradesSpecial.onRegisterUser(state,user);
    }

    public static bool BuySpecialItem(SpecialItemConfig item)
    {

        return instance.buySpecialItem(item);
    }

    /// <summary>
    /// These overrides let the base bridge class reach the same windows as the static helpers.
    /// </summary>
    protected override void showWaitingWindow()
    {
        waitingWin.show();
    }

    protected override void hideWaitingWindow()
    {
        waitingWin.hide();
    }

    protected override void showNoMoneyWindow()
    {
        NoMoney();
    }

    protected override void showNeedInternetWindow()
    {
        NeedInternet();
    }

    protected override void hideNeedInternetWindow()
    {
        HideNeedInternet();
    }

    protected override void showNeedEmailWindow()
    {
        NeedEmail();
    }

    protected override void showNeedGameCenterWindow()
    {
        NeedGameCenter();
    }

    protected override void showNameSavedWindow()
    {
        ShowNameSaved();
    }

    protected override void showNameIncorrectWindow()
    {
        ShowNameIncorrect();
    }

    public static void ShowNameSaved()
    {
        // Shown for 2 seconds and destroyed when hidden, like the other timed boxes in this class.
        Window savedBox = Windows.createWindow(Windows.Type.MessageBoxTimed);
        savedBox.lockBackground();
        savedBox.setBackgroundInactive();
        savedBox.setHeader(Localization.instance.Get("Username.saved.title"));
        savedBox.setText(Localization.instance.Get("Username.saved.text"));
        savedBox.OnHided = new OnHideWindowEventHendler(savedBox.destroy);
        savedBox.show(2f);
    }

    public static void ShowNameIncorrect()
    {

		Window incorrectBox = Windows.createWindow(Windows.Type.MessageBoxTimed);
        incorrectBox.lockBackground();
        incorrectBox.setBackgroundInactive();
        incorrectBox.setHeader(Localization.instance.Get("Username.incorrect.title"));
        incorrectBox.setText(Localization.instance.Get("Username.incorrect.text"));
        incorrectBox.OnHided = new OnHideWindowEventHendler(incorrectBox.destroy);
        incorrectBox.show(2f);
        
    }

    public static void NoMoney(Windows.Type type)
    {

        NoMoney(type,((System.Delegate)(null)));
    }

    /// <summary>
    /// For ShopExp only the message is shown. Other types show the message and, unless online mode
    /// is on, open a new window of that type whose OnHide is the callback; each call replaces
    /// shopWin.
    /// </summary>
    public static void NoMoney(Windows.Type type, System.Delegate callback)
    {

        if(type == Windows.Type.ShopExp)
        {
            instance.fastBox.setHeader(Localization.instance.Get("Shop.header.no.exp"));
            instance.fastBox.setText(Localization.instance.Get("Shop.text.no.exp"));
        }
        else {
            instance.fastBox.setHeader(Localization.instance.Get("Shop.header.no"));
            instance.fastBox.setText(Localization.instance.Get("Shop.text.no"));
        }
        instance.fastBox.show(2f);
        if(type == Windows.Type.ShopExp)
        {
            return;
        }
        if(!NetworkSolutionView.onlineMode)
        {
            instance.shopWin = Windows.createWindow(type);
            instance.shopWin.lockBackground();
            instance.shopWin.setBackgroundInactive();

            instance.shopWin.OnHide = callback;
            instance.shopWin.OnHided = new OnHideWindowEventHendler(instance.shopWin.destroy);
            instance.shopWin.show();
        }
    }

    public static void NoMoney(PlayerResources cost)
    {

        NoMoney(cost,((System.Delegate)(null)));
    }

    public static void NoMoney(PlayerResources cost, System.Delegate callback)
    {

        // Chooses the experience message when the player's level is below the cost's level.
        // Example: level 3 against cost level 5 gives ShopExp; level 5 or more gives Shop.
        if(PlayerInfo.resources.level < cost.level)
        {
            NoMoney(Windows.Type.ShopExp,callback);
        }
        else {
            NoMoney(Windows.Type.Shop,callback);
        }
    }

    public static void NoMoney()
    {

        NoMoney(Windows.Type.Shop);
    }

    public static void HideNeedInternet()
    {

        // Only the latest need-internet window can be hidden; one from an earlier call keeps
        // showing.
        if (needInternetWindow != null)
            needInternetWindow.hide();
    }

    public static void NeedInternet()
    {

        // Each call creates a new box and overwrites the stored reference.
        needInternetWindow = Windows.createWindow(Windows.Type.MessageBox);
        needInternetWindow.lockBackground();
        needInternetWindow.setBackgroundInactive();
        needInternetWindow.setHeader(Localization.instance.Get("NeedInternetConnectionAction.title"));
        needInternetWindow.setText(Localization.instance.Get("NeedInternetConnectionAction.text"));
        needInternetWindow.OnHided = new OnHideWindowEventHendler(needInternetWindow.destroy);
        needInternetWindow.show();
    }

    public static void NeedEmail()
    {
        // Stays open until dismissed, unlike the timed game-center box that closes after 2
        // seconds.
        Window emailBox = Windows.createWindow(Windows.Type.MessageBox);
        emailBox.lockBackground();
        emailBox.setBackgroundInactive();
        emailBox.setHeader(Localization.instance.Get("NeedEmailAction.title"));
        emailBox.setText(Localization.instance.Get("NeedEmailAction.text"));
        emailBox.OnHided = new OnHideWindowEventHendler(emailBox.destroy);
        emailBox.show();
    }

    public static void NeedGameCenter()
    {

        Window gameCenterBox = Windows.createWindow(Windows.Type.MessageBoxTimed);
        gameCenterBox.lockBackground();
        gameCenterBox.setBackgroundInactive();
        gameCenterBox.setHeader(Localization.instance.Get("NeedGameCenterAction.title"));
        gameCenterBox.setText(Localization.instance.Get("NeedGameCenterAction.text"));
        gameCenterBox.OnHided = new OnHideWindowEventHendler(gameCenterBox.destroy);
        gameCenterBox.show(2f);
    }
}
