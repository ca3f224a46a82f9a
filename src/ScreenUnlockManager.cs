/*
 * Shows the unlock screen whose enableLevel equals the saved player level, and every lookup first
 * calls LevelUp(false) on GameManager. Only HasScreenToShow sets a screen's active flag.
 * DisableUnlockScreen acts only on flagged screens, so it closes nothing that was shown through
 * CheckUnlockScreen alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenUnlockManager : MonoBehaviour {

    public List<ScreenUnlockController> unlockScreens;
   

    public bool HasScreenToShow(){
        bool  screenToShow = false;
        GameManager.Instance.LevelUp (false);
        // Stops at the first match, so at most one screen is flagged per call.
        foreach (var screen in unlockScreens) {
            if(screen.enableLevel.Equals(GameManager.Instance.GoSurfSave.PlayerLevel)){
                screenToShow = true;
                screen.active = true;
                break;
            }
        }
        return screenToShow;
    }

    public void CheckUnlockScreen(){
        GameManager.Instance.LevelUp (false);
        // Every screen is visited, so all screens that don't match are hidden.
        foreach (var screen in unlockScreens) {
            if(screen.enableLevel.Equals(GameManager.Instance.GoSurfSave.PlayerLevel)){
                gameObject.SetActive (true);
                screen.gameObject.SetActive (true);
            }else{
                screen.gameObject.SetActive (false);
            }
        }
    }
    

    public void DisableUnlockScreen(){
        foreach (var screen in unlockScreens) {
            if(screen.active){
                screen.gameObject.GetComponent<ScreenTransitionAnimator> ().DisableScreen ();
                gameObject.SetActive (false);
                screen.active = false;
            }
        }
    }
}
