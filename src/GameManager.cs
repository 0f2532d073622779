/*
 * Holds level-wide state and acts as the hub that buttons, items and triggers call into: cash,
 * lockpicks, kills and a countdown timer, each mirrored into UIController text. Awake publishes
 * the instance through the static GM. Changes to kills and cash go through CheckObjectives, which
 * can start LevelComplete; when the timer runs out, LevelFailed starts. Other methods forward
 * input to player components, pick the nearest interactable, swap the player for piano or guitar
 * scenes behind a fade, step the camera zoom and brake the current car through Rigidbody drag.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Invector.CharacterController;
using System;
using Invector;

// Unity event serialized
[System.Serializable]
public class CustomEvents : UnityEvent { }

public class GameManager : MonoBehaviour {

 public static GameManager GM;

 public GameObject minimapCam;

 public GameObject player;
 public GameObject player_Cam;
 public GameObject car_Cam;
 public GameObject currentCar;
 public GameObject[] carControllers;
 /// <summary>
 /// ConversationComplete and ConversationUpdate call into this, so it must already point at a
 /// trigger area when they run.
 /// </summary>
 public TriggerActionScript_Old currentAreaOfBreak;
 public UIController uicontroller;
 /// <summary>
 /// Index 0 plays on each cash gain and index 1 on conversation steps, so the array needs at least
 /// two entries.
 /// </summary>
 public AudioSource[] audioManager;

 [Header("==================== Inventory / Level Data ====================")]
 [Tooltip("Current Interactable Item in your Range")]
 public vHealthItem currentItem;
 public int enemiesDefeated;
 public int levelEnemies;
 public float cashRequired;
 public float cashEarned;
 public int HealthConsumed;
 public int healthRequired;
 public int lockpickCount;
 public int lockPickRequired;
 [Tooltip("Level will complete if all enemies are killed")]
 public bool allKilledComplete;
 [Tooltip("If allow then level will not failed if gun is fired on streets")]
 public bool allowPublic_Firing = true;
 public GameObject directional_Light;
 [Header("========== Virtual Simulator ==========")]
 public List<InteractableObjectScript> InteractableObjectsInRange;
 public InteractableObjectScript CurrentInteractableObject;
 /// <summary>
 /// Running minimum for the nearest-object search, reset to 100 after each search, so an object 100
 /// units or more away is never picked.
 /// </summary>
 public float ClosestDistance = 100.0f;

 /// <summary>
 /// Seconds left, counted down by LevelTimer and shown as mm:ss.
 /// </summary>
 public float Level_clockTime;
 /// <summary>
 /// The clock runs only while this and useTimer are both true; it starts false until StartTimer is
 /// called.
 /// </summary>
 bool allowTimer;
 public bool hideTimerUI;
 public bool useTimer;
 public Text timertext;

 public GameObject pianoPlay;
 public GameObject guitarPlay;
 public GameObject piano;
 public GameObject guitar;
 /// <summary>
 /// Zoom bounds. Steps of 0.5 from the starting distance of 4 land exactly on 3 and 6, which the
 /// equality checks in the zoom coroutines compare against.
 /// </summary>
 public float maxDistance = 6.0f;
 public float minDistance = 3.0f;
 public float zoomSpeed = 0.1f;
 bool ZoomIn;
 bool ZoomOut;

 /// <summary>
 /// Invoked once, when the remaining time drops below one second, just before the failure is
 /// started.
 /// </summary>
 public CustomEvents timerCompleteEvent;
 public CustomEvents GameStartEvent;
 void Awake()
 {
  // Awake runs before any Start, so scripts that read GM in their Start find it set.
  GM = gameObject.GetComponent<GameManager>();
 }
 void Start ()
 {
  Screen.SetResolution(1024,576,true);
        // This starting distance of 4 sits between minDistance and maxDistance and is the base the
        // zoom steps move from.
        player_Cam.GetComponent<v3rdPersonCamera>().lerpState.defaultDistance = 4;
  cashEarned = PlayerPrefs.GetFloat("CashEarned",100);
  cashEarned = 500;
  uicontroller.cash_text_UI.GetComponent<Text>().text = cashEarned + "$";

  // The timer object is shown or hidden to match useTimer, unless hideTimerUI leaves it untouched.
  if(!hideTimerUI){
   uicontroller.timer.SetActive(useTimer);
  }
  // Invoked last, so listeners see the cash text and timer UI already set.
  GameStartEvent.Invoke();

 }

    private void Update()
    {
        // Both flags are needed: with useTimer false the clock never runs, even after StartTimer.
        if (allowTimer && useTimer)
        {
            LevelTimer();
            // Below 1 rather than 0 fires as soon as the display reads 00:00. Clearing allowTimer
            // makes the event and the two-second LevelFailed start happen only once.
            if (Level_clockTime < 1)
            {
                timerCompleteEvent.Invoke();
                LevelFailed_Direct(2);
                allowTimer = false;
            }
        }

    }

    public void StopTimer()
 {
  allowTimer = false;
 }

 public void StartTimer()
 {
  allowTimer = true;
 }


 /// <summary>
 /// Counts down by frame time and formats the whole seconds left. For example, 125.7 truncates to
 /// 125, which gives 2 minutes and 5 seconds, shown as 02:05. The cast applies before % and /, so
 /// both use the truncated value.
 /// </summary>
 public void LevelTimer()
 {
  if (Level_clockTime > 0.0f)
  {
   Level_clockTime -= Time.deltaTime;
  }

  int seconds = (int)Level_clockTime % 60;
  int minutes = (int)Level_clockTime / 60;
  if (timertext != null)
   timertext.text = minutes.ToString ("00") + ":" + seconds.ToString ("00");
    }
    /// <summary>
    /// Flickers the ambient light between white and grey after every 5 real seconds, unaffected by
    /// Time.timeScale, then restarts itself by name, so it loops until stopped by name.
    /// </summary>
    IEnumerator Thunder()
 {
  yield return new WaitForSecondsRealtime(5);
  RenderSettings.ambientLight = Color.white;
  yield return new WaitForSecondsRealtime(0.1f);
  RenderSettings.ambientLight = Color.grey;
  yield return new WaitForSecondsRealtime(0.1f);
  RenderSettings.ambientLight = Color.white;
  yield return new WaitForSecondsRealtime(0.1f);
  RenderSettings.ambientLight = Color.grey;
  StartCoroutine("Thunder");
 }
    /// <summary>
    /// A gain is accepted only while the balance is at most 999, checked before adding: at 990 a
    /// gain of 50 gives 1040, and later gains are ignored. Each accepted gain is saved to
    /// PlayerPrefs and rechecks the objectives.
    /// </summary>
    public void AddCash(float amount)
    {
        if (cashEarned <= 999)
        {
            audioManager[0].Play();
            cashEarned += amount;
            uicontroller.cash_text_UI.GetComponent<Text>().text = cashEarned + "$";
            PlayerPrefs.SetFloat("CashEarned", cashEarned);
            CheckObjectives();
        }
    }
    /// <summary>
    /// Deducts only when the balance is above zero, checked before subtracting, so 10 minus 50
    /// leaves -40. The result is saved to PlayerPrefs.
    /// </summary>
    public void RemoveCash(float amount)
 {
  if(cashEarned > 0){
   cashEarned -= amount;
   uicontroller.cash_text_UI.GetComponent<Text>().text = cashEarned + "$";
   PlayerPrefs.SetFloat("CashEarned",cashEarned);
  }
 }
 /// <summary>
 /// Adding uses the same before-change check with a cap of 100, and removing checks for zero. The
 /// lockpick count is not saved.
 /// </summary>
 public void AddLockPick(int amount)
 {
  if(lockpickCount < 100){
   lockpickCount += amount;
   uicontroller.lockPick_Count_UI.GetComponent<Text>().text = lockpickCount.ToString();
  }
 }
 public void RemoveLockPick(int amount)
 {
  if(lockpickCount > 0){
   lockpickCount -= amount;
   uicontroller.lockPick_Count_UI.GetComponent<Text>().text = lockpickCount.ToString();
  }
 }
    /// <summary>
    /// Updates the kills label as defeated / total, then checks whether this kill completes the
    /// level.
    /// </summary>
    public void EnemyKilled()
 {
  enemiesDefeated += 1;
  uicontroller.people_text_UI.GetComponent<Text>().text = enemiesDefeated + " / " + levelEnemies;
  CheckObjectives();
 }
 public void CheckObjectives()
 {
  // Exact equality means the level completes only on the kill that reaches levelEnemies, not on
  // later ones; the flag is cleared so that a later cash pickup does not complete it again.
  if(allKilledComplete && enemiesDefeated == levelEnemies){
   allKilledComplete = false;
   StartCoroutine("LevelComplete",1);
  }
 }

    /// <summary>
    /// Acts on the item currently in range, chosen by Item_Type. Each branch plays the item's
    /// sound, disables its collider and buy UI, and schedules ActivateItemUse on the item after one
    /// second.
    /// </summary>
    public void UseItem()
    {
     if(currentItem){
      if(currentItem.Item_Type == vHealthItem.ItemType.Health)
      {
       vCharacter player_Char= player.GetComponent<vCharacter>();
       // Health is bought only below max health. HealthConsumed counts purchases across items, and
       // NoOfBought fires only on the purchase that makes it equal noOfBought.
       if(player_Char.currentHealth < player_Char.maxHealth)
       {
        HealthConsumed += 1;
        player_Char.currentHealth += currentItem.value;
        currentItem.hud.GetComponent<vHUDController>().GetHealth(player_Char.currentHealth);
        RemoveCash(currentItem.item_cost);
        currentItem.GetComponent<AudioSource>().Play();
        currentItem.GetComponent<Collider>().enabled = false;
        currentItem.buyButton.SetActive(false);
        currentItem.buyText.text = string.Empty;
        currentItem.Invoke ("ActivateItemUse", 1.0f);
        if (HealthConsumed == currentItem.noOfBought)
         currentItem.NoOfBought.Invoke ();
        currentItem.ThisBought.Invoke ();
       }
      }
      if(currentItem.Item_Type == vHealthItem.ItemType.LockPick)
      {
       AddLockPick((int)currentItem.value);
       RemoveCash(currentItem.item_cost);
       currentItem.GetComponent<AudioSource>().Play();
       currentItem.GetComponent<Collider>().enabled = false;
       currentItem.buyButton.SetActive(false);
       currentItem.buyText.text = string.Empty;
       currentItem.Invoke("ActivateItemUse", 1.0f);
      }
      if (currentItem.Item_Type == vHealthItem.ItemType.MeleeWeapon)
      {
       currentItem.GetComponent<AudioSource>().Play();
       currentItem.GetComponent<Collider>().enabled = false;
       currentItem.buyButton.SetActive(false);
       currentItem.buyText.text = string.Empty;
       currentItem.Invoke("ActivateItemUse", 1.0f);
       // Cash is charged and the melee mesh unlocked only when the item's name contains melee;
       // otherwise the item is used with no charge.
       if (currentItem.name.Contains("melee"))
       {
        player.GetComponent<PlayerScript>().MeleeWeaponMeshes[currentItem.buyid].isAvailable = true;
        RemoveCash(currentItem.item_cost);
       }
      }
      if (currentItem.Item_Type == vHealthItem.ItemType.ThrowWeapon)
      {
       currentItem.GetComponent<AudioSource>().Play();
       currentItem.GetComponent<Collider>().enabled = false;
       currentItem.buyButton.SetActive(false);
       currentItem.buyText.text = string.Empty;
       currentItem.Invoke("ActivateItemUse", 1.0f);
       if (currentItem.name.Contains("throwable"))
       {
        // The first purchase costs full price and unlocks the weapon; later ones cost half and
        // only refill roundLeft to maxRounds. For example, an item_cost of 40 charges 40, then 20
        // for each refill.
        if (!player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].isAvailable)
        {
         RemoveCash(currentItem.item_cost);
         player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].isAvailable = true;
         player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].roundLeft = player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].maxRounds;
        }
        else
        {
         RemoveCash(currentItem.item_cost/2.0f);
         player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].roundLeft = player.GetComponent<PlayerScript>().ThrowWeaponPrefabs[currentItem.buyid].maxRounds;
        }
       }
      }
      if (currentItem.Item_Type == vHealthItem.ItemType.RangedWeapon)
      {
       currentItem.GetComponent<AudioSource>().Play();
       currentItem.GetComponent<Collider>().enabled = false;
       currentItem.buyButton.SetActive(false);
       currentItem.buyText.text = string.Empty;
       currentItem.Invoke("ActivateItemUse", 1.0f);
       if (currentItem.name.Contains("ranged"))
       {
        // Same rule as for throwables, full-price unlock then half-price refill, applied to
        // RangedWeaponMeshes by buyid.
        if (!player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].isAvailable)
        {
         RemoveCash(currentItem.item_cost);
         player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].isAvailable = true;
         player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].roundLeft = player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].maxRounds;
        }
        else
        {
         RemoveCash(currentItem.item_cost/2.0f);
         player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].roundLeft = player.GetComponent<PlayerScript>().RangedWeaponMeshes[currentItem.buyid].maxRounds;
        }
       }
      }
     }
    }

    /// <summary>
    /// Freezes only the player's motor through its own timeScale, leaving Time.timeScale running,
    /// then shows the completion UI.
    /// </summary>
    public IEnumerator LevelComplete(int delay)
 {
  yield return new WaitForSeconds(delay);
  player.GetComponent<vThirdPersonMotor>().timeScale = 0;
  uicontroller.LevelComplete();
    }

    public IEnumerator LevelFailed(int delay)
 {
  yield return new WaitForSeconds(delay);
  // If the player object is gone, the whole game is paused through Time.timeScale instead.
  if(player){
   player.GetComponent<vThirdPersonMotor>().timeScale = 0;
  }else{
   Time.timeScale = 0;
  }
  uicontroller.LevelFailed();
 }
 /// <summary>
 /// These give void entry points that start the level-end coroutines by name.
 /// </summary>
 public void LevelComplete_Direct(int delay)
 {
  StartCoroutine("LevelComplete",delay);
 }

 public void LevelFailed_Direct(int delay)
 {
  StartCoroutine("LevelFailed",delay);
 }

 public void PauseGame(int val)
 {
  player.GetComponent<vTopDownController>().PauseGame(val);
 }

    public void ConversationComplete()
    {
        audioManager[1].Play();
        currentAreaOfBreak.ConversationCompleted_OK();
    }

    public void ConversationUpdate()
    {
        audioManager[1].Play();
        currentAreaOfBreak.UpdatePointText();
    }
    public void LockUnlockPlayerMovement(bool val)
    {
        player.GetComponent<vThirdPersonMotor>().LockMovement = val;
    }
    public void WalkRun()
 {
  player.GetComponent<vTopDownController>().WalkRun ();
 }

 public void DynamicActionButton()		//call on dynamic action button pressed
 {
  player.GetComponent<PlayerScript>().DynamicActionButton();
 }

 public void InteractWithObject()
 {
  CurrentInteractableObject.ObjectInteraction();
 }
 /// <summary>
 /// Only WorkingOnTable objects react; other action types are ignored.
 /// </summary>
 public void InteractWithObject_LB(bool isLoading)
 {
  if(CurrentInteractableObject.A_Type == InteractableObjectScript.ActionType.WorkingOnTable)
  {
   CurrentInteractableObject.WorkingOnTable_LB_Start(isLoading);
  }
 }
 /// <summary>
 /// Picks the in-range object nearest the player by straight-line distance; on a tie the earlier
 /// entry wins. The player is then turned toward it using the player's own height, so only the
 /// heading changes.
 /// </summary>
 public void SetCurrentInteractableObject()
 {
  if (InteractableObjectsInRange.Count == 0)
  {
   CurrentInteractableObject = null;
   return;
  }
  else
  {
   foreach (InteractableObjectScript interactableObj in InteractableObjectsInRange)
   {
    float tempDist = Vector3.Distance(interactableObj.transform.position, player.transform.position);
    if (tempDist < ClosestDistance)
    {
     ClosestDistance = tempDist;
     CurrentInteractableObject = interactableObj;
    }
   }
  }
  if (CurrentInteractableObject)
  {
    player.transform.LookAt(new Vector3(CurrentInteractableObject.transform.position.x, player.transform.position.y, CurrentInteractableObject.transform.position.z));
  }
  // Reset so the next search starts fresh. If no entry was closer than 100, the previous selection
  // stays.
  ClosestDistance = 100.0f;

 }
 /// <summary>
 /// The fade panel toggles twice. The one-second wait lets controls, cameras and player be swapped
 /// for the piano scene while the screen is covered, and then the fade toggles back. This has no
 /// wrapper here, so it is started with StartCoroutine.
 /// </summary>
 public IEnumerator gotoPiano()
 {
  uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
  yield return new WaitForSeconds(1);
  uicontroller.controls.SetActive(false);
  minimapCam.SetActive(false);
  player_Cam.SetActive(false);
  player.SetActive(false);
  uicontroller.SummaryPoint.SetActive(false);
  pianoPlay.SetActive(true);
  uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
 }
 public void returnFromPiano()
 {
  StartCoroutine(_returnFromPiano());
 }
 /// <summary>
 /// Reverses gotoPiano in the same order of fade, wait, swap and fade; pianoPlay is turned off
 /// before the player comes back.
 /// </summary>
 public IEnumerator _returnFromPiano()
 {
  uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
  yield return new WaitForSeconds(1);
  uicontroller.controls.SetActive(true);
  minimapCam.SetActive(true);
  player_Cam.SetActive(true);
  pianoPlay.SetActive(false);
  player.SetActive(true);
  uicontroller.SummaryPoint.SetActive(true);
  uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
 }
 public IEnumerator gotoGuitar()
 {
  uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
  yield return new WaitForSeconds(1);
  uicontroller.controls.SetActive(false);
  minimapCam.SetActive(false);
  player_Cam.SetActive(false);
  player.SetActive(false);
  uicontroller.SummaryPoint.SetActive(false);
  // The scene's guitar is hidden while guitarPlay is active and shown again on return.
  guitar.SetActive(false);
  guitarPlay.SetActive(true);
  uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
 }
 public void returnFromGuitar()
 {
  StartCoroutine(_returnFromGuitar());
 }
 public IEnumerator _returnFromGuitar()
 {
  uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
  yield return new WaitForSeconds(1);
  uicontroller.controls.SetActive(true);
  minimapCam.SetActive(true);
  player_Cam.SetActive(true);
  guitarPlay.SetActive(false);
  player.SetActive(true);
  uicontroller.SummaryPoint.SetActive(true);
  guitar.SetActive(true);
  uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
 }
 /// <summary>
 /// A press stops any running _zoomIn by name before starting a new one, so repeated presses never
 /// stack two loops.
 /// </summary>
 public void zoomIn_btn(bool Condition)
 {
  ZoomIn = Condition;
  if (ZoomIn)
  {
   StopCoroutine("_zoomIn");
   StartCoroutine("_zoomIn"); 
  }
  else
  {
   // StopCoroutine with a new enumerator does not stop the running one; the loop actually ends
   // because ZoomIn is now false, and a new press stops it by name before it starts again.
   StopCoroutine(_zoomIn()); 
  }
 }
 public void zoomOut_btn(bool Condition)
 {
  ZoomOut = Condition;
  if (ZoomOut)
  {
   StopCoroutine("_zoomOut");
   StartCoroutine("_zoomOut");
  }
  else
  {
   StopCoroutine(_zoomOut());
  }
 }
 /// <summary>
 /// Each run moves the camera 0.5 closer, waits half a second and starts a fresh copy by name, so
 /// holding the button steps 4, 3.5, 3 and then stops at minDistance. Each run then updates the
 /// buttons: reaching 3 exactly disables zoom-in, and zoom-out is enabled again.
 /// </summary>
 IEnumerator _zoomIn()
 {
  if (ZoomIn)
  {
   if (player_Cam.GetComponent<v3rdPersonCamera>().lerpState.defaultDistance > minDistance)
   {
    player_Cam.GetComponent<v3rdPersonCamera>().lerpState.defaultDistance -= 0.5f;
    yield return new WaitForSeconds(0.5f);
    StartCoroutine("_zoomIn");
   }
  }
  else
  {
   StopCoroutine(_zoomIn()); 
  }
  if (player_Cam.GetComponent<v3rdPersonCamera>().lerpState.defaultDistance == minDistance)
  {
   uicontroller.zoomIn.GetComponent<Button>().interactable = false;
   uicontroller.zoomIn.GetComponent<Image>().raycastTarget = false;
  }
  uicontroller.zoomOut.GetComponent<Button>().interactable = true;
  uicontroller.zoomOut.GetComponent<Image>().raycastTarget = true;
  yield return new WaitForSeconds(0);
 }
 /// <summary>
 /// Mirror of _zoomIn: steps outward 4, 4.5 up to 6, enables zoom-in on each run, and disables
 /// zoom-out once the distance equals maxDistance.
 /// </summary>
 IEnumerator _zoomOut()
 {
  if (ZoomOut)
  {
   if (player_Cam.GetComponent<v3rdPersonCamera>().lerpState.defaultDistance < maxDistance)
   {
    player_Cam.GetComponent<v3rdPersonCamera>().lerpState.defaultDistance += 0.5f;
    yield return new WaitForSeconds(0.5f);
    StartCoroutine("_zoomOut");
   }
  }
  else
  {
   StopCoroutine(_zoomOut()); 
  }
  uicontroller.zoomIn.GetComponent<Button>().interactable = true;
  uicontroller.zoomIn.GetComponent<Image>().raycastTarget = true;
  if (player_Cam.GetComponent<v3rdPersonCamera>().lerpState.defaultDistance == maxDistance)
  {
   uicontroller.zoomOut.GetComponent<Button>().interactable = false;
   uicontroller.zoomOut.GetComponent<Image>().raycastTarget = false;
  }
  yield return new WaitForSeconds(0);
 }
 public void PlayerPickAnim(bool Condition)
 {
  player.GetComponent<Animator>().SetBool("Pick", Condition);
 }
 /// <summary>
 /// Brakes the current car gradually through its drag rather than all at once.
 /// </summary>
 public void stopCar()
 {
  StartCoroutine("increaseDrag");
 }
    /// <summary>
    /// Raises the drag on the car parent's Rigidbody by 1 every 0.25 seconds, 20 times, so over
    /// five seconds it climbs by 20 from its starting value. With no current car it ends at once.
    /// </summary>
    IEnumerator increaseDrag()
 {
  if (currentCar != null)
  {
   Rigidbody _rigid = currentCar.transform.parent.GetComponent<Rigidbody>();
   for (int i = 0; i < 20; i++)
   {
    _rigid.drag++;
    yield return new WaitForSeconds(0.25f);
   }
  }
 }
 public void decreaseDrag()
 {
  // Stops the braking coroutine by name, so the drag stays 0 after release.
  StopCoroutine("increaseDrag");
  if (currentCar != null)
   currentCar.transform.parent.GetComponent<Rigidbody>().drag = 0;
 }


}
