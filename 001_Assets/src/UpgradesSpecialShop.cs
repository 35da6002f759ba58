using System;
using UnityEngine;

[Serializable]
public class UpgradesSpecialShop : MonoBehaviourExt
{

    public Window window;
    public UITable uiTable;

    public virtual System.Collections.IEnumerator OnShow()
    {
        var trans = GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform t in trans)
            if (t.parent == transform)
                Destroy(t.gameObject);

        yield return null;

        GameObject go = null;
        UpgradesSpecialItem item = null;
        float init_y = 0;

        foreach(var item_config in SpecialConfig.getItems(UpgradesSpecial.currentUnit, UpgradesSpecial.currentUnitSpecial))
        {
            go = Instantiate(Resources.Load("Prefabs/UI/Upgrades/SpecialItemShop") as GameObject) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, init_y);
            go.name = item_config.icon;
            item = go.GetComponent(typeof(UpgradesSpecialItem)) as UpgradesSpecialItem;
            item.setIcon(item_config.icon);
            item.setHeader(item_config.title);
            item.setText(item_config.text);
            item.setCost(item_config.cost.gold);
            item.item = item_config;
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
