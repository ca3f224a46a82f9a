/*
 * Sells two shop items: a double-coin upgrade bought through the Prime31 IAP store, and quads paid
 * for with in-game currency. On enable it puts the quads price in its label and asks the store for
 * product data. When the store answers, it shows the double-coin price and marks products as
 * loaded. Each physics tick keeps the purchased overlays in step with the save flags.
 * BuyDoubleCoin hands a successful store purchase to GameManager, while BuyQuads checks and spends
 * the coin balance itself.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class SurfshopController : MonoBehaviour {
    public Text _doubleCoinValueLabel;
    public GameObject _doubleCoinPurchasedOverlay;
    public GameObject _doubleCoinLoadingAnim;

    public int _quadsValue;
    public Text _quadsValueLabel;
    public GameObject _quadsPurchasedOverlay;

    [SerializeField]
    public List<string> _androidProductIDs;
    [SerializeField]
    public List<string> _iosPruductIDs;
    public string _doubleCoinID;

    /// <summary>
    /// Set only by the product-data callback, so until the store answers, BuyDoubleCoin does
    /// nothing and an early tap is ignored.
    /// </summary>
    private bool _productsLoaded;

    void OnEnable() {
        _quadsValueLabel.text = _quadsValue.ToString();

        // Both platform ID lists are passed. The callback can arrive after OnEnable returns, so
        // the loading animation and label stay unchanged until it does.
        Prime31.IAP.requestProductData(_iosPruductIDs.ToArray(), _androidProductIDs.ToArray(), (List<Prime31.IAPProduct> productList) => {
            foreach (Prime31.IAPProduct p in productList) {
                // Only the entry whose ID equals _doubleCoinID updates the UI; every other
                // returned product is skipped.
                if (p.productId == _doubleCoinID) {
                    _doubleCoinLoadingAnim.SetActive(false);
                    _doubleCoinValueLabel.text = p.price;
                    _productsLoaded = true;
                }
            }
        });
    }

    // FixedUpdate is called once per physics tick
    public void FixedUpdate() {
        // The double-coin overlay is only ever switched on here; nothing in this method hides it
        // again.
        if (!_doubleCoinPurchasedOverlay.activeSelf && GameManager.Instance.GoSurfSave.HasDoubleCoin) {
            _doubleCoinPurchasedOverlay.SetActive(true);
        }

        // The quads overlay follows HasQuads in both directions. Checking activeSelf first means
        // SetActive is called only when the shown state differs from the save.
        if (!_quadsPurchasedOverlay.activeSelf && GameManager.Instance.GoSurfSave.HasQuads) {
            _quadsPurchasedOverlay.SetActive(true);
        }else if (_quadsPurchasedOverlay.activeSelf && !GameManager.Instance.GoSurfSave.HasQuads) {
            _quadsPurchasedOverlay.SetActive(false);
        }
    }

    public void BuyDoubleCoin() {
        if (_productsLoaded) {
            // The callback reports a success flag and an error string.
            Prime31.IAP.purchaseNonconsumableProduct(_doubleCoinID, (bool didSucceed, string error) => {
                Debug.Log("purchasing product " + _doubleCoinID + " result: " + didSucceed);

                if (didSucceed == false) {
                    Debug.Log("purchase error: " + error);
                } else {
                    // Only a successful purchase grants the item and sends the analytics event; a
                    // failure is only logged.
                    GameManager.Instance.BuyDoubleCoin();
                    AnalyticManager.Instance.Track("BUY_DOUBLE_COIN", null);
                }
            });
        }
    }

    public void BuyQuads() {
        // Example: with _quadsValue 100, a balance of 100 buys quads and leaves 0, while a balance
        // of 99 does nothing. Coins are removed before BuyQuads is called.
        if (GameManager.Instance.GoSurfSave.CurrencyAmount >= _quadsValue) {
            GameManager.Instance.RemoveCoin(_quadsValue);
            GameManager.Instance.BuyQuads();
        }
    }
}
