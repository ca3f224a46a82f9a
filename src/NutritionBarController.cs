/*
 * Each physics step sets the bar fill to the surfer's Nutrition times 0.01, so 50 gives half.
 */
using UnityEngine;
using UnityEngine.UI;

public class NutritionBarController : MonoBehaviour {

    public Image _barFill;
    private void FixedUpdate()
    {
        _barFill.fillAmount = GameManager.Instance.CurrentSurfer.Nutrition * 0.01f;
    }
}
