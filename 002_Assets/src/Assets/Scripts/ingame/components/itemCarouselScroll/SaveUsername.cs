/*
 * Shows the current user name in an input field on enable. Saving puts the typed name on the user,
 * keeps the old one in tmpName and sends it to the service. The callback either stores the
 * confirmed name in player prefs or restores the old name, then refreshes the field.
 */
using UnityEngine;
using MEService;

public class SaveUsername : MonoBehaviourExt {

    public UIInput label;
    string username;

    public void OnEnable() {
        SetName();
    }

    public void SetName() {
        label.text = MEService.Service.user.username;
    }

    public void OnSave() {
        this.username = this.label.text;
        MEService.Service.user.tmpName = MEService.Service.user.username;
        MEService.Service.user.username = username;
        MEService.Service.SaveUserData(OnSaved, MEService.WWW.Method.SaveUserName);
    }

    void OnSaved(MEService.WWW.ResponseState state, MEService.User user) {
        // Success means the returned name matches the one set in OnSave.
        if (MEService.Service.user.username == user.username) {
            username = user.username;
            PlayerPrefsExt.SetString("userName", user.username);
            ShopMainBridge.ShowNameSaved();
        }else {
            user.username = user.tmpName;
            username = user.username;
            user.tmpName = string.Empty;
            ShopMainBridge.ShowNameIncorrect();
        }
        MEService.Service.user.username = username;
        SetName();
    }
}
