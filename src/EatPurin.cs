/*
 * Runs one puzzle stage on top of StageManager. StartAction takes an action number, plus an
 * inventory slot and item value when an item is used, and dispatches to door toggles, item
 * pickups, item swaps or DOTween-driven scenes. SetStageIndividual must run before any action,
 * because it caches the Animators, colliders, renderers and sprites that every handler uses.
 * Flags, kibakoType and kickCount are shared across calls and decide which branch an action takes.
 * The spoon on the purin with the cat in "Cat@BackPo" leads to SuccessGameManager; a third chest
 * kick, or the spoon with the cat in "Cat@BackNobi", leads to FailedGameManager.
 */
using UnityEngine;
using DG.Tweening;

public class EatPurin : StageManager {
//attach
	//人物
	[SerializeField] private GameObject CatObj;
	/// <summary>
	/// Each AnimatorStateInfo field is refilled from layer 0 right before it is checked, so it only
	/// holds the state at the moment of that check.
	/// </summary>
	Animator CatAnimator;
	AnimatorStateInfo CatAnimatorStateInfo;
	[SerializeField] private GameObject GirlObj;
	Animator GirlAnimator;
	AnimatorStateInfo GirlAnimatorStateInfo;
	[SerializeField] private GameObject KickGirlObj;
	Animator KickGirlAnimator;
	AnimatorStateInfo KickGirlAnimatorStateInfo;
	[SerializeField] private GameObject TVScreenObj;
	Animator TVScreenAnimator;

	[SerializeField] private GameObject Action1_CoolerTopDoorCloseObj;
	[SerializeField] private GameObject Action2_CoolerBottomDoorCloseObj;
	[SerializeField] private GameObject Action3_CoolerTopDoorOpenObj;
	[SerializeField] private GameObject Action4_CoolerBottomDoorOpenObj;
	[SerializeField] private GameObject Action11_KitchenLeftDoorCloseObj;
	[SerializeField] private GameObject Action12_KitchenCenterDoorCloseObj;
	[SerializeField] private GameObject Action13_KitchenRightDoorCloseObj;
	[SerializeField] private GameObject Action14_KitchenLeftDoorOpenObj;
	[SerializeField] private GameObject Action15_KitchenCenterDoorOpenObj;
	[SerializeField] private GameObject Action16_KitchenRightDoorOpenObj;
	[SerializeField] private GameObject Action23_ChestDoorCloseAreaObj;
	[SerializeField] private GameObject Action24_ChestDoorOpenAreaObj;
	[SerializeField] private GameObject Action25_ChestKickAreaObj;
	[SerializeField] private GameObject Action27_KibakoPutAreaObj;
	[SerializeField] private GameObject Action40_OkomeBukuroObj;

	[SerializeField] private GameObject Action30_KibakoInKitchenObj;

	[SerializeField] private GameObject ActionInView50_SpoonAreaObj;
	[SerializeField] private GameObject ActionInView60_KibakoRotateAreaObj;
	[SerializeField] private GameObject ActionInView70_KibakoOkomeAreaObj;
	[SerializeField] private GameObject ActionInView80_FukuroOkomeAreaObj;

	[SerializeField] private GameObject LongChestObj;
	[SerializeField] private GameObject PurinObj;
	[SerializeField] private GameObject Action18_Rimocon_Obj;
	[SerializeField] private GameObject Kemuri1Obj;
	SpriteRenderer SpRendKemuri1;
	[SerializeField] private GameObject Kemuri2Obj;
	SpriteRenderer SpRendKemuri2;
	SpriteRenderer SpRendKickGirl;
	SpriteRenderer SpRendLongChest;
	SpriteRenderer SpRendKibakoPutArea;

	BoxCollider2D Action13_KitchenRightDoorCloseColl;
	BoxCollider2D Action16_KitchenRightDoorOpenColl;
	BoxCollider2D Action23_ChestCloseColl;
	BoxCollider2D Action24_ChestOpenColl;
	BoxCollider2D RimoconColl;

	Sprite SpLongChestOpen;
	Sprite SpLongChestClose;
	Sprite SpKibakoOmote;
	Sprite SpKibakoUra;
	Sprite SpKibakoOmoteOkome;

	/// <summary>
	/// Read by ChangeKitchenRightDoor so the right door's closed sprite is not restored while the
	/// center door is open.
	/// </summary>
	bool isKitchenCenterDoorOpen = false;
	/// <summary>
	/// Once set, reopening the cooler's bottom door no longer shows PurinObj.
	/// </summary>
	bool isPurinGet = false;
	bool isKibakoGet = false;
	/// <summary>
	/// Set when item 2 is placed on action 22; the spoon branch of action 22 does nothing until
	/// this is true.
	/// </summary>
	bool isOnPurin = false;
	/// <summary>
	/// Decides whether the item put back by action 70 is value 5 or value 6.
	/// </summary>
	bool isSpoonGet = false;
	bool isRimoconGet = false;
	string kibakoType = "non";//"omote"/"omote_okome"/"ura"/"non"
	/// <summary>
	/// Counts finished short kicks. Kick uses it as an index into rimoconKickPosX, and action 18
	/// only works when it is exactly 2.
	/// </summary>
	int kickCount = 0;
	/// <summary>
	/// Remote x position after the first kick (index 0, 2.2) and after the second kick (index 1,
	/// 1.8).
	/// </summary>
	float[] rimoconKickPosX = new float[]{2.2f, 1.8f};
	Vector3 girlSenoboPos = new Vector3(1.12f, 1.33f, 0f);

	/// <summary>
	/// Values written to each Animator's "type" integer; the controllers' transitions must use the
	/// same numbers.
	/// </summary>
	const int GIRL_IDLE = 0;
	const int GIRL_ON_PURIN = 1;
	const int GIRL_TABLE_CRASH_01 = 2;
	const int GIRL_TABLE_CRASH_02 = 3;
	const int GIRL_EAT_PURIN = 4;
	const int GIRL_TABLE_ONLY = 10;
	const int GIRL_TABLE_ON_PURIN = 11;
	const int KICKGIRL_IDLE = 0;
	const int KICKGIRL_KICK = 1;
	const int KICKGIRL_SENOBI = 2;
	const int KICKGIRL_SHITAJIKI = 3;
	const int CAT_IDLE = 0;
	const int CAT_NOBI = 1;
	const int CAT_NOBI_PECHIPECHI = 2;
	const int CAT_RUN_TO_LEFT = 3;
	const int CAT_RUN_TO_RIGHT = 4;
	const int CAT_PO = 5;
	const int TV_IDLE = 0;
	const int TV_BLACK_CAT = 1;

	//SE
	[SerializeField] private AudioClip CoolerDoorOpenSound;
	[SerializeField] private AudioClip CoolerDoorCloseSound;
	[SerializeField] private AudioClip KitchenDoorOpenSound;
	[SerializeField] private AudioClip KitchenDoorCloseSound;
	[SerializeField] private AudioClip LockerOpenSound;
	[SerializeField] private AudioClip LockerCloseSound;
	[SerializeField] private AudioClip LockerKickSound;
	[SerializeField] private AudioClip RiceSound;
	[SerializeField] private AudioClip PutSound;
	[SerializeField] private AudioClip ShaSound;
	[SerializeField] private AudioClip TVSwitchSound;
	[SerializeField] private AudioClip RotateSound;
	[SerializeField] private AudioClip DoshaSound;
	[SerializeField] private AudioClip NyaaSound;
	[SerializeField] private AudioClip CatJumpSound;
	[SerializeField] private AudioClip BechaSound;
	[SerializeField] private AudioClip GirlEatPurinSound;

	protected override void Awake(){
		base.Awake();
	}

	/// <summary>
	/// Puts the two smoke sprites either side of a point and lets them drift apart. For refX 0.02
	/// and refY 0.12 they start at (-0.48, 1.52) and (0.52, 1.52) and move to (-0.78, 2.02) and
	/// (0.82, 2.02) over 0.5 s. Each move target is computed after the new start position is set.
	/// When the fade to alpha 1 finishes, alpha drops straight back to 0, so the smoke only shows
	/// during the tween.
	/// </summary>
	void ViewKemuri(float refX, float refY){
		Kemuri1Obj.transform.localPosition = new Vector3(refX - 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
		Kemuri2Obj.transform.localPosition = new Vector3(refX + 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
		Kemuri1Obj.transform.DOLocalMove(new Vector3(Kemuri1Obj.transform.localPosition.x - 0.3f, Kemuri1Obj.transform.localPosition.y + 0.5f, Kemuri1Obj.transform.localPosition.z), 0.5f);
		Kemuri2Obj.transform.DOLocalMove(new Vector3(Kemuri2Obj.transform.localPosition.x + 0.3f, Kemuri2Obj.transform.localPosition.y + 0.5f, Kemuri2Obj.transform.localPosition.z), 0.5f);
		SpRendKemuri1.DOFade(1f, 0.5f).OnComplete(() => { SpRendKemuri1.color = new Color(1f, 1f, 1f, 0f); });
		SpRendKemuri2.DOFade(1f, 0.5f).OnComplete(() => { SpRendKemuri2.color = new Color(1f, 1f, 1f, 0f); });
	}

	// Use this for initialization
	void Start(){}
	
	// Update is called once per frame
	void Update(){
		// Stops per-frame work once a result has set isUpdateStop, or while time is slowed or
		// paused. Nothing runs after this check yet.
		if(isUpdateStop || Time.timeScale < 1f) return;
	}

	/// <summary>
	/// Sets the stage width and hint button position, calls the base setup, then caches the
	/// components and sprites that the action handlers use.
	/// </summary>
	protected override void SetStageIndividual(){
		stageWidth = 14.4f;
		HintManager.SetHintContentButtonPos(3);
		base.SetStageIndividual();

		CatAnimator = CatObj.GetComponent<Animator>();
		GirlAnimator = GirlObj.GetComponent<Animator>();
		KickGirlAnimator = KickGirlObj.GetComponent<Animator>();
		TVScreenAnimator = TVScreenObj.GetComponent<Animator>();

		Action13_KitchenRightDoorCloseColl = Action13_KitchenRightDoorCloseObj.GetComponent<BoxCollider2D>();
		Action16_KitchenRightDoorOpenColl = Action16_KitchenRightDoorOpenObj.GetComponent<BoxCollider2D>();

		SpRendKickGirl = KickGirlObj.GetComponent<SpriteRenderer>();
		SpRendLongChest = LongChestObj.GetComponent<SpriteRenderer>();
		SpRendKibakoPutArea = Action27_KibakoPutAreaObj.GetComponent<SpriteRenderer>();
		Action23_ChestCloseColl = Action23_ChestDoorCloseAreaObj.GetComponent<BoxCollider2D>();
		Action24_ChestOpenColl = Action24_ChestDoorOpenAreaObj.GetComponent<BoxCollider2D>();
		RimoconColl = Action18_Rimocon_Obj.GetComponent<BoxCollider2D>();
		SpRendKemuri1 = Kemuri1Obj.GetComponent<SpriteRenderer>();
		SpRendKemuri2 = Kemuri2Obj.GetComponent<SpriteRenderer>();
		SpLongChestOpen = Resources.Load<Sprite>("Stage/_General/LongChest_Open");
		SpLongChestClose = Resources.Load<Sprite>("Stage/_General/LongChest_Close");
		// The Kibako sprites are loaded from this stage's own folder under stageName; the chest
		// sprites are shared from _General.
		SpKibakoOmote = Resources.Load<Sprite>("Stage/"+stageName+"/Kibako_Omote");
		SpKibakoUra = Resources.Load<Sprite>("Stage/"+stageName+"/Kibako_Ura");
		SpKibakoOmoteOkome = Resources.Load<Sprite>("Stage/"+stageName+"/Kibako_Omote_Okome");
	}

	protected override void SetStageIndividualMissionAfter(){}

	void ChangeCoolerTopDoor(bool isOpen){
		if(isOpen){
			Action1_CoolerTopDoorCloseObj.SetActive(false);
			Action3_CoolerTopDoorOpenObj.SetActive(true);
		}else{
			Action1_CoolerTopDoorCloseObj.SetActive(true);
			Action3_CoolerTopDoorOpenObj.SetActive(false);
		}
	}

	/// <summary>
	/// Opening the door shows the purin only if it has not been taken yet. Closing the door always
	/// hides it.
	/// </summary>
	void ChangeCoolerBottomDoor(bool isOpen){
		if(isOpen){
			Action2_CoolerBottomDoorCloseObj.SetActive(false);
			Action4_CoolerBottomDoorOpenObj.SetActive(true);
			if(isPurinGet){
				PurinObj.SetActive(false);
			}else{
				PurinObj.SetActive(true);
			}
		}else{
			Action2_CoolerBottomDoorCloseObj.SetActive(true);
			Action4_CoolerBottomDoorOpenObj.SetActive(false);
			PurinObj.SetActive(false);
		}
	}

	void ChangeKitchenLeftDoor(bool isOpen){
		if(isOpen){
			Action11_KitchenLeftDoorCloseObj.SetActive(false);
			Action14_KitchenLeftDoorOpenObj.SetActive(true);
		}else{
			Action11_KitchenLeftDoorCloseObj.SetActive(true);
			Action14_KitchenLeftDoorOpenObj.SetActive(false);
		}
	}

	/// <summary>
	/// While the center door is open, both right-door colliders are turned off, so the right door
	/// can't be tapped. The kibako appears inside only if it has not been taken yet.
	/// </summary>
	void ChangeKitchenCenterDoor(bool isOpen){
		isKitchenCenterDoorOpen = isOpen;
		if(isOpen){
			Action12_KitchenCenterDoorCloseObj.SetActive(false);
			Action15_KitchenCenterDoorOpenObj.SetActive(true);
			Action13_KitchenRightDoorCloseColl.enabled = false;
			Action16_KitchenRightDoorOpenColl.enabled = false;

			if(isKibakoGet){
				Action30_KibakoInKitchenObj.SetActive(false);
			}else{
				Action30_KibakoInKitchenObj.SetActive(true);
			}
		}else{
			Action12_KitchenCenterDoorCloseObj.SetActive(true);
			Action15_KitchenCenterDoorOpenObj.SetActive(false);
			Action13_KitchenRightDoorCloseColl.enabled = true;
			Action16_KitchenRightDoorOpenColl.enabled = true;

			Action30_KibakoInKitchenObj.SetActive(false);
		}
	}

	/// <summary>
	/// A close request is ignored while the center door is open. In that case the right door keeps
	/// whatever sprite it had.
	/// </summary>
	void ChangeKitchenRightDoor(bool isOpen){
		if(isOpen){
			Action13_KitchenRightDoorCloseObj.SetActive(false);
			Action16_KitchenRightDoorOpenObj.SetActive(true);
		}else if(!isKitchenCenterDoorOpen){
			Action13_KitchenRightDoorCloseObj.SetActive(true);
			Action16_KitchenRightDoorOpenObj.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing once a kibako is placed in the put area (kibakoType not "non") or once the
	/// remote has been taken. Kicks 0 and 1 shake the chest and move the remote. The kick made when
	/// kickCount is 2 knocks the chest down and fails the stage.
	/// </summary>
	void Kick(){
		if(kibakoType == "non" && !isRimoconGet){
			// Touch is turned off for the 0.6 s shake and turned back on in OnComplete. The girl's
			// prior animation type is saved and restored afterwards.
			if(kickCount == 0 || kickCount == 1){
				UtilTouch.isEnabled = false;
				int girlAnimType = GIRL_IDLE;
				GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo(0);
				if(GirlAnimatorStateInfo.IsName("Girl@ItadakiOnPurin")){
					girlAnimType = GIRL_ON_PURIN;
					GirlAnimator.SetInteger("type", GIRL_TABLE_ON_PURIN);
				}else{
					GirlAnimator.SetInteger("type", GIRL_TABLE_ONLY);
				}
				KickGirlAnimator.SetInteger("type", KICKGIRL_KICK);
				SpRendKickGirl.enabled = true;
				int count = 1;
				// Six Yoyo steps of 0.1 s give three out-and-back pushes. The step callback plays
				// a kick sound on the odd steps 1, 3 and 5.
				LongChestObj.transform.DOLocalMoveX(2.6f, 0.1f).SetLoops(6, LoopType.Yoyo);
				Action18_Rimocon_Obj.transform.DOLocalMoveX(Action18_Rimocon_Obj.transform.localPosition.x + 0.1f, 0.1f)
									.SetLoops(6, LoopType.Yoyo);
				KickGirlObj.transform.DOLocalMoveX(0.7f, 0.1f).SetLoops(6, LoopType.Yoyo)
									.OnStepComplete(() => {
										if(count % 2 == 1) PlaySound.Play(LockerKickSound);
										++count;
									})
									.OnComplete(() => {
										KickGirlAnimator.SetInteger("type", KICKGIRL_IDLE);
										SpRendKickGirl.enabled = false;
										GirlAnimator.SetInteger("type", girlAnimType);
										// kickCount is read when the tween ends, before it is
										// incremented. The first kick leaves the remote at 2.2 and
										// the second at 1.8.
										Action18_Rimocon_Obj.transform.localPosition = new Vector3(rimoconKickPosX[kickCount], Action18_Rimocon_Obj.transform.localPosition.y, Action18_Rimocon_Obj.transform.localPosition.z);
										++kickCount;
										UtilTouch.isEnabled = true;
									});
			}else if(kickCount <= 2){
				UtilTouch.isEnabled = false;
				GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo(0);
				if(GirlAnimatorStateInfo.IsName("Girl@ItadakiOnPurin")){
					GirlAnimator.SetInteger("type", GIRL_TABLE_ON_PURIN);
				}else{
					GirlAnimator.SetInteger("type", GIRL_TABLE_ONLY);
				}
				KickGirlAnimator.SetInteger("type", KICKGIRL_KICK);
				SpRendKickGirl.enabled = true;
				int count = 1;
				// Ten Yoyo steps: five out-and-back pushes and five kick sounds, longer than the
				// earlier kicks.
				LongChestObj.transform.DOLocalMoveX(2.6f, 0.1f).SetLoops(10, LoopType.Yoyo);
				Action18_Rimocon_Obj.transform.DOLocalMoveX(Action18_Rimocon_Obj.transform.localPosition.x + 0.1f, 0.1f)
									.SetLoops(10, LoopType.Yoyo);
				KickGirlObj.transform.DOLocalMoveX(0.7f, 0.1f).SetLoops(10, LoopType.Yoyo)
									.OnStepComplete(() => {
										if(count % 2 == 1) PlaySound.Play(LockerKickSound);
										++count;
									})
									.OnComplete(() => {
										// The chest and remote are hidden and the kick girl is
										// shown lying at (1.02, 0.12), with smoke centered 1 unit
										// to her left. Touch stays disabled, and the failure fires
										// 1.6 s later.
										LongChestObj.SetActive(false);
										KickGirlAnimator.SetInteger("type", KICKGIRL_SHITAJIKI);
										KickGirlObj.transform.localPosition = new Vector3(1.02f, 0.12f, KickGirlObj.transform.localPosition.z);
										Action18_Rimocon_Obj.SetActive(false);
										ViewKemuri(KickGirlObj.transform.localPosition.x-1f, KickGirlObj.transform.localPosition.y);
										DOTween.Sequence().AppendInterval(1.6f)
													.AppendCallback(() => {
														FailedGameManager.DoFailed(1);
													});
										PlaySound.Play(DoshaSound);
									});
			}
		}
	}

	/// <summary>
	/// param[0] is the action number. A three-element call adds the inventory slot index and item
	/// value of the item being used. Without those, the first branch handles plain taps; with them,
	/// the second branch matches action and item pairs, and any pair not listed is ignored.
	/// </summary>
	public override void StartAction(params int[] param){
		int type = param[0];
		int? usedItemIndex = null;
		int? usedItemVal = null;
		if(1 < param.Length){
			usedItemIndex = param[1];
			usedItemVal = param[2];
		}

		if(usedItemVal == null){
			if(type == 1){
				ChangeCoolerTopDoor(true);
				PlaySound.Play(CoolerDoorOpenSound);
			}else if(type == 2){
				ChangeCoolerBottomDoor(true);
				PlaySound.Play(CoolerDoorOpenSound);
			}else if(type == 3){
				ChangeCoolerTopDoor(false);
				PlaySound.Play(CoolerDoorCloseSound);
			}else if(type == 4){
				ChangeCoolerBottomDoor(false);
				PlaySound.Play(CoolerDoorCloseSound);
			}else if(type == 5){
				// Gives item 2 and marks it taken, so ChangeCoolerBottomDoor hides it from now on.
				isPurinGet = true;
				PurinObj.SetActive(false);
				int ItemVal = 2;
				ItemDialogManager.OpenDialog(ItemVal);
				ItemsManager.SetItem(ItemVal);
				PlaySound.Play(GetItemSound);
			}else if(type == 11){
				ChangeKitchenLeftDoor(true);
				PlaySound.Play(KitchenDoorOpenSound);
			}else if(type == 12){
				ChangeKitchenCenterDoor(true);
				PlaySound.Play(KitchenDoorOpenSound);
			}else if(type == 13){
				ChangeKitchenRightDoor(true);
				PlaySound.Play(KitchenDoorOpenSound);
			}else if(type == 14){
				ChangeKitchenLeftDoor(false);
				PlaySound.Play(KitchenDoorCloseSound);
			}else if(type == 15){
				ChangeKitchenCenterDoor(false);
				PlaySound.Play(KitchenDoorCloseSound);
			}else if(type == 16){
				ChangeKitchenRightDoor(false);
				PlaySound.Play(KitchenDoorCloseSound);
			}else if(type == 23){
				// Opening turns on only the close area's collider and closing turns on only the
				// open area's collider, so exactly one of them takes taps.
				Action23_ChestCloseColl.enabled = false;
				Action24_ChestOpenColl.enabled = true;
				SpRendLongChest.sprite = SpLongChestOpen;
				PlaySound.Play(LockerOpenSound);
			}else if(type == 24){
				Action23_ChestCloseColl.enabled = true;
				Action24_ChestOpenColl.enabled = false;
				SpRendLongChest.sprite = SpLongChestClose;
				PlaySound.Play(LockerCloseSound);
			}else if(type == 60 || type == 70){
				GameObject item1 = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				HaveItem item1HaveItem = item1.GetComponent<HaveItem>();
				int kibakoVal = 7;
				if(item1HaveItem.ItemVal == 7) kibakoVal = 9;

				// The new item goes at the old item's x position. The returned slot index is then
				// opened in the view in place of the destroyed object.
				int freeItemIndex = ItemsManager.SetItem(kibakoVal, (int)item1.transform.localPosition.x);
				Destroy(item1);
				OpenViewItem(freeItemIndex, kibakoVal);
				PlaySound.Play(RotateSound);
			}else if(type == 50){
				isSpoonGet = true;
				int spoonVal = 1;
				ItemsManager.SetItem(spoonVal);
				int itemVal = 6;
				GameObject item = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				int freeItemIndex = ItemsManager.SetItem(itemVal, (int)item.transform.localPosition.x);
				OpenViewItem(freeItemIndex, itemVal);
				ItemDialogManager.OpenDialog(spoonVal);
				Destroy(item);
				PlaySound.Play(GetItemSound);
			}else if(type == 18){
				// Only works after two short kicks have moved the remote to 1.8. The girl stands
				// at girlSenoboPos for 1 s, then the remote (item 3) is given and hidden in the
				// scene.
				if(kickCount == 2){
					UtilTouch.isEnabled = false;
					int girlAnimType = GIRL_IDLE;
					GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo(0);
					if(GirlAnimatorStateInfo.IsName("Girl@ItadakiOnPurin")){
						girlAnimType = GIRL_ON_PURIN;
						GirlAnimator.SetInteger("type", GIRL_TABLE_ON_PURIN);
					}else{
						GirlAnimator.SetInteger("type", GIRL_TABLE_ONLY);
					}
					KickGirlObj.transform.localPosition = girlSenoboPos;
					KickGirlAnimator.SetInteger("type", KICKGIRL_SENOBI);
					SpRendKickGirl.enabled = true;
					DOTween.Sequence().AppendInterval(1f)
								.AppendCallback(() => {
									isRimoconGet = true;
									SpRendKickGirl.enabled = false;
									GirlAnimator.SetInteger("type", girlAnimType);
									int rimoconVal = 3;
									Action18_Rimocon_Obj.SetActive(false);
									ItemDialogManager.OpenDialog(rimoconVal);
									ItemsManager.SetItem(rimoconVal);
									PlaySound.Play(GetItemSound);
								});
				}
			}else if(type == 25){
				// The kick area calls Kick directly. Kick itself checks kibakoType, isRimoconGet
				// and kickCount.
				Kick();
			}else if(type == 40){
				Action40_OkomeBukuroObj.SetActive(false);
				int okomeVal = 4;
				ItemDialogManager.OpenDialog(okomeVal);
				ItemsManager.SetItem(okomeVal);
				PlaySound.Play(GetItemSound);
			}else if(type == 30){
				isKibakoGet = true;
				Action30_KibakoInKitchenObj.SetActive(false);
				int kibakoVal = 7;
				ItemDialogManager.OpenDialog(kibakoVal);
				ItemsManager.SetItem(kibakoVal);
				PlaySound.Play(GetItemSound);
			}else if(type == 27){
				// When a kibako is placed, a tap picks it up. The item value matching its state
				// (7, 8 or 9) is returned, kibakoType is reset and the remote collider is turned
				// off. With nothing placed, the tap kicks instead.
				if(kibakoType == "omote"){//kibako omote
					kibakoType = "non";
					SpRendKibakoPutArea.enabled = false;
					RimoconColl.enabled = false;
					ItemsManager.SetItem(7);
					PlaySound.Play(ShaSound);
				}else if(kibakoType == "omote_okome"){//kibako omote_okome
					kibakoType = "non";
					SpRendKibakoPutArea.enabled = false;
					RimoconColl.enabled = false;
					ItemsManager.SetItem(8);
					PlaySound.Play(ShaSound);
				}else if(kibakoType == "ura"){//kibako ura
					kibakoType = "non";
					SpRendKibakoPutArea.enabled = false;
					RimoconColl.enabled = false;
					ItemsManager.SetItem(9);
					PlaySound.Play(ShaSound);
				}else{
					Kick();
				}
			}
		}else{
			// Placing the purin (item 2) removes it from the inventory and sets isOnPurin. Unless
			// the cat is in "Cat@BackPo", the cat is shifted by (+0.13, +0.31) and set to
			// CAT_NOBI.
			if(type == 22 && usedItemVal == 2){
				isOnPurin = true;
				GameObject item1 = ItemsObj.transform.Find("HaveItem"+usedItemIndex).gameObject;
				SlideLeftItem(item1);
				Destroy(item1);
				GirlAnimator.SetInteger("type", GIRL_ON_PURIN);
				CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo(0);
				if(!CatAnimatorStateInfo.IsName("Cat@BackPo")){
					CatObj.transform.localPosition = new Vector3(CatObj.transform.localPosition.x + 0.13f, CatObj.transform.localPosition.y + 0.31f, CatObj.transform.localPosition.z);
					CatAnimator.SetInteger("type", CAT_NOBI);
				}
				PlaySound.Play(PutSound);
			}else if(type == 22 && usedItemVal == 1 && isOnPurin){
				CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo(0);
				// Failure path. The cat walks +1 over 2.5 s, jumps (+1.4, +1) in 0.2 s, waits 1 s,
				// drops by (-1, -1.5), runs 10 units left over 2 s, and then the stage fails.
				if(CatAnimatorStateInfo.IsName("Cat@BackNobi")){
					UtilTouch.isEnabled = false;
					GameObject item1 = ItemsObj.transform.Find("HaveItem"+usedItemIndex).gameObject;
					SlideLeftItem(item1);
					Destroy(item1);
					GirlAnimator.SetInteger("type", GIRL_TABLE_CRASH_01);
					CatAnimator.SetInteger("type", CAT_NOBI_PECHIPECHI);
					CatObj.transform.DOLocalMoveX(CatObj.transform.localPosition.x + 1f, 2.5f)
									.OnStart(() => {

									})
									.OnComplete(() => {
										CatObj.transform.DOLocalJump(new Vector3(CatObj.transform.localPosition.x + 1.4f, CatObj.transform.localPosition.y + 1f, CatObj.transform.localPosition.z), 0.8f, 1, 0.2f)
														.SetEase(Ease.Linear)
														.OnComplete(() => {
															DOTween.Sequence().AppendInterval(1f)
																		.AppendCallback(() => {
																			GirlAnimator.SetInteger("type", GIRL_TABLE_CRASH_02);
																			CatAnimator.SetInteger("type", CAT_RUN_TO_LEFT);
																			CatObj.transform.localPosition = new Vector3(CatObj.transform.localPosition.x - 1f, CatObj.transform.localPosition.y - 1.5f, CatObj.transform.localPosition.z);
																			CatObj.transform.DOLocalMoveX(CatObj.transform.localPosition.x - 10f, 2f)
																							.OnComplete(() => {
																								isUpdateStop = true;
																								FailedGameManager.DoFailed(1);
																							});
																			PlaySound.Play(BechaSound);
																		});
														});
										PlaySound.Play(CatJumpSound);
									});
					PlaySound.Play(NyaaSound);
				}else if(CatAnimatorStateInfo.IsName("Cat@BackPo")){
					UtilTouch.isEnabled = false;
					GameObject item1 = ItemsObj.transform.Find("HaveItem"+usedItemIndex).gameObject;
					SlideLeftItem(item1);
					Destroy(item1);
					GirlAnimator.SetInteger("type", GIRL_EAT_PURIN);
					DOTween.Sequence().AppendInterval(2f)
								.AppendCallback(() => {
									isUpdateStop = true;
									SuccessGameManager.DoSuccess(2);
								});
					PlaySound.Play(GirlEatPurinSound);
				}
			}else if(type == 19 && usedItemVal == 3){
				UtilTouch.isEnabled = false;
				GameObject item1 = ItemsObj.transform.Find("HaveItem"+usedItemIndex).gameObject;
				SlideLeftItem(item1);
				Destroy(item1);
				TVScreenAnimator.SetInteger("type", TV_BLACK_CAT);
				CatAnimator.SetInteger("type", CAT_RUN_TO_RIGHT);
				CatObj.transform.DOLocalMove(new Vector3(TVScreenObj.transform.localPosition.x - 1.4f, TVScreenObj.transform.localPosition.y - 3f, CatObj.transform.localPosition.z), 3f)
								.OnComplete(() => {
									CatAnimator.SetInteger("type", CAT_PO);
									UtilTouch.isEnabled = true;
								});
				PlaySound.Play(TVSwitchSound);
			}else if(type == 70 && usedItemVal == 4){
				GameObject item1 = ItemsObj.transform.Find("HaveItem"+usedItemIndex).gameObject;
				int potFukuroSetVal = 5;
				// Item 4 used on the viewed kibako. The used item is replaced in place by 6 if the
				// spoon was already taken, otherwise by 5. The viewed item becomes 8 and is
				// reopened.
				if(isSpoonGet) potFukuroSetVal = 6;
				ItemsManager.SetItem(potFukuroSetVal, (int)item1.transform.localPosition.x);
				Destroy(item1);
				GameObject item2 = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				int potOkomeVal = 8;
				int freeItemIndex = ItemsManager.SetItem(potOkomeVal, (int)item2.transform.localPosition.x);
				Destroy(item2);
				OpenViewItem(freeItemIndex, potOkomeVal);
				PlaySound.Play(RiceSound);
			}else if((type == 50 || type == 80) && usedItemVal == 8){
				GameObject item1 = ItemsObj.transform.Find("HaveItem"+usedItemIndex).gameObject;
				ItemsManager.SetItem(7, (int)item1.transform.localPosition.x);
				Destroy(item1);
				GameObject item2 = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				int potOkomeUraSetVal = 4;
				int freeItemIndex = ItemsManager.SetItem(potOkomeUraSetVal, (int)item2.transform.localPosition.x);
				Destroy(item2);
				OpenViewItem(freeItemIndex, potOkomeUraSetVal);
				PlaySound.Play(RiceSound);
			}else if(type == 27 && (usedItemVal == 7 || usedItemVal == 8 || usedItemVal == 9)){
				GameObject item1 = ItemsObj.transform.Find("HaveItem"+usedItemIndex).gameObject;
				SlideLeftItem(item1);
				Destroy(item1);
				if(usedItemVal == 7){
					kibakoType = "omote";
					SpRendKibakoPutArea.sprite = SpKibakoOmote;
					SpRendKibakoPutArea.enabled = true;
					PlaySound.Play(PutSound);
				}else if(usedItemVal == 8){
					kibakoType = "omote_okome";
					SpRendKibakoPutArea.sprite = SpKibakoOmoteOkome;
					SpRendKibakoPutArea.enabled = true;
					PlaySound.Play(PutSound);
				}else if(usedItemVal == 9){
					kibakoType = "ura";
					SpRendKibakoPutArea.sprite = SpKibakoUra;
					SpRendKibakoPutArea.enabled = true;
					if(!isRimoconGet) RimoconColl.enabled = true;
					PlaySound.Play(PutSound);
				}
			}
		}

	}

	/// <summary>
	/// Clears the in-view action areas, then positions the ones that the viewed item value allows:
	/// 7 gets rotate and okome, 9 gets rotate only, 5 gets spoon and bag, 6 gets bag only. Any
	/// other value shows none.
	/// </summary>
	protected override void SetActionInView(int ItemIndex, int ItemVal){
		HideActionInView();

		switch(ItemVal){
			case 7:
				ActionInView60_KibakoRotateAreaObj.GetComponent<ActionInViewManager>().SetPosition();
				ActionInView70_KibakoOkomeAreaObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 9:
				ActionInView60_KibakoRotateAreaObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 5:
				ActionInView50_SpoonAreaObj.GetComponent<ActionInViewManager>().SetPosition();
				ActionInView80_FukuroOkomeAreaObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 6:
				ActionInView80_FukuroOkomeAreaObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
		}
		// Remembered so that actions 50, 60, 70 and 80 can find the viewed item's inventory object
		// by "HaveItem" plus this index.
		selectedViewItemIndex = ItemIndex;
	}

}
