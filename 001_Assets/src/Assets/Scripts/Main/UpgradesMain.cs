/*
 * Builds and drives the upgrades menu, with two clickable branch lists (units and towers) and a
 * camera that moves between 3D platform views. `init` runs once, guarded by `inited`, from either
 * `OnShow` or the after-menu-load event. It fills both lists from `GlobalUnitList` config and
 * registers each branch with its `UpgradesItem`. Selection arrives from button messages, swipes or
 * `fillInList`, is kept in the type/index/branch fields, and goes through `branchSelect` to the
 * matching `UpgradesItem`. `switchCamera` creates the unit window on first use and moves the
 * camera, with `switchInProgress` dropping overlapping moves. `OnHide` reverses `OnShow` by
 * clearing the camera masks and destroying the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class UpgradesMain : IgnoreTime
{
 public Transform main3d;
 public Transform cam;
 public Transform camObj;
 public float camSpeed = 0.5f;
 public AntialiasingAsPostEffect antialiasing;
 public Camera camMainObj;
 public LayerMask camMainLayers;
 public Camera camUIObj;
 public LayerMask uiMask;
 public Camera camFXObj;
 public LayerMask camFXLayers;
 public UpgradesItem unitsItem;
 public UITable unitsTable;
 public Transform unitsBack;
 public UpgradesItem towersItem;
 public UITable towersTable;
 public Transform towersBack;
 /// <summary>
 /// 0 selects the units list and 1 the towers list; every branch in this class tests only these two
 /// values.
 /// </summary>
 private int currentSelectedType;
 /// <summary>
 /// Position of the branch in its menu list, the `count` given to it by `generateList`, not the
 /// branch id.
 /// </summary>
 public int currentSelectedIndex;
 /// <summary>
 /// Holds a `UnitDataBranch.id`, not a list position.
 /// </summary>
 private int currentSelectedBranch;
 private UpgradesPlatformUnit currentSelectedUnit;
 private bool inited;
 /// <summary>
 /// Set by each `generateList` call to the id of that list's first visible branch, or 0 when the
 /// list has none.
 /// </summary>
 private int currentSelectedBranchDefault;
 /// <summary>
 /// Starts at the origin with identity rotation, so the first animated `switchCamera` interpolates
 /// from there rather than from the camera's actual pose.
 /// </summary>
 private Vector3 currentPosition = Vector3.zero;
 private Vector3 newPosition;
 private Quaternion currentRotation = Quaternion.identity;
 private Quaternion newRotation;
 public bool switchInProgress;
 public UpgradesSpecial upgradesSpecial;
 public UpgradesPlatform currentPlatform;
 public Window window;
 public HeroWindow currentHero;
 /// <summary>
 /// True while the camera is focused on a single unit; it blocks swipes and further single-unit
 /// switches until a switch with no unit clears it.
 /// </summary>
 private bool inUnit;
 /// <summary>
 /// Stays set for the selection itself plus one second, so clicks in that window are dropped.
 /// </summary>
 private bool selectInProgress;

 public virtual void OnEnable()
 {
  // `OnDisable` repeats this preference test so the handler is removed under the same condition it
  // was added.
  if (PlayerPrefsExt.GetInt("Level3Completed", 0) == 1)
   FingerGestures.OnSwipe += OnSwipe;
  GlobalEventsExt.OnLoadMenuAfterLast += OnLoadMenuAfterLast;
 }

 public virtual void OnDisable()
 {
  if (PlayerPrefsExt.GetInt("Level3Completed", 0) == 1)
   FingerGestures.OnSwipe -= OnSwipe;
  GlobalEventsExt.OnLoadMenuAfterLast -= OnLoadMenuAfterLast;
 }

 public virtual void Awake()
 {
  // `init` generates both lists again later.
  GlobalUnitList.generateList(UnitDataBranchType.Unit);
  GlobalUnitList.generateList(UnitDataBranchType.Tower);
 }

 /// <summary>
 /// Returns to the units list with its first entry, passing branch 0 directly rather than
 /// `currentSelectedBranchDefault`.
 /// </summary>
 public virtual void Reset()
 {
  StartCoroutine(unitsItem.show(true));
  StartCoroutine(towersItem.hide(true));
  currentSelectedType = 0;
  currentSelectedIndex = 0;
  currentSelectedBranch = 0;
  StartCoroutine(unitsItem.OnBranchSelect(0, 0, true));
 }

 public virtual void OnLoadMenuAfterLast()
 {
  initYield();
 }

 private void initYield()
 {
  init();
 }

 public virtual void OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
 {
  // Swipes are ignored during a game and while a single unit is focused; a left swipe goes to the
  // next branch and a right swipe to the previous one.
  if (App.inGame)
   return;
  if (inUnit)
   return;
  if (direction == FingerGestures.SwipeDirection.Left)
   branchSelectNext();
  if (direction == FingerGestures.SwipeDirection.Right)
   branchSelectPrev();
 }

 public virtual void UnlockCurrentUnit(PlayerResources cost)
 {
  if (currentSelectedUnit != null)
   currentSelectedUnit.BuyUnitDo(cost);
 }

 public virtual IEnumerator OnShow(bool heroShow, HeroWindow heroWindow)
 {
  // The masks and fog set here are what `OnHide` clears after its one-second wait.
  camMainObj.cullingMask = camMainLayers.value;
  camUIObj.cullingMask = uiMask.value;
  camFXObj.cullingMask = camFXLayers.value;
  RenderSettings.fog = true;
  init();
  if (heroShow)
  {
   // A hero window is only read after it reports `inited`, so this coroutine waits one frame at a
   // time until then.
   while (!heroWindow.inited)
    yield return null;
  }
  // Restores the stored type, index and branch, and refocuses the camera on the last selected unit
  // if there is one; otherwise the menu resets to the first unit branch.
  if (heroShow && heroWindow.isSomething)
  {
   currentHero = heroWindow;
   if (currentSelectedType == 0)
   {
    StartCoroutine(unitsItem.show(true));
    StartCoroutine(towersItem.hide(true));
    StartCoroutine(unitsItem.OnBranchSelect(currentSelectedIndex, currentSelectedBranch, true));
    if (currentSelectedUnit != null)
     switchCamera(currentSelectedUnit.camPosition, currentSelectedUnit.camRotation, currentSelectedUnit);
   }
   if (currentSelectedType == 1)
   {
    StartCoroutine(unitsItem.hide(true));
    StartCoroutine(towersItem.show(true));
    StartCoroutine(towersItem.OnBranchSelect(currentSelectedIndex, currentSelectedBranch, true));
    if (currentSelectedUnit != null)
     switchCamera(currentSelectedUnit.camPosition, currentSelectedUnit.camRotation, currentSelectedUnit);
   }
  }
  else
  {
   Reset();
  }
 }

 // UIPanelController calls this when the upgrades panel is shown: open the menu (not from a hero window).
 public virtual void OnNewMain()
 {
  StartCoroutine(OnShow(false, null));
 }

 public virtual IEnumerator OnHide(Boo.Lang.ICallable callback)
 {
  MainLoader.setLoadPrefs();
  if (window != null)
  {
   window.hide();
   unitsItem.slideOnStop();
   towersItem.slideOnStop();
  }
  // Camera masks, fog and the window are cleared only after this one-second delay. The callback
  // runs with an empty argument array even when no window exists.
  yield return new WaitForSeconds(1f);
  if (window != null)
  {
   RenderSettings.fog = false;
   camMainObj.cullingMask = 0;
   camUIObj.cullingMask = 0;
   camFXObj.cullingMask = 0;
   upgradesSpecial.OnHide();
   window.destroy();
  }
  if (callback != null)
   callback.Call(new object[0]);
 }

 public virtual IEnumerator RollUpMenuUnits()
 {
  // Hiding towers finishes before units are shown because each step is yielded in turn. The stored
  // branch is reselected only if units are the current type.
  yield return StartCoroutine(towersItem.hide(false));
  yield return StartCoroutine(unitsItem.show(false));
  if (currentSelectedType == 0)
   StartCoroutine(unitsItem.OnBranchSelect(currentSelectedIndex, currentSelectedBranch, false));
 }

 public virtual IEnumerator RollUpMenuTowers()
 {
  // Same sequence as `RollUpMenuUnits` with the two lists swapped.
  yield return StartCoroutine(unitsItem.hide(false));
  yield return StartCoroutine(towersItem.show(false));
  if (currentSelectedType == 1)
   StartCoroutine(towersItem.OnBranchSelect(currentSelectedIndex, currentSelectedBranch, false));
 }

 public virtual void ShowCurrentBranch()
 {
  if (currentSelectedType == 0)
   StartCoroutine(unitsItem.OnBranchSelect(currentSelectedIndex, currentSelectedBranch, false));
  if (currentSelectedType == 1)
   StartCoroutine(towersItem.OnBranchSelect(currentSelectedIndex, currentSelectedBranch, false));
 }

 public virtual void OnUnitBranchSelect(GameObject castObject)
 {
  StartCoroutine(_OnUnitBranchSelect(castObject));
 }

 private IEnumerator _OnUnitBranchSelect(GameObject castObject)
 {
  if (selectInProgress)
   yield break;
  selectInProgress = true;
  currentSelectedType = 0;
  // The parent's `StorageInt` holds the list position and the clicked object's holds the branch
  // id, as `generateList` set them. For example, the third visible branch with id 7 gives index 2
  // and branch 7.
  currentSelectedIndex = castObject.transform.parent.GetComponent<StorageInt>().value;
  currentSelectedBranch = castObject.GetComponent<StorageInt>().value;
  yield return StartCoroutine(branchSelect(currentSelectedType, currentSelectedIndex, currentSelectedBranch));
  yield return new WaitForSeconds(1f);
  selectInProgress = false;
 }

 public virtual void OnTowerBranchSelect(GameObject castObject)
 {
  StartCoroutine(_OnTowerBranchSelect(castObject));
 }

 private IEnumerator _OnTowerBranchSelect(GameObject castObject)
 {
  if (selectInProgress)
   yield break;
  selectInProgress = true;
  currentSelectedType = 1;
  // Same lookup as the units handler, but it marks the selection as towers.
  currentSelectedIndex = castObject.transform.parent.GetComponent<StorageInt>().value;
  currentSelectedBranch = castObject.GetComponent<StorageInt>().value;
  yield return StartCoroutine(branchSelect(currentSelectedType, currentSelectedIndex, currentSelectedBranch));
  yield return new WaitForSeconds(1f);
  selectInProgress = false;
 }

 public virtual IEnumerator branchSelect(int type, int index, int branch)
 {
  if (type == 0)
   yield return StartCoroutine(unitsItem.OnBranchSelect(index, branch, false));
  if (type == 1)
   yield return StartCoroutine(towersItem.OnBranchSelect(index, branch, false));
 }

 public virtual void branchSelectNext()
 {
  UpgradesPlatform platform = null;
  int index = currentSelectedIndex;
  if (currentSelectedType == 0)
   platform = unitsItem.getNextItem(index);
  if (currentSelectedType == 1)
   platform = towersItem.getNextItem(index);
  currentSelectedIndex = platform.index;
  currentSelectedBranch = platform.branch;
  StartCoroutine(branchSelect(currentSelectedType, platform.index, platform.branch));
 }

 public virtual void branchSelectPrev()
 {
  UpgradesPlatform platform = null;
  int index = currentSelectedIndex;
  if (currentSelectedType == 0)
   platform = unitsItem.getPrevItem(index);
  if (currentSelectedType == 1)
   platform = towersItem.getPrevItem(index);
  currentSelectedIndex = platform.index;
  currentSelectedBranch = platform.branch;
  StartCoroutine(branchSelect(currentSelectedType, platform.index, platform.branch));
 }

 public virtual void SwitchTo(UnitDataBranchItem item)
 {
  // Only updates the stored selection; no camera move or menu update happens here.
  fillInList(item);
 }

 public virtual void switchCamera(Vector3 pos)
 {
  StartCoroutine(switchCamera(pos, Quaternion.identity, null, false));
 }

 public virtual void switchCamera(Vector3 pos, bool immediately)
 {
  StartCoroutine(switchCamera(pos, Quaternion.identity, null, immediately));
 }

 public virtual void switchCamera(Vector3 pos, Quaternion rot, UpgradesPlatformUnit showOnly)
 {
  StartCoroutine(switchCamera(pos, rot, showOnly, false));
 }

 public virtual IEnumerator switchCamera(Vector3 pos, Quaternion rot, UpgradesPlatformUnit showOnly, bool immediately)
 {
  // A request for a single unit is dropped while one is already focused, and any request is
  // dropped while another switch is running.
  if (showOnly != null && inUnit)
   yield break;
  if (switchInProgress)
   yield break;
  switchInProgress = true;
  // The unit window is created on the first switch and only hidden on later ones.
  if (window == null)
  {
   window = Windows.createWindow(Windows.Type.UpgradesUnit, new UnityScript.Lang.Array());
   upgradesSpecial = window.GetComponent<UpgradesSpecial>();
   upgradesSpecial.main = this;
  }
  else
  {
   window.hide();
  }
  // While a hero window is shown, the back controls are disabled; they are re-enabled at the end
  // of this coroutine once the hero window closes.
  if (currentHero != null && currentHero.shown)
  {
   upgradesSpecial.lockBack.SetActive(false);
   upgradesSpecial.back.enabled = false;
  }
  else
  {
   upgradesSpecial.lockBack.SetActive(true);
   upgradesSpecial.back.enabled = true;
  }
  // Focusing one unit also blanks the UI camera, and a switch with no unit restores its mask and
  // shows all platforms.
  if (showOnly != null)
  {
   inUnit = true;
   camUIObj.cullingMask = 0;
   if (currentPlatform != null)
    currentPlatform.showOnly(showOnly);
  }
  else
  {
   inUnit = false;
   camUIObj.cullingMask = uiMask.value;
   currentPlatform.showAll();
  }
  newPosition = pos;
  newRotation = rot;
  if (!immediately)
  {
   float timer = 0f;
   while (timer <= 1f)
   {
    // The timer advances by `deltaTime / camSpeed`, so with `camSpeed` 0.5 the move lasts about
    // 0.5 s, roughly 30 frames at 60 fps. `Lerp` clamps its factor at 1, so the final overshooting
    // step lands exactly on the target.
    timer += Time.deltaTime / camSpeed;
    cam.position = Vector3.Lerp(currentPosition, newPosition, timer);
    cam.rotation = Quaternion.Lerp(currentRotation, newRotation, timer);
    yield return null;
   }
  }
  else
  {
   cam.position = newPosition;
   cam.rotation = newRotation;
  }
  // The target is stored as the new start pose for the next switch.
  currentPosition = newPosition;
  currentRotation = newRotation;
  switchInProgress = false;
  if (currentHero != null && currentHero.shown)
  {
   while (currentHero.shown)
    yield return null;
   upgradesSpecial.lockBack.SetActive(true);
   upgradesSpecial.back.enabled = true;
  }
 }

 public virtual void fillInList(UnitDataBranchItem item)
 {
  // The `true` argument includes inactive platforms. The first unit matching both unique id and
  // type wins; with no match, the selection stays unchanged.
  Component[] units = main3d.GetComponentsInChildren(typeof(UpgradesPlatformUnit), true);
  for (int n = 0; n < units.Length; n++)
  {
   UpgradesPlatformUnit unit = (UpgradesPlatformUnit)units[n];
   if (unit.item.getUniqueId() == item.getUniqueId() && unit.item.type == item.type)
   {
    currentSelectedType = item.type == UnitDataBranchType.Unit ? 0 : 1;
    currentSelectedIndex = unit.index;
    currentSelectedBranch = unit.item.unitDataBranch.id;
    currentSelectedUnit = unit;
    break;
   }
  }
 }

 public virtual UnitDataBranchItem[] getList()
 {
  // `count` always equals `n` here, so the array is filled fully and in component order.
  Component[] units = main3d.GetComponentsInChildren(typeof(UpgradesPlatformUnit), true);
  UnitDataBranchItem[] items = new UnitDataBranchItem[units.Length];
  int count = 0;
  for (int n = 0; n < units.Length; n++)
  {
   items[count] = ((UpgradesPlatformUnit)units[n]).item;
   count++;
  }
  return items;
 }

 private void init()
 {
  // Later calls return immediately, which keeps the menu lists from being rebuilt.
  if (inited)
   return;
  inited = true;
  GlobalUnitList.generateList(UnitDataBranchType.Unit);
  GlobalUnitList.generateList(UnitDataBranchType.Tower);
  GameObject cameraObject = null;
  cameraObject = GameObject.FindWithTag("UICamera");
  // The cameras are stored on `App` only when an object with the tag exists.
  if (cameraObject != null)
   App.uiCamera = cameraObject.camera;
  cameraObject = GameObject.FindWithTag("Menu3DCamera");
  if (cameraObject != null)
   App.mainCamera = cameraObject.camera;
  // Both tables are started before they are filled, so `Reposition` in `generateList` works on
  // initialised tables.
  unitsTable.Start();
  towersTable.Start();
  generateList("OnUnitBranchSelect", unitsItem, unitsBack, unitsTable, GlobalUnitList.unitDataConfig.unitsObjectBranches);
  // Copied between the two calls because building the towers list overwrites the default with the
  // towers' first branch id.
  currentSelectedBranch = currentSelectedBranchDefault;
  generateList("OnTowerBranchSelect", towersItem, towersBack, towersTable, GlobalUnitList.unitDataConfig.towersObjectBranches);
  unitsItem.init();
  towersItem.init();
 }

 private void generateList(string functionName, UpgradesItem item, Transform back, UITable uiTable, Transform list)
 {
  int firstBranchId = 0;
  int count = 0;

  // Existing direct children of the table are destroyed immediately, so `Reposition` at the end
  // lays out only the new entries.
  Component[] children = uiTable.GetComponentsInChildren(typeof(Transform), true);
  for (int n = 0; n < children.Length; n++)
  {
   Transform child = (Transform)children[n];
   if (child != null && child.parent == uiTable.transform)
    UnityEngine.Object.DestroyImmediate(child.gameObject);
  }

  Component[] branches = list.GetComponentsInChildren(typeof(UnitDataBranch), true);
  for (int n = 0; n < branches.Length; n++)
  {
   UnitDataBranch branch = (UnitDataBranch)branches[n];
   // Only visible branches that sit directly under `list` become entries; nested branches are
   // skipped.
   if (!branch.visible || branch.transform.parent != list)
    continue;

   if (count == 0)
    firstBranchId = branch.id;
   GameObject menuItem = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Upgrades/MenuBranch") as GameObject);
   menuItem.name = "Item-" + count;
   menuItem.transform.parent = uiTable.transform;
   menuItem.transform.localScale = Vector3.one;
   menuItem.transform.localPosition = Vector3.zero;
   UILabel label = menuItem.GetComponentInChildren<UILabel>();
   Transform background = menuItem.GetComponentInChildren<UISprite>().transform;
   // The menu item keeps the list position, and the label and background keep the branch id; the
   // select handlers read these values back.
   menuItem.GetComponent<StorageInt>().value = count;
   label.text = branch.title;
   label.GetComponent<StorageInt>().value = branch.id;
   // Zeroing the background first lets the bounds reflect the label alone. For example, a label
   // 120 wide gives a background of 130 by 50.
   background.localScale = Vector3.zero;
   Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(menuItem.transform);
   Vector3 scale = background.localScale;
   scale.x = bounds.size.x + 10f;
   scale.y = 50f;
   scale.z = 1f;
   background.localScale = scale;
   background.GetComponent<StorageInt>().value = branch.id;
   UIButtonMessage message = background.GetComponent<UIButtonMessage>();
   // Clicks send `functionName` to this object, which is `OnUnitBranchSelect` or
   // `OnTowerBranchSelect`.
   message.target = gameObject;
   message.functionName = functionName;
   // The 3D platform is registered with the same position used by the menu entry.
   item.init3D(count, branch);
   count++;
  }
  uiTable.Reposition();
  currentSelectedBranchDefault = firstBranchId;
 }
}
