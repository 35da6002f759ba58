/*
 * Represents one special-item slot or one shop entry. In the unit's slot table it loads its saved
 * special from PlayerPrefsExt and shows it, a plus or an empty icon. In the shop it only displays
 * a config and passes buying on to its UpgradesSpecialShop. OnEvent routes clicks: filled slots
 * show the item's details and empty bought slots open the shop.
 */
using System;
using UnityEngine;
using MEService;

[Serializable]
public class UpgradesSpecialItem : MonoBehaviourExt
{
    public UpgradesSpecialShop shop;
    public UpgradesSpecial main;
    public SpecialItemConfig item;
    public UISprite icon;
    public UILabel label;
    public UILabel labelCost;
    public UILabel header;

    public int itemNumber;
    public bool isEmpty;
    public bool isBought;


    public virtual void setEmpty(int itemNumber, bool isBought)
    {
        isEmpty = true;
        this.isBought = isBought;
        this.itemNumber = itemNumber;
        updateInfo();
    }

    void updateInfo()
    {
        var path = "Unit" + UpgradesSpecial.currentUnit.getUniqueId() + ".special.item"+itemNumber;
        var itemIndex = PlayerPrefsExt.GetInt(path, 0);
        if (itemIndex > 0)
        {
            var spec = SpecialConfig.getItem(itemIndex);
            if (spec != null)
            {
                item = spec;
                setIcon(spec.icon);
                isEmpty = false;
            }
        }
        else
        {
            // With no saved special, a slot shows the plus icon and stays clickable only when
            // Level10Completed is 1 and the unit is bought. Otherwise isBought is cleared, so
            // OnEvent ignores clicks on it.
            if (PlayerPrefsExt.GetInt("Level10Completed", 0) == 1 && isBought == true)
            {
                setIcon("plus");
                isEmpty = true;
            }
            else
            {
                setIcon("empty");
                isEmpty = true;
                isBought = false;
            }
        }
    }

    public virtual void update()
    {
        updateInfo();
        if (icon.enabled == true)
        {
            // Fades the icon in from transparent to opaque over one second after the slot content
            // changes.
            icon.color = new Color(1,1,1,0);
            TweenColor.Begin(icon.gameObject, 1, new Color(1,1,1,1));
        }
    }

    public virtual void setCost(int cost)
    {
        labelCost.text = Localization.instance.Get("Menu65").Replace("##", cost.ToString());
    }

    public virtual void setText(string text)
    {
        label.text = text;
    }

    public virtual void setHeader(string text)
    {
        header.text = text;
    }

    public virtual void setIcon(string icon)
    {
        this.icon.spriteName = icon;
    }

    public virtual void buyItem(GameObject obj)
    {
        shop.buyItem(this);
    }

    public virtual void OnEvent(GameObject castObject)
    {
        if (isEmpty == true)
        {
            if (isBought == true)
                main.ShowSpecialShop(this);
        }
        else
            main.ShowSpecialItem(item);
    }
}
