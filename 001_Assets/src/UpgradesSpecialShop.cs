/*
 * Fills the special-item shop with one entry for each item that SpecialConfig.getItems returns for
 * the current unit and its special list, then lays out the table and adds a collider. Buying an
 * entry passes it through the window's OnEvent, which UpgradesSpecial sets to its buy handler.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradesSpecialShop : MonoBehaviourExt
{

    public Window window;
    public UITable uiTable;

    public virtual System.Collections.IEnumerator OnShow()
    {
        var children = GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform t in children)
            if (t.parent == transform)
                Destroy(t.gameObject);

        // Destroy takes effect at the end of the frame, so waiting one frame keeps the old entries
        // out of the rebuilt table.
        yield return null;

        GameObject go = null;
        UpgradesSpecialItem item = null;
        float itemZ = 0;

        foreach(var itemConfig in SpecialConfig.getItems(UpgradesSpecial.currentUnit, UpgradesSpecial.currentUnitSpecial))
        {
            go = Instantiate(Resources.Load("Prefabs/UI/Upgrades/SpecialItemShop") as GameObject) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, itemZ);
            go.name = itemConfig.icon;
            item = go.GetComponent(typeof(UpgradesSpecialItem)) as UpgradesSpecialItem;
            item.setIcon(itemConfig.icon);
            item.setHeader(itemConfig.title);
            item.setText(itemConfig.text);
            item.setCost(itemConfig.cost.gold);
            item.item = itemConfig;
            item.shop = this;
        }
        uiTable.Start();
        yield return null;
        NGUITools.AddWidgetCollider(gameObject);
    }

    public virtual void buyItem(UpgradesSpecialItem item)
    {
        window.OnEvent.Call(new object[] { item });
    }

}
