/*
 * Builds the special-item slots of an upgrade unit and handles buying new specials into them.
 * Static fields hold the selected unit, its special list and the slot being shopped, because the
 * shop, the slot items and the static register callback read them after this component sets them.
 * setUnit must come first: it stores currentUnit and calls init, which rebuilds the slot table
 * from the unit's configured specials and pads it with empty slots up to six. Chosen specials are
 * kept per unit in PlayerPrefsExt keys "Unit<id>.special.item<n>", which UpdateUnit reads back to
 * add specials to a BuildingUnit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MEService;

[Serializable]
public class UpgradesSpecial : MonoBehaviourExt
{
    [NonSerialized]
    static public UpgradesSpecialItem currentShopItemSpecial;
    [NonSerialized]
    static public SpecialItemConfig currentShopItem;
    [NonSerialized]
    static public int currentShopItemNumber;
    [NonSerialized]
    static public UnitDataBranchItem currentUnit;
    [NonSerialized]
    static public List<SpecialItemConfig> currentUnitSpecial;

    public UITable uiTable;
    public UITable uiTableUnit;
    public UpgradesMain main;
    public GameObject unlockButton;
    public GameObject lockBack;
    public BoxCollider back;

    private Window window;
    private Window windowShop;
    [NonSerialized]
    private static UpgradesSpecial instance;

    public virtual void HideAll(GameObject castObject)
    {
        main.ShowCurrentBranch();
    }

    public virtual void OnHide()
    {
        if (window != null)
            window.destroy();
    }

    public static void UpdateUnit(BuildingUnit unit)
    {
        // Slot indices run from 0 to 5; a stored value of 0 means an empty slot, and ids with no
        // config are skipped.
        for (var i = 0; i < 6; i++)
            setSpecial(i, unit);
    }

    static void setSpecial(int i, BuildingUnit unit)
    {
        var path = "Unit" + unit.getUniqueId() + ".special.item" + i;
        var value = PlayerPrefsExt.GetInt(path, 0);
        if (value > 0)
        {
            var item  = SpecialConfig.getItem(value);
            if (item != null)
                unit.addSpecial(item);
        }
    }

    void init()
    {
        // Only direct children of the table are destroyed, and DestroyImmediate removes them
        // before the new slots are added in this same call.
        var children = uiTable.GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform t in children)
            if (t != null && t.parent == uiTable.transform)
                DestroyImmediate(t.gameObject);

        if (currentUnit.type == UnitDataBranchType.Unit)
        {
            currentUnitSpecial = new List<SpecialItemConfig>();
            var unitData = currentUnit.getUnitData();
            var specialCount = 0;
            foreach (var special in unitData.special.list)
                specialCount = createSpecial(specialCount, special);
            // Pads to six slots. With 2 configured specials, the empty slots get counts 3 to 6,
            // which setEmpty turns into itemNumber 2 to 5, the saved-key indices that follow the
            // configured ones.
            if (specialCount < 6)
                for (var i = 0; i < 6-specialCount; i++)
                    createEmptySpecial(specialCount+i+1);
        }
    }

    public virtual void onWindowShow()
    {
        uiTable.Start();
        uiTableUnit.Start();
    }

    public virtual void setUnit(UnitDataBranchItem item)
    {
        currentUnit = item;
        if (currentUnit.isBought(currentUnit.type) == true)
            unlockButton.SetActive(false);
        else
            unlockButton.SetActive(true);
        init();
    }

    /// <summary>
    /// The shop window is created once and reused. Its OnEvent points at buySpecialItem, which
    /// UpgradesSpecialShop.buyItem invokes with the chosen entry.
    /// </summary>
    public virtual void ShowSpecialShop(UpgradesSpecialItem item)
    {
        if (windowShop == null)
            windowShop = Windows.createWindow(Windows.Type.UpgradesSpecialItems);
        currentShopItemSpecial = item;
        currentShopItem = item.item;
        currentShopItemNumber = item.itemNumber;
        windowShop.lockBackground();
        windowShop.setBackgroundInactive();
        windowShop.OnEvent = buySpecialItem;
        windowShop.show();
    }

    /// <summary>
    /// On success, it copies gold and gems from the user properties and stores the slot's special
    /// id under the key that UpdateUnit reads. On success or a property error, it refreshes the
    /// slot through the instance saved by buySpecialItem.
    /// </summary>
    public static void onRegisterUser (MEService.WWW.ResponseState state, User user) {
        if (state == MEService.WWW.ResponseState.Success) {
            PlayerInfo.resources.gold  = (int)Service.user.properties.getValue("ResourcesGold");
            PlayerInfo.resources.gems  = (int)Service.user.properties.getValue("ResourcesGems");
            PlayerInfo.resources.update();
            PlayerInfo.checkLevel();
            var path = "Unit" + currentUnit.getUniqueId() + ".special.item"+currentShopItemNumber;
            PlayerPrefsExt.SetInt(path, (int)Service.user.properties.getValue(path));
        }
        if (state == MEService.WWW.ResponseState.Success || state == MEService.WWW.ResponseState.PropertyError)
            instance.buySpecialVisual();
    }

    void buySpecialItem (UpgradesSpecialItem item)
    {
        if (ShopMain.BuySpecialItem(item.item) == true)
        {
            currentUnitSpecial.Add(item.item);
            instance = this;
        }
    }

    void buySpecialVisual()
    {
        var path = "Unit" + currentUnit.getUniqueId() + ".special.item"+currentShopItemNumber;
        PlayerPrefsExt.SetInt(path, (int)Service.user.properties.getValue(path));
        currentShopItemSpecial.update();
        if (windowShop != null)
            windowShop.hide();
    }

    public virtual void ShowSpecialItem(SpecialItemConfig item)
    {
        if (window == null)
            window = Windows.createWindow(Windows.Type.UpgradesSpecialItem);

        window.setHeader(item.title);
        window.setText(item.text);
        window.setIcon(item.icon);
        window.lockBackground();
        window.setBackgroundActive();
        window.show();
    }

    void createEmptySpecial(int count)
    {
        var go = Instantiate(Resources.Load("Prefabs/UI/Upgrades/SpecialItem") as GameObject) as GameObject;
        go.name = "SpecialItem" + count.ToString("00");
        go.transform.parent = uiTable.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        var specialItem = go.GetComponent(typeof(UpgradesSpecialItem)) as UpgradesSpecialItem;
        specialItem.setEmpty(count-1, currentUnit.isBought(currentUnit.type));
        specialItem.main = this;
        // setEmpty can load a special that was bought earlier from storage; that item then joins
        // currentUnitSpecial like a configured one.
        if (specialItem.item != null)
            currentUnitSpecial.Add(specialItem.item);
    }

    int createSpecial(int count, SpecialItemConfig spec)
    {
        if (spec == null)
            return count;
        var go = Instantiate(Resources.Load("Prefabs/UI/Upgrades/SpecialItem") as GameObject) as GameObject;
        go.name = "SpecialItem" + count.ToString("00");
        go.transform.parent = uiTable.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        var specialItem = go.GetComponent(typeof(UpgradesSpecialItem)) as UpgradesSpecialItem;
        specialItem.setIcon(spec.icon);
        specialItem.item = spec;
        specialItem.main = this;
        currentUnitSpecial.Add(spec);
        count++;
        return count;
    }

}
