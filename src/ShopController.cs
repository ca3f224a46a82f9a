/*
 * Each time the shop opens, it logs an "OPEN_STORE" analytics event and returns the tabs to the
 * default one. FixedUpdate keeps the currency label equal to the saved amount and rewrites it only
 * when the text differs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

public class ShopController : MonoBehaviour
{
	public Text _currencyText;
	public Toggle _defaultTab;
	public List<Toggle> _nonDefaultTabs;	

	void OnEnable()
	{
		AnalyticManager.Instance.Track("OPEN_STORE", null);

		if (!_defaultTab.isOn)
		{
			foreach (Toggle toggle in _nonDefaultTabs)
			{
				toggle.isOn = false;
			}

			_defaultTab.isOn = true;
		}
	}
	
	void FixedUpdate() {
		if(_currencyText.text != GameManager.Instance.GoSurfSave.CurrencyAmount.ToString())
		{
			_currencyText.text = GameManager.Instance.GoSurfSave.CurrencyAmount.ToString();
		}
	}
}
