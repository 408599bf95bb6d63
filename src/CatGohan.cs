/*
 * Runs one stage where the player opens cooler and kitchen doors, collects items, combines two of
 * them and puts one on a dish. StartAction receives a call index and sometimes a selected item,
 * then toggles door objects, grants items or resolves the dish. The door helpers show an item only
 * while its "Get" flag is still false. Putting an item on the dish sets isStageSuccess, turns
 * touch off and starts a coroutine that makes the girl sit one second later. Update then follows
 * the girl's and cat's animator states to start the cat's reaction and finally report success or
 * failure.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// CatGohan.
/// </summary>
public class CatGohan : StageManager {

	[SerializeField]
	private GameObject CatObj;
	[SerializeField]
	private GameObject GirlObj;

	[SerializeField]
	private SpriteRenderer DishSpRend;

	[SerializeField]
	private GameObject Action1_CoolerTopDoorCloseObj;
	[SerializeField]
	private GameObject Action2_CoolerBottomDoorCloseObj;
	[SerializeField]
	private GameObject Action3_CoolerTopDoorOpenObj;
	[SerializeField]
	private GameObject Action4_CoolerBottomDoorOpenObj;

	[SerializeField]
	private GameObject Action11_KitchenLeftDoorCloseObj;
	[SerializeField]
	private GameObject Action12_KitchenCenterDoorCloseObj;
	[SerializeField]
	private GameObject Action13_KitchenRightDoorCloseObj;
	[SerializeField]
	private GameObject Action14_KitchenLeftDoorOpenObj;
	[SerializeField]
	private GameObject Action15_KitchenCenterDoorOpenObj;
	[SerializeField]
	private GameObject Action16_KitchenRightDoorOpenObj;

	[SerializeField]
	private GameObject TomatoObj;
	[SerializeField]
	private GameObject CanfoodObj;
	[SerializeField]
	private GameObject CankiriObj;

	[SerializeField]
	private GameObject ActionInView21_CanOpenObj;

	/// <summary>
	/// Filled from CatObj and GirlObj in SetStageIndividual. Update reads them every frame, so that
	/// setup must run before the first unpaused Update.
	/// </summary>
	private Animator CatAnimator;
	private AnimatorStateInfo CatAnimatorStateInfo;
	private Animator GirlAnimator;
	private AnimatorStateInfo GirlAnimatorStateInfo;

	private BoxCollider2D Action13_KitchenRightDoorCloseColl;
	private BoxCollider2D Action16_KitchenRightDoorOpenColl;

	private Sprite SpDishTomato;
	private Sprite SpDishCanfood;

	/// <summary>
	/// Written only by ChangeKitchenCenterDoor. ChangeKitchenRightDoor reads it and ignores a close
	/// request while the center door is open.
	/// </summary>
	private bool isKitchenCenterDoorOpen = false;

	/// <summary>
	/// Each flag is set when its item is picked up. Reopening the matching door then keeps the
	/// collected item hidden instead of showing it again.
	/// </summary>
	private bool isTomatoGet = false;
	private bool isCanfoodGet = false;
	private bool isCankiriGet = false;

	[SerializeField]
	private AudioClip KitchenDoorOpenSound;
	[SerializeField]
	private AudioClip KitchenDoorCloseSound;
	[SerializeField]
	private AudioClip CoolerDoorOpenSound;
	[SerializeField]
	private AudioClip CoolerDoorCloseSound;
	[SerializeField]
	private AudioClip CanOpenSound;
	[SerializeField]
	private AudioClip PutSound;
	[SerializeField]
	private AudioClip NyaaSound;

	protected override void Awake () {		
		base.Awake ();
	}

	/// <summary>
	/// Delays the sit so the dish sprite change and put sound come first. Update's reaction logic
	/// waits for the "Girl@SitPlease" state this leads into.
	/// </summary>
	private IEnumerator COsitGirl(float waitTime){
		yield return new WaitForSeconds (waitTime);
		GirlAnimator.SetBool ("isSit", true);
	}

	private void Update () {
		
		//アップデートストップや時間が止まっていたら処理しない(広告表示などでストップ）
		if (isUpdateStop || Time.timeScale < 1f) {
			return;
		}
		
		GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo (0);
		CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo (0);

		//ねこがいやいや状態なら
		if (CatAnimatorStateInfo.IsName ("Cat@Iyaiya")) {
			// normalizedTime counts loops of the state, so 5 means the state has played five
			// times. While the girl is still in SitPlease she gets isNigawarai. Once she has left
			// it and the cat reaches 15 loops, failure 1 is reported. isUpdateStop is set first,
			// so the report happens only once.
			if (CatAnimatorStateInfo.normalizedTime >= 5f) {
				if (GirlAnimatorStateInfo.IsName ("Girl@SitPlease")) {
					GirlAnimator.SetBool ("isNigawarai", true);
				} else if (CatAnimatorStateInfo.normalizedTime >= 15f) {
					isUpdateStop = true;
					FailedGameManager.DoFailed (1);
				}
			}
		} else if (CatAnimatorStateInfo.IsName ("Cat@MogumoguToLeft")) {
			// Mirrors the Iyaiya branch: isSmile after 5 loops, then success 2 at 10 loops once
			// the girl has left SitPlease.
			if (CatAnimatorStateInfo.normalizedTime >= 5f) {
				if (GirlAnimatorStateInfo.IsName ("Girl@SitPlease")) {
					GirlAnimator.SetBool ("isSmile", true);
				} else if (CatAnimatorStateInfo.normalizedTime >= 10f) {
					isUpdateStop = true;
					SuccessGameManager.DoSuccess (2);
				}
			}
		} else {

			//店員がうつむく動作が終わったら
			if (GirlAnimatorStateInfo.IsName("Girl@SitPlease") && GirlAnimatorStateInfo.normalizedTime >= 3f) {
				//成功（もぐもぐ移動アニメ開始）
				// The cat's animator may still show its idle state on the frames after isMogumogu is
				// set, so the shift and the meow are done only on the frame that sets it.
				if (isStageSuccess == true && !CatAnimator.GetBool ("isMogumogu")) {
					CatAnimator.SetBool ("isMogumogu", true);
					//ねこの位置をもぐもぐ状態の見た目にあわせて左にちょっと移動させて
					Vector2 pos = CatObj.transform.localPosition;
					// For example, a cat at (2.00, -1.00) moves to (1.43, -0.84).
					pos.x = pos.x - 0.57f;
					pos.y = pos.y + 0.16f;
					CatObj.transform.localPosition = pos;

					//ねこの声
					PlaySound.Play (NyaaSound);
				
					//失敗（いやいやアニメ開始）
				} else if (isStageSuccess == false) {
					// This runs on every frame that meets the condition. Setting the same bool
					// again leaves the animator where it is.
					CatAnimator.SetBool ("isIyaiya", true);
				}
			}

		}

	}

	protected override void SetStageIndividual () {

		//ステージ横幅
		stageWidth = 14.4f;

		// These stage values are set before base.SetStageIndividual runs, so the base setup sees
		// them.
		HintManager.SetHintContentButtonPos (1);

		//このステージ固有の初期処理
		base.SetStageIndividual ();

		CatAnimator = CatObj.GetComponent<Animator>();

		GirlAnimator = GirlObj.GetComponent<Animator>();

		// Kept so ChangeKitchenCenterDoor can switch the right door's colliders without looking
		// them up each time.
		Action13_KitchenRightDoorCloseColl = Action13_KitchenRightDoorCloseObj.GetComponent<BoxCollider2D>();
		Action16_KitchenRightDoorOpenColl = Action16_KitchenRightDoorOpenObj.GetComponent<BoxCollider2D>();

		// The paths depend on stageName, so stageName must already be set when this runs. With a
		// stageName of "S", the path is "Stage/S/DishTomato".
		SpDishTomato = Resources.Load<Sprite> ("Stage/" + stageName + "/DishTomato");
		SpDishCanfood = Resources.Load<Sprite> ("Stage/" + stageName + "/DishCatfood");

	}

	protected override void SetStageIndividualMissionAfter () {
		
	}

	//アクションステージの冷蔵庫 上の扉
	private void ChangeCoolerTopDoor(bool isOpen){
		// Swaps the closed and open objects, so one of the pair is active after each call.
		if (isOpen) {
			Action1_CoolerTopDoorCloseObj.SetActive (false);
			Action3_CoolerTopDoorOpenObj.SetActive (true);
		} else {
			Action1_CoolerTopDoorCloseObj.SetActive (true);
			Action3_CoolerTopDoorOpenObj.SetActive (false);
		}
	}

	//アクションステージの冷蔵庫 下の扉
	private void ChangeCoolerBottomDoor(bool isOpen){
		if (isOpen) {
			Action2_CoolerBottomDoorCloseObj.SetActive (false);
			Action4_CoolerBottomDoorOpenObj.SetActive (true);

			// The tomato is visible only while the door is open and the tomato has not been taken.
			// Closing the door hides it in every case.
			if (isTomatoGet) {
				TomatoObj.SetActive (false);
			} else {
				TomatoObj.SetActive (true);
			}
		} else {
			Action2_CoolerBottomDoorCloseObj.SetActive (true);
			Action4_CoolerBottomDoorOpenObj.SetActive (false);
			TomatoObj.SetActive (false);
		}
	}

	//アクションステージ キッチン 左
	private void ChangeKitchenLeftDoor(bool isOpen){
		if (isOpen) {
			Action11_KitchenLeftDoorCloseObj.SetActive (false);
			Action14_KitchenLeftDoorOpenObj.SetActive (true);

			// Same rule as the tomato: the cankiri item shows only behind an open left door and
			// only until it is collected.
			if (isCankiriGet) {
				CankiriObj.SetActive (false);
			} else {
				CankiriObj.SetActive (true);
			}

		} else {
			Action11_KitchenLeftDoorCloseObj.SetActive (true);
			Action14_KitchenLeftDoorOpenObj.SetActive (false);

			CankiriObj.SetActive (false);
		}
	}

	//アクションステージ キッチン 中央
	private void ChangeKitchenCenterDoor(bool isOpen){

		isKitchenCenterDoorOpen = isOpen;

		if (isOpen) {
			Action12_KitchenCenterDoorCloseObj.SetActive (false);
			Action15_KitchenCenterDoorOpenObj.SetActive (true);

			// While the center door is open, both right-door colliders are off, so neither
			// right-door object gets collider hits. Closing the center door turns them back on.
			Action13_KitchenRightDoorCloseColl.enabled = false;
			Action16_KitchenRightDoorOpenColl.enabled = false;


			if (isCanfoodGet) {
				CanfoodObj.SetActive (false);
			} else {
				CanfoodObj.SetActive (true);
			}

		} else {
			Action12_KitchenCenterDoorCloseObj.SetActive (true);
			Action15_KitchenCenterDoorOpenObj.SetActive (false);

			CanfoodObj.SetActive (false);

			Action13_KitchenRightDoorCloseColl.enabled = true;
			Action16_KitchenRightDoorOpenColl.enabled = true;
		}
	}

	//アクションステージ キッチン 右
	private void ChangeKitchenRightDoor(bool isOpen){
		if (isOpen) {
			Action13_KitchenRightDoorCloseObj.SetActive (false);
			Action16_KitchenRightDoorOpenObj.SetActive (true);
		} else if(isKitchenCenterDoorOpen == false) {
			Action13_KitchenRightDoorCloseObj.SetActive (true);
			Action16_KitchenRightDoorOpenObj.SetActive (false);
		} 
	}

	//汎用アクション開始 必要に応じて、継承先で使って、PlayActionから呼んでください。
	public override void StartAction(params int[] param){

		// param[0] is the call index. When more values follow, param[1] is the selected item's
		// slot index and param[2] its item value. Callers must therefore pass one value or at
		// least three; exactly two makes the param[2] read throw.
		int callIndex = param[0];
		int? selItemIndex = null;
		int? selItemVal = null;

		//何かの組み合わせ選択用に値をおく

		if (param.Length > 1) {
			selItemIndex = param [1];
			selItemVal = param [2];
		}

		// With no selected item, the index is a plain tap. 1 to 4 open or close the cooler doors,
		// 5, 17 and 18 collect items 1, 2 and 4, and 11 to 16 open or close the kitchen doors. Any
		// other index does nothing.
		if (selItemVal == null) {
			
			if (callIndex == 1) {
				ChangeCoolerTopDoor(true);
				PlaySound.Play (CoolerDoorOpenSound);
			} else if (callIndex == 2) {
				ChangeCoolerBottomDoor(true);
				PlaySound.Play (CoolerDoorOpenSound);
			} else if (callIndex == 3) {
				ChangeCoolerTopDoor(false);
				PlaySound.Play (CoolerDoorCloseSound);
			} else if (callIndex == 4) {
				ChangeCoolerBottomDoor(false);
				PlaySound.Play (CoolerDoorCloseSound);

			} else if (callIndex == 5) {
				
				isTomatoGet = true;
				TomatoObj.SetActive(false);

				int getItemIndex = 1;

				ItemDialogManager.OpenDialog(getItemIndex);
				ItemsManager.SetItem (getItemIndex);
				PlaySound.Play (GetItemSound);

			} else if (callIndex == 11) {
				ChangeKitchenLeftDoor(true);
				PlaySound.Play (KitchenDoorOpenSound);
			} else if (callIndex == 12) {
				ChangeKitchenCenterDoor(true);
				PlaySound.Play (KitchenDoorOpenSound);
			} else if (callIndex == 13) {
				ChangeKitchenRightDoor(true);
				PlaySound.Play (KitchenDoorOpenSound);
			} else if (callIndex == 14) {
				ChangeKitchenLeftDoor(false);
				PlaySound.Play (KitchenDoorCloseSound);
			} else if (callIndex == 15) {
				ChangeKitchenCenterDoor(false);
				PlaySound.Play (KitchenDoorCloseSound);
			} else if (callIndex == 16) {
				ChangeKitchenRightDoor(false);
				PlaySound.Play (KitchenDoorCloseSound);
			} else if (callIndex == 17) {

				isCanfoodGet = true;
				CanfoodObj.SetActive (false);

				int getItemIndex = 2;

				ItemDialogManager.OpenDialog(getItemIndex);
				ItemsManager.SetItem (getItemIndex);
				PlaySound.Play (GetItemSound);

			} else if (callIndex == 18) {

				isCankiriGet = true;

				int getItemIndex = 4;

				CankiriObj.SetActive (false);

				ItemDialogManager.OpenDialog(getItemIndex);
				ItemsManager.SetItem (getItemIndex);
				PlaySound.Play (GetItemSound);

			}


		} else {
			// Combining uses two slots. The item in selectedViewItemIndex, recorded by
			// SetActionInView, is replaced by item 3 at the same x position. The slot given by
			// selItemIndex is slid out and removed. Both old objects are destroyed after the new
			// item is placed.
			if (callIndex == 21 && selItemVal == 4) {

				GameObject selItemObj = ItemsObj.transform.Find ("HaveItem" + selectedViewItemIndex).gameObject;
				GameObject destoryItemObj = ItemsObj.transform.Find ("HaveItem" + selItemIndex).gameObject;

				int getItemIndex = 3;

				int getViewitemIndex = ItemsManager.SetItem (getItemIndex, (int)selItemObj.transform.localPosition.x);		
				SlideLeftItem (destoryItemObj);
				OpenViewItem (getViewitemIndex, getItemIndex);
				Destroy(selItemObj);
				Destroy(destoryItemObj);

				PlaySound.Play (CanOpenSound);

			} else if (callIndex == 22 && selItemVal == 1) {

				// Touch is turned off because this placement ends the player's input. Item value 1
				// marks failure and value 3 marks success. Any other value with index 22 does
				// nothing.
				UtilTouch.isEnabled = false;

				DishSpRend.sprite = SpDishTomato;

				GameObject destoryItemObj = ItemsObj.transform.Find ("HaveItem" + selItemIndex).gameObject;
				SlideLeftItem (destoryItemObj);
				Destroy(destoryItemObj);

				//失敗フラグ
				isStageSuccess = false;
				// isStageSuccess is set before the sit starts. Update reads it once the girl's
				// SitPlease state has run three loops.
				StartCoroutine (COsitGirl (1f));

				PlaySound.Play(PutSound);

			} else if (callIndex == 22 && selItemVal == 3) {

				UtilTouch.isEnabled = false;

				DishSpRend.sprite = SpDishCanfood;

				GameObject destoryItemObj = ItemsObj.transform.Find ("HaveItem" + selItemIndex).gameObject;
				SlideLeftItem (destoryItemObj);
				Destroy(destoryItemObj);

				//成功フラグ
				isStageSuccess = true;
				StartCoroutine (COsitGirl (1f));

				PlaySound.Play(PutSound);

			}

		}

	}

	//アイテムを入れるところ用
	protected override void SetActionInView(int ItemIndex, int ItemVal){

		//一旦すべてのアクションインビュー非表示
		HideActionInView ();

		// Only item value 2 brings up the can-opening view. Every other value leaves all action
		// views hidden.
		if (ItemVal == 2) {
			
			ActionInView21_CanOpenObj.GetComponent<ActionInViewManager> ().SetPosition ();

		}

		// Recorded so a later StartAction with index 21 knows which slot holds the item to be
		// replaced.
		selectedViewItemIndex = ItemIndex;
	}

}
