using System;
using System.Collections.Generic;
using UnityEngine;
using AppStore;

/// <summary>
/// Buys and restores the shop's products through the app store. Nothing is granted without the
/// store's yes; IAPButton follows each purchase through the static events.
/// </summary>
public class IAP : MonoBehaviour {

    public string noAdsProduct = "no_ads";
    public string charactersAndAdsProduct = "characters_and_ads";
    public GameParameters gameParams;
    public CharacterSkins charSkins;

    public static event Action<bool> OnPurchaseComplite, OnPurchaseStarted, OnRestoreStarted;

    public void BuyNoAds() {
        Buy(noAdsProduct);
    }

    public void BuyCharactersAndAds() {
        Buy(charactersAndAdsProduct);
    }

    public void RestorePurchases() {
        if (OnRestoreStarted != null) {
            OnRestoreStarted(true);
        }
        Store.Restore((products) => {
            bool restored = false;
            foreach (string id in products) {
                restored |= Grant(id);
            }
            Complete(restored);
        });
    }

    void Buy(string productId) {
        if (OnPurchaseStarted != null) {
            OnPurchaseStarted(true);
        }
        Store.Purchase(productId, (paid) => Complete(paid && Grant(productId)));
    }

    /// <summary>
    /// Both products remove the ads; the characters-and-ads one also opens every character.
    /// </summary>
    bool Grant(string productId) {
        if (productId != noAdsProduct && productId != charactersAndAdsProduct) {
            return false;
        }
        gameParams.noAds = true;
        if (productId == charactersAndAdsProduct) {
            gameParams.allCharacters = true;
            foreach (Character c in charSkins.characters) {
                c.open = true;
            }
        }
        gameParams.Save();
        return true;
    }

    void Complete(bool result) {
        if (OnPurchaseComplite != null) {
            OnPurchaseComplite(result);
        }
    }
}
