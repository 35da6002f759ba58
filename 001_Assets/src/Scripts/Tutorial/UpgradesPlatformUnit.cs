/// <summary>
/// Builds and drives one upgrade-screen slot for a unit or tower item. It places a display model, a
/// camera-facing buy button and a buy particle effect under spawnPoint, animates the model in and
/// out, and handles purchases. init must run first, after platform is assigned: it sets item, type
/// and the button object, records a camera pose, and calls createUnit, which loads the model,
/// strips its gameplay components and calls updateStates. The coroutines show, hide, OnShow,
/// OnUnitShow and OnUnitHide share hided, currentShow and showIteration to decide when the model
/// may be deactivated. Buying runs through BuyUnit to the static BuyUnitDo, whose server callback
/// onRegisterUser copies server values back into local prefs and gold.
/// </summary>
[System.Serializable()]
public class UpgradesPlatformUnit : MonoBehaviourExt
{
  public UnityEngine.Transform spawnPoint;
  public UnityEngine.AnimationClip clip;
  public UnitDataBranchType type;
  private UnityEngine.GameObject buttonObj;
  private UpgradesPlatformButton button;
  public UnitDataBranchItem item;
  public int index;
  private UnityEngine.GameObject model;
  /// <summary>
  /// Target uniform scale of the model, set in createUnit: 2.5 for units and 1 for towers. Every
  /// show and hide animation lerps the scale between zero and this value.
  /// </summary>
  private float scaleK;
  public UpgradesPlatform platform;
  /// <summary>
  /// World-space camera pose worked out once in init and read from outside, for example by the code
  /// that passes it to ShowItem.
  /// </summary>
  public UnityEngine.Vector3 camPosition;
  public UnityEngine.Quaternion camRotation;
  /// <summary>
  /// True while the model counts as hidden. It starts true, so hide() does nothing until something
  /// shows the model. updateStates and OnShow reset it from the bought state, and OnShow waits on
  /// it for bought items.
  /// </summary>
  private bool hided = true;
  /// <summary>
  /// Set when show(true) starts the grow animation, so that the next show(false) runs the shrink
  /// animation once and clears it.
  /// </summary>
  private bool currentShow;
  private string icon;
  private string title;
  private string text;
  private UnityEngine.ParticleSystem particleBuy;
  
  /// <summary>
  /// Counter bumped by each show(true). A show(false) captures it before shrinking and deactivates
  /// the model only if the counter has not moved meanwhile.
  /// </summary>
  private int showIteration;
  
  public virtual void hideUnit(){}
  
  public virtual void showUnit(){}
  
  private void createUnit()
  {
    // type chooses the prefab path, icon and scale. Any other type leaves path empty.
    string path = string.Empty;
    if (type == UnitDataBranchType.Unit)
    {
      scaleK = 2.5F;
      BuildingUnit unitData = item.getUnitData();
      path = unitData.prefabPath;
      icon = unitData.icon();
    }
    if (type == UnitDataBranchType.Tower)
    {
      scaleK = 1F;
      TurretInfo towerData = item.getTowerData();
      path = towerData.prefabPath;
      icon = towerData.icon();
    }
    model = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(path) as UnityEngine.GameObject) as UnityEngine.GameObject;
    // Needs buttonObj, which init creates before calling createUnit. The button also gets the
    // model and a back-reference to this slot.
    button = ((UpgradesPlatformButton)buttonObj.GetComponent(typeof(UpgradesPlatformButton)));
    button.platformUnit = this;
    button.init(model);
    // Parenting and a zero local position put the model exactly on the spawn point. The facing is
    // then set per type: units turn -90 degrees and towers 180 degrees about Y.
    model.transform.parent = spawnPoint;
    model.transform.localPosition = UnityEngine.Vector3.zero;
    if (type == UnitDataBranchType.Unit) 
    {
      model.transform.localEulerAngles = new UnityEngine.Vector3(0F, -90F, 0F);
    }
    if (type == UnitDataBranchType.Tower)
    {
      model.transform.localEulerAngles = new UnityEngine.Vector3(0F, 180F, 0F);
    }
    // Zero scale keeps the model invisible until OnUnitShow grows it or OnShow sets full scale.
    model.transform.localScale = UnityEngine.Vector3.zero;
    if (type == UnitDataBranchType.Tower)
    {
      UIRoot root = ((UIRoot)model.GetComponent(typeof(UIRoot)));
      if (root != null)
      {
        // DestroyImmediate takes the tower's UIRoot off at once, instead of at the end of the
        // frame.
        UnityEngine.Object.DestroyImmediate(root);
      }
    }
    int i = 0;
    // The true flag includes inactive children, so every particle system under the model is
    // switched off. This keeps the model's effects quiet on the upgrade screen.
    UnityEngine.Component[] componentsInChildren = model.GetComponentsInChildren(typeof(UnityEngine.ParticleSystem), true);
    int length = componentsInChildren.Length;
    while (i < length)
    {
      (((UnityEngine.ParticleSystem)componentsInChildren[i])).active = false;
      i++;
    }
    UnitMain unitMain = ((UnitMain)model.GetComponent(typeof(UnitMain)));
    if (unitMain != null)
    {
      // The model is only for display: its material is set up, then its bar object and its
      // UnitMain and BuildingMain components are destroyed.
      unitMain.setupMaterial(1, true);
      if (unitMain.bar != null)
      {
        UnityEngine.Object.Destroy(unitMain.bar.gameObject);
      }
      UnityEngine.Object.Destroy(unitMain);
    }
    BuildingMain buildingMain = ((BuildingMain)model.GetComponent(typeof(BuildingMain)));
    if (buildingMain != null)
    {
      UnityEngine.Object.Destroy(buildingMain);
    }
    // Sets the button's cost, icon and flags now that both the button and the icon exist.
    updateStates();
  }
  
  public virtual void init(UnitDataBranchItem item, int index, UnitDataBranchType type)
  {
    this.index = index;
    this.type = type;
    this.item = item;
    title = item.title;
    text = item.text;
    // The button and buy-effect prefabs are loaded from Resources by fixed paths. The effect sits
    // at the spawn point, and its particle system is kept for BuyUnitDo.
    buttonObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/UI/Upgrades/Button") as UnityEngine.GameObject) as UnityEngine.GameObject;
    UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/UI/Upgrades/BuyEffect") as UnityEngine.GameObject) as UnityEngine.GameObject;
    effect.transform.parent = spawnPoint;
    effect.transform.localScale = UnityEngine.Vector3.one;
    effect.transform.localPosition = UnityEngine.Vector3.zero;
    particleBuy = effect.particleSystem;
    ((CameraBillboard)buttonObj.GetComponent(typeof(CameraBillboard))).camTr = platform.main.camObj;
    buttonObj.transform.parent = spawnPoint;
    // Shrunk to 0.2 and raised 20 units above the spawn point so that it floats over the model.
    buttonObj.transform.localScale = new UnityEngine.Vector3(0.2F, 0.2F, 0.2F);
    buttonObj.transform.localPosition = new UnityEngine.Vector3(0F, 20F, 0F);
    // Only the unit item with id 1 in branch 0 gets this tag.
    if (this.type == UnitDataBranchType.Unit && this.item.id == 1 && this.item.unitDataBranch.id == 0) buttonObj.tag = "MenuTutorialBuyUnit1";
    // A temporary child of this transform converts a per-type local offset into a world position,
    // and is then destroyed. For a unit, the offset (-50, 10, -18) is applied in this transform's
    // space. The rotation is the same 330 degrees about X for both types.
    UnityEngine.GameObject tmpCamPosition = new UnityEngine.GameObject("CamPosition");
    tmpCamPosition.transform.parent = transform;
    if (this.type == UnitDataBranchType.Unit) 
    {
      tmpCamPosition.transform.localPosition = new UnityEngine.Vector3(-50F, 10F, -18F);
    }
    if (this.type == UnitDataBranchType.Tower)
    {
      tmpCamPosition.transform.localPosition = new UnityEngine.Vector3(15F, 0F, -60F);
    }
    camPosition = tmpCamPosition.transform.position;
    camRotation = UnityEngine.Quaternion.Euler(330F, 0F, 0F);
    UnityEngine.Object.Destroy(tmpCamPosition);
    createUnit();
  }
  
  private bool canBuy(UnitDataBranchItem uItem, UnitDataBranchType type)
  {
    // Used only to set button.canBuy. BuyUnit checks the same cost through the one-argument
    // canSpent overload.
    return PlayerInfo.resources.canSpent(uItem.getUpgradeCost(type, false), true);
  }
  
  public virtual void ShowItem(UnityEngine.Vector3 pos, UnityEngine.Quaternion rot)
  {
    // Ignores the request while a camera switch is running or while the main object is inactive.
    // Otherwise it hands the pose and this slot to switchCamera.
    if (platform.main.switchInProgress == true) return;
    if (!platform.main.gameObject.activeInHierarchy) return;
    if (!platform.main.gameObject.activeSelf) return;
    platform.main.switchCamera(pos, rot, this);
  }
  
  public virtual System.Collections.IEnumerator show(bool showOnly)
  {
    // show(true) always activates the model. show(false) activates it only when it is bought.
    if ((button.isBought == true || showOnly == true))
    {
      model.SetActive(true);
      hided = false;
    }
    int iteration = showIteration;
    // show(true) bumps the counter and starts the grow animation without waiting for it.
    if (showOnly == true)
    {
      showIteration++;
      StartCoroutine_Auto(OnUnitShow());
      currentShow = true;
      yield break;
    }
    
    // Trace: show(false) captures 3 and waits for the shrink. If show(true) runs during the
    // shrink, the counter becomes 4, 3 no longer equals 4, and the model stays active.
    if (currentShow == true)
    {
      currentShow = false;
      yield return StartCoroutine_Auto(OnUnitHide());
      if (iteration == showIteration && !button.isBought)
      {
        hided = true;
        model.SetActive(false);
      }
      yield break;
    }
  }
  
  public virtual System.Collections.IEnumerator hide()
  {
    if (hided == true)
    {
      yield break;
    }
    // Marking hidden before the animation makes repeated calls during the shrink return at once.
    // For bought items OnUnitHide ends immediately, so the model is deactivated straight away.
    hided = true;
    yield return StartCoroutine_Auto(OnUnitHide());
    model.SetActive(false);
  }
  
  public virtual void BuyUnit(UnityEngine.GameObject castObject)
  {
    PlayerResources cost = item.getUpgradeCost(type, false);
    // When the cost cannot be spent, stores a shop name and opens ShopMain.NoMoney, passing
    // updateStates as the callback.
    if (!PlayerInfo.resources.canSpent(cost))
    {
      PlayerPrefsExt.SetString("Temp.shop.name", "UnitUpgrade");
      
      ShopMain.NoMoney(cost, new System.Action(this.updateStates));
      return;
    }
    
    // The purchase goes ahead only when the button flags, set by updateStates or OnShow, show an
    // unbought, affordable item that is not level-locked.
    if (!button.isBought && button.canBuy == true && !button.levelLock)
    {
      this.BuyUnitDo(cost);
    }
  }
  
  /// <summary>
  /// Callback from RegisterUser. For each key in unitDataConfig, it logs the key with its server
  /// value and stores that value locally as an int. It then overwrites local gold from the server's
  /// ResourcesGold and raises the update events.
  /// </summary>
  public static void onRegisterUser(MEService.WWW.ResponseState state, MEService.User user)
  {
    if (GlobalUnitList.unitDataConfig != null)
    {
      string[] unitIDs = GlobalUnitList.unitDataConfig.getAllKeys();
      for (int i = 0; i < unitIDs.Length; i++)
      {
        UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(unitIDs[i], ","), (object)MEService.Service.user.properties.getValue(unitIDs[i])));
        PlayerPrefsExt.SetInt(unitIDs[i], (int)MEService.Service.user.properties.getValue(unitIDs[i]), PlayerPrefsExt.SetType.Local);
      }
    }
    PlayerInfo.resources.gold = (int)MEService.Service.user.properties.getValue("ResourcesGold");
    PlayerInfo.resources.update();
    GlobalEvents.OnSetKey();
  }
  
  public static bool BuyUnitDo(UnitDataBranchItem item, PlayerResources cost)
  {
    // Rechecks the cost so that this static path can be called without BuyUnit. If buyUpgrade
    // returns false, nothing is spent.
    if (!PlayerInfo.resources.canSpent(cost))
    {
      return false;
    }
    if (!item.buyUpgrade(item.type))
    {
      return false;
    }
    // Only cost.gold is subtracted on the server, while spent takes the whole cost locally. For
    // example, a cost with gold 150 subtracts 150 on both sides and adds 150 to nutsSpent.
    MEService.Service.user.properties.subValue("ResourcesGold", (object)cost.gold);
    PlayerInfo.resources.spent(cost);
    // Registering the user again sends the change. onRegisterUser then copies server values back
    // into local prefs and gold.
    MEService.Service.RegisterUser(new System.Action<MEService.WWW.ResponseState, MEService.User>(UpgradesPlatformUnit.onRegisterUser));
    PlayerInfo.resources.update();
    GlobalEvents.OnUnitMenuUnlock();
    Statistic.addValue(Statistic.ValueType.resources, "nutsSpent", cost.gold);
    GlobalEvents.OnSetKey();
    return true;
  }
  
  public virtual void BuyUnitDo(PlayerResources cost)
  {
    if (UpgradesPlatformUnit.BuyUnitDo(item, cost) == true)
    {
      // On success, the window's main button gives way to the cancel button, the button is marked
      // bought, 100 particles burst out, and this slot becomes the selected index.
      platform.main.window.mainButton.gameObject.SetActive(false);
      platform.main.window.cancelButton.gameObject.SetActive(true);
      button.isBought = true;
      particleBuy.Emit(100);
      particleBuy.Play();
      platform.main.currentSelectedIndex = index;
    }
  }
  
  /// <summary>
  /// Bought items keep their model at full size, so there is nothing to shrink.
  /// </summary>
  public virtual System.Collections.IEnumerator OnUnitHide()
  {
    if (button.isBought == true)
    {
      yield break;
    }
    // Poses this object's Work clip at time 1, then plays it backwards at double speed.
    animation["Work"].time = 1F;
    animation["Work"].enabled = true;
    animation.Sample();
    animation["Work"].speed = -2F;
    animation.Play("Work");
    // Unit models also switch their child animations to a looping Idle.
    if (type == UnitDataBranchType.Unit)
    {
      int i = 0;
      UnityEngine.Component[] componentsInChildren = model.GetComponentsInChildren(typeof(UnityEngine.Animation), true);
      int length = componentsInChildren.Length;
      while (i < length)
      {
        (((UnityEngine.Animation)componentsInChildren[i])).wrapMode = UnityEngine.WrapMode.Loop;
        (((UnityEngine.Animation)componentsInChildren[i])).CrossFade("Idle");
        i++;
      }
    }
    float timer = 1F;
    while (timer >= 0)
    {
      // The timer drops by deltaTime divided by (length / 2). With a 1 s clip, it falls from 1 to
      // below 0 in about 0.5 s, while the scale lerps from scaleK down to zero. Lerp clamps
      // negative values, so the last frame is zero.
      timer -= UnityEngine.Time.deltaTime / (animation["Work"].length / UnityEngine.Mathf.Abs((animation["Work"].speed)));
      model.transform.localScale = UnityEngine.Vector3.Lerp(UnityEngine.Vector3.zero, (UnityEngine.Vector3.one * scaleK), timer);
      yield return null;
    }
    // Resets the clip to its start pose and forces zero scale, ready for the next show.
    animation["Work"].time = 0F;
    animation["Work"].enabled = true;
    animation.Sample();
    model.transform.localScale = UnityEngine.Vector3.zero;
  }
  
  public virtual System.Collections.IEnumerator OnUnitShow()
  {
    // The info window is filled only when one exists. The grow animation below runs either way.
    if (platform.main.window != null)
    {
      if (type == UnitDataBranchType.Unit) platform.main.window.setIconSize(104F, 96F); else platform.main.window.setIconSize(89F, 118F);
      platform.main.window.setIcon(icon);
      platform.main.window.setHeader(title);
      platform.main.window.setText(text);
      platform.main.upgradesSpecial.setUnit(item);
      PlayerResources cost = item.getUpgradeCost(type, false);
      // The uid is "branchId-itemId", so branch 0, item 1 gives "0-1".
      PlayerPrefsExt.SetString("Upgrades.selected.unit.uid", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition((object)item.unitDataBranch.id, "-"), (object)item.id));
      PlayerPrefsExt.SetString("Upgrades.selected.unit.type", item.type.ToString());
      PlayerPrefsExt.SetInt("Upgrades.selected.unlockCost", cost.gold, PlayerPrefsExt.SetType.Local);
      PlayerPrefsExt.SetInt("Upgrades.selected.needLevel", cost.level, PlayerPrefsExt.SetType.Local);
      PlayerPrefsExt.SetInt("Upgrades.selected.attack.damage.max", item.unitDataBranchTop.maxBranchDamage, PlayerPrefsExt.SetType.Local);
      PlayerPrefsExt.SetInt("Upgrades.selected.movement.speed.max", item.unitDataBranchTop.maxBranchSpeed, PlayerPrefsExt.SetType.Local);
      PlayerPrefsExt.SetInt("Upgrades.selected.lifes.max", item.unitDataBranchTop.maxBranchLifes, PlayerPrefsExt.SetType.Local);
      PlayerPrefsExt.SetInt("Upgrades.selected.attack.range.max", item.unitDataBranchTop.maxBranchRange, PlayerPrefsExt.SetType.Local);
      // Each selected stat is stored next to a skills percentage read from Skills.getValueProc.
      if (type == UnitDataBranchType.Unit)
      {
        BuildingUnit unit = item.getUnitData();
        PlayerPrefsExt.SetInt("Upgrades.selected.cost", UnityEngine.Mathf.CeilToInt(unit.cost.wood), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.cost", (int)Skills.getValueProc(1, "units.cost"), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.lifes", UnityEngine.Mathf.CeilToInt(unit.health.lifes), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.lifes", (int)Skills.getValueProc(1, "units.health.lifes"), PlayerPrefsExt.SetType.Local);
        // Damage is stored as ceil(from × countInSecond). For example, 2.5 × 1.5 = 3.75, which is
        // stored as 4.
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.damage", UnityEngine.Mathf.CeilToInt((unit.damage.from * unit.damage.countInSecond)), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.damage", (int)Skills.getValueProc(1, "units.damage.range"), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.speed", UnityEngine.Mathf.CeilToInt(unit.attack.speed), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.speed", (int)Skills.getValueProc(1, "units.attack.speed"), PlayerPrefsExt.SetType.Local);
        // A unit with a maxRange below 12 stores 0 for both range keys.
        if (unit.attack.maxRange < 12F)
        {
          PlayerPrefsExt.SetInt("Upgrades.selected.attack.range", 0, PlayerPrefsExt.SetType.Local);
          PlayerPrefsExt.SetInt("Upgrades.skills.attack.range", 0, PlayerPrefsExt.SetType.Local);
        }
        else
        {
          PlayerPrefsExt.SetInt("Upgrades.selected.attack.range", UnityEngine.Mathf.CeilToInt(unit.attack.maxRange), PlayerPrefsExt.SetType.Local);
          PlayerPrefsExt.SetInt("Upgrades.skills.attack.range", (int)Skills.getValueProc(1, "units.attack.range"), PlayerPrefsExt.SetType.Local);
        }
        PlayerPrefsExt.SetInt("Upgrades.selected.movement.speed", UnityEngine.Mathf.CeilToInt(unit.movement.speedFrom), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.movement.speed", (int)Skills.getValueProc(1, "units.movement.speed"), PlayerPrefsExt.SetType.Local);
      }
      if (type == UnitDataBranchType.Tower)
      {
        TurretInfo tower = item.getTowerData();
        PlayerPrefsExt.SetInt("Upgrades.selected.cost", UnityEngine.Mathf.CeilToInt(tower.cost.wood), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.cost", (int)Skills.getValueProc(1, "towers.cost"), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.lifes", UnityEngine.Mathf.CeilToInt(tower.health.lifes), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.lifes", (int)Skills.getValueProc(1, "towers.health.lifes"), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.damage", UnityEngine.Mathf.CeilToInt((tower.damage.from * tower.damage.countInSecond)), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.damage", (int)Skills.getValueProc(1, "towers.damage.range"), PlayerPrefsExt.SetType.Local);
        // Towers store 0 for attack speed, crit, splash and movement speed. Units never write the
        // crit and splash keys, so those keep earlier values.
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.speed", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.speed", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.range", UnityEngine.Mathf.CeilToInt(tower.attack.maxRange), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.range", (int)Skills.getValueProc(1, "towers.attack.range"), PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.critChance", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.critChance", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.critDamage", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.critDamage", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.splashChance", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.splashChance", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.attack.splashDamage", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.attack.splashDamage", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.selected.movement.speed", 0, PlayerPrefsExt.SetType.Local);
        PlayerPrefsExt.SetInt("Upgrades.skills.movement.speed", 0, PlayerPrefsExt.SetType.Local);
      }
      platform.main.window.mainButton.gameObject.SetActive(true);
      platform.main.window.cancelButton.gameObject.SetActive(false);
      // Points the first UIButtonMessage under the main button, inactive ones included, at this
      // object so that its click reaches this slot. At least one such component must exist.
      UIButtonMessage msg = platform.main.window.mainButton.GetComponentsInChildren(typeof(UIButtonMessage), true)[0] as UIButtonMessage;
      if (msg != null) msg.target = gameObject;
      platform.main.window.show();
      platform.main.upgradesSpecial.onWindowShow();
      GlobalEvents.OnSetKey();
    }
    // Bought items are already at full scale, so they get no grow animation.
    if (button.isBought == true)
    {
      yield break;
    }
    animation["Work"].time = 0F;
    animation["Work"].enabled = true;
    animation.Sample();
    animation["Work"].speed = 1F;
    animation.Play("Work");
    if (type == UnitDataBranchType.Unit)
    {
      int i = 0;
      UnityEngine.Component[] componentsInChildren = model.GetComponentsInChildren(typeof(UnityEngine.Animation), true);
      int length = componentsInChildren.Length;
      while (i < length)
      {
        (((UnityEngine.Animation)componentsInChildren[i])).wrapMode = UnityEngine.WrapMode.Loop;
        (((UnityEngine.Animation)componentsInChildren[i])).CrossFade("Idle");
        i++;
      }
    }
    // The timer grows by deltaTime / length at speed 1 until it passes 1, while the scale lerps
    // from zero up to scaleK.
    float timer = 0;
    while (timer <= 1F)
    {
      timer += (UnityEngine.Time.deltaTime / animation["Work"].length);
      model.transform.localScale = UnityEngine.Vector3.Lerp(UnityEngine.Vector3.zero, (UnityEngine.Vector3.one * scaleK), timer);
      yield return null;
    }
  }
  
  public virtual void updateStates()
  {
    // Calling this before init has set item does nothing.
    if (item == null) 
    {
      return;
    }
    PlayerResources cost = item.getUpgradeCost(type, false);
    button.setCost(cost);
    button.setIcon(icon);
    // When the node is disabled, only the disabled flag changes. isBought, canBuy and levelLock
    // keep their previous values.
    if (item.isEnabledNode(type) == true)
    {
      button.disabled = false;
      if (item.isBought(type) == true)
      {
        button.isBought = true;
      }
      else
      {
        button.isBought = false;
        if (canBuy(item, type) == true)
        {
          button.canBuy = true;
        }
        else
        {
          button.canBuy = false;
        }
        // The level lock holds when the cost's required level is above the player's. For example,
        // a cost level of 5 against a player level of 4 gives a lock.
        if ((cost.level <= PlayerInfo.resources.level))
        {
          button.levelLock = false;
        }
        else
        {
          button.levelLock = true;
        }
      }
    }
    else
    {
      button.disabled = true;
    }
    button.apply();
    // A bought item counts as visible, so a later hide() will shrink and deactivate it.
    if (button.isBought == true)
    {
      hided = false;
    }
    else
    {
      hided = true;
    }
  }
  
  /// <summary>
  /// Does the same work as updateStates, but also brings bought items straight to their final look.
  /// </summary>
  public virtual System.Collections.IEnumerator OnShow()
  {
    if (item == null)
    {
      yield break;
    }
    PlayerResources cost = item.getUpgradeCost(type, false);
    button.setCost(cost);
    button.setIcon(icon);
    if (item.isEnabledNode(type) == true)
    {
      button.disabled = false;
      if (item.isBought(type) == true)
      {
        // Waits until something clears hided. If updateStates in init already found the item
        // bought, hided is false and the wait ends at once.
        while (hided == true)
        {
          yield return null;
        }
        if (type == UnitDataBranchType.Unit)
        {
          int i = 0;
          UnityEngine.Component[] componentsInChildren = model.GetComponentsInChildren(typeof(UnityEngine.Animation), true);
          int length = componentsInChildren.Length;
          while (i < length)
          {
            (((UnityEngine.Animation)componentsInChildren[i])).wrapMode = UnityEngine.WrapMode.Loop;
            (((UnityEngine.Animation)componentsInChildren[i])).cullingType = UnityEngine.AnimationCullingType.BasedOnRenderers;
            (((UnityEngine.Animation)componentsInChildren[i])).CrossFade("Idle");
            i++;
          }
        }
        // Poses Work at its end and sets full scale directly, with no grow animation.
        animation["Work"].time = 1F;
        animation["Work"].enabled = true;
        animation.Sample();
        model.transform.localScale = (UnityEngine.Vector3.one * scaleK);
        button.isBought = true;
      }
      else
      {
        button.isBought = false;
        if (canBuy(item, type) == true)
        {
          button.canBuy = true;
        }
        else
        {
          button.canBuy = false;
        }
        if ((cost.level <= PlayerInfo.resources.level))
        {
          button.levelLock = false;
        }
        else
        {
          button.levelLock = true;
        }
      }
    }
    else
    {
      button.disabled = true;
    }
    button.apply();
    if (button.isBought == true)
    {
      hided = false;
    }
    else
    {
      hided = true;
    }
  }
}
