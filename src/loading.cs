/*
 * Runs the startup screen: Start resets the time scale and sets a 1024x576 fullscreen resolution,
 * then either plays a timed fade sequence or, when MainMenuController.DirectLS is set, goes
 * straight to LSPanel. The static isSecondLoad makes the long disclaimer sequence play only on the
 * first load. Both splash branches end by showing MMPanel, requesting the main menu ad and
 * deactivating this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class loading : MonoBehaviour
{
   public GameObject Mainmenu;
   public GameObject fadePanel;
   public GameObject disclaimer;
   
   /// <summary>
   /// Static, so it keeps its value across scene reloads.
   /// </summary>
   public static bool isSecondLoad = false;
   // Start is called before the first frame update
   private void Start() {
        // WaitForSeconds uses scaled time, so a time scale of 0 left from an earlier scene would
        // stall Splash.
        Time.timeScale = 1;
        Screen.SetResolution(1024,576, true);
        
        if(MainMenuController.DirectLS == false) {
            StartCoroutine(Splash());  
        } else {
            DirectLS();        
        }
        
    }
    private IEnumerator Splash()
    {
        // First-load timing: 5 s, then 1 s, then 4 s, then 1 s, so the menu appears after about 11
        // s.
        if(isSecondLoad == false) { 
            //Main Menu Scene
            yield return new WaitForSeconds(5f);
            fadePanel.GetComponent<PlayUIAnim>().PlayAnim();
            yield return new WaitForSeconds(1f);
            fadePanel.GetComponent<PlayUIAnim>().PlayAnim();
            disclaimer.SetActive(false);
            yield return new WaitForSeconds(4f);
            fadePanel.GetComponent<PlayUIAnim>().PlayAnim();
            yield return new WaitForSeconds(1f);
            fadePanel.GetComponent<PlayUIAnim>().PlayAnim();
            
            Mainmenu.GetComponent<MainMenuController>().MMPanel.SetActive(true);
            Mainmenu.SetActive(true);
        
            isSecondLoad = true;
            MainMenuController.MMC.CallMainMenuAd();
            this.gameObject.SetActive(false);
            
        } else {
            // Still yields, so the rest runs on a later frame.
            yield return new WaitForSeconds(0);
            disclaimer.transform.Find("Text").gameObject.SetActive(false);
            fadePanel.GetComponent<PlayUIAnim>().PlayAnim();
            yield return new WaitForSeconds(1f);
            disclaimer.SetActive(false);
            GetComponent<Image>().enabled = false;
            fadePanel.GetComponent<PlayUIAnim>().PlayAnim();
            Mainmenu.GetComponent<MainMenuController>().MMPanel.SetActive(true);
            Mainmenu.SetActive(true);
            MainMenuController.MMC.CallMainMenuAd();
            this.gameObject.SetActive(false);
        }
    }
    private void DirectLS(){
        
        disclaimer.SetActive(false);
        GetComponent<Image>().enabled = false;
        Mainmenu.SetActive(true);
        Mainmenu.GetComponent<MainMenuController>().LSPanel.SetActive(true);
        Mainmenu.GetComponent<MainMenuController>().MMPanel.SetActive(false);
        Mainmenu.GetComponent<MainMenuController>().LSItems[0].SetActive(false);
        // Cleared so the next load goes through Splash again.
        MainMenuController.DirectLS = false;
    }
}
