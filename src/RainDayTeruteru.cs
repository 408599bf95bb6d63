/*
 * Runs one puzzle stage that reacts to numbered actions. StartAction receives an action number,
 * and sometimes also an inventory slot index and an item value. It then toggles scene objects,
 * grants or merges inventory items, starts DOTween animations and plays sounds. Window, drawer and
 * tissue progress live in fields that the branches and tween callbacks read and write. Actions
 * that animate turn UtilTouch off first, and the window tween callbacks turn it back on.
 * SetActionInView decides which drop areas appear for the item being viewed and records that
 * item's slot, which the later combine branches look up.
 */
using UnityEngine;
using UnityEngine.UI;


using DG.Tweening;

public class RainDayTeruteru : StageManager {

	// game object
	[SerializeField] private GameObject GirlObj;
	private Animator GirlAnimator;
	private AnimatorStateInfo GirlAnimatorStateInfo;
	[SerializeField] private GameObject CatObj;
	private Animator CatAnimator;
	private AnimatorStateInfo CatAnimatorStateInfo;
	[SerializeField] private GameObject TeruteruLeftObj;
	[SerializeField] private GameObject TeruteruRightObj;
	[SerializeField] private GameObject Action1_WindowLeftObj;
	[SerializeField] private GameObject Action2_WindowRightObj;
	[SerializeField] private GameObject Action11_CurtainLeftCloseObj;
	[SerializeField] private GameObject Action12_CurtainRightCloseObj;
	[SerializeField] private GameObject Action13_CurtainLeftOpenObj;
	[SerializeField] private GameObject Action14_CurtainRightOpenObj;
	[SerializeField] private GameObject Action15_TeruteruLeftObj;
	[SerializeField] private GameObject Action16_TeruteruRightObj;
	[SerializeField] private GameObject Action23_ChestTopCloseObj;
	[SerializeField] private GameObject Action24_ChestCenterCloseObj;
	[SerializeField] private GameObject Action25_ChestBottomCloseObj;
	[SerializeField] private GameObject Action26_ChestTopOpenObj;
	[SerializeField] private GameObject Action27_ChestCenterOpenObj;
	[SerializeField] private GameObject Action28_ChestBottomOpenObj;
	[SerializeField] private GameObject Action29_ChestBottomOpenKuchibeniObj;
	[SerializeField] private GameObject Action30_KuchibeniObj;
	[SerializeField] private GameObject CurtainLeftObj;
	/// <summary>
	/// The curtain renderers swap between the open and close sprites loaded in SetStageIndividual
	/// whenever actions 11–14 run.
	/// </summary>
	private SpriteRenderer SpRendCurtainLeft;
	private Sprite SpCurtainLeftClose;
	private Sprite SpCurtainLeftOpen;
	[SerializeField] private GameObject CurtainRightObj;
	private SpriteRenderer SpRendCurtainRight;
	private Sprite SpCurtainRightClose;
	private Sprite SpCurtainRightOpen;
	[SerializeField] private GameObject Action40_Bag_Obj;
	[SerializeField] private GameObject KasaObj;
	[SerializeField] private GameObject TissueBoxObj;
	/// <summary>
	/// This collider is disabled after the fifth tissue pull, along with the TISSUE_KARA animator
	/// state.
	/// </summary>
	private BoxCollider2D TissueBoxColl;
	private Animator TissueBoxAnimator;
	[SerializeField] private GameObject ActionInView61_TissueObj;
	[SerializeField] private GameObject ActionInView62_TissueObj;
	[SerializeField] private GameObject ActionInView63_TeruteruObj;
	[SerializeField] private GameObject SunObj;
	[SerializeField] private GameObject RainObj;
	private SpriteRenderer SpRendRain;
	/// <summary>
	/// These four in-view areas are positioned only by SetActionInView, and by action 35 for the
	/// close area.
	/// </summary>
	[SerializeField] private GameObject ActionInView35_BagOpenArea_Obj;
	[SerializeField] private GameObject ActionInView36_BagCloseArea_Obj;
	[SerializeField] private GameObject ActionInView38_KeyHolderArea_Obj;
	[SerializeField] private GameObject ActionInView39_HimoArea_Obj;

	// def pos
	private Vector2 defWindowLeftPos;
	private Vector2 defWindowRightPos;

	// other
	private bool isKuchibeniGet;
	/// <summary>
	/// Counts accepted taps on the tissue box. It is incremented at tap time, so the callback for
	/// the fifth pull sees 5.
	/// </summary>
	private int tissueCount;
	/// <summary>
	/// Captured in SetStageIndividual. Action 70 moves both characters 5 units left of these x
	/// values and then back to them.
	/// </summary>
	private Vector3 girlDefPos;
	private Vector3 catDefPos;

	/// <summary>
	/// True while each window sits at its own starting position. The flag flips only in the tween's
	/// OnComplete, so during the 0.4 s slide it still holds the old value.
	/// </summary>
	private bool isLeftWindowDefPos = true;
	private bool isRightWindowDefPos = true;
	/// <summary>
	/// Duration in seconds of each window slide.
	/// </summary>
	private float windowSpeed = 0.4f;

	// girl animator param
	private const int GIRL_IDLE = 0;
	private const int GIRL_KASA = 1;
	private const int GIRL_ZUBUNURE = 2;
	private const int GIRL_YATTA = 10;
	// cat animator param
	private const int CAT_IDLE = 0;
	private const int CAT_WALK = 1;
	private const int CAT_ZUBUNURE = 2;
	private const int CAT_YATTA = 10;
	// tissue animator param
	private const int TISSUE_IDLE = 0;
	private const int TISSUE_NUKU = 1;
	private const int TISSUE_SUPO = 2;
	private const int TISSUE_KARA = 3;

	[SerializeField] private AudioClip CertainOpenSound;
	[SerializeField] private AudioClip CertainCloseSound;
	[SerializeField] private AudioClip WindowSound;
	[SerializeField] private AudioClip TissueSound;
	[SerializeField] private AudioClip ChestOpenSound;
	[SerializeField] private AudioClip ChestCloseSound;
	[SerializeField] private AudioClip GetKeyHolderSound;
	[SerializeField] private AudioClip TeruteruKyuSound;
	[SerializeField] private AudioClip KuchibeniPaintSound;
	[SerializeField] private AudioClip PutSound;
	[SerializeField] private AudioClip BagOpenSound;
	[SerializeField] private AudioClip BagCloseSound;
	[SerializeField] private AudioClip TissueKasaneSound;
	[SerializeField] private AudioClip RainSound;
	[SerializeField] private AudioClip HikkakeSound;

	protected override void Awake() {

		base.Awake();
	}

	/// <summary>
	/// Returns early while the stage is stopped or time is slowed; otherwise it does no work each
	/// frame.
	/// </summary>
	private void Update() {

		if(isUpdateStop || Time.timeScale < 1.0f) {
			return;
		}
	}

	/// <summary>
	/// stageWidth and the hint button position are assigned before base.SetStageIndividual runs.
	/// Component lookups and default positions are cached after it.
	/// </summary>
	protected override void SetStageIndividual() {

		// stage width
		stageWidth = 14.4f;

		// hint content button pos
		HintManager.SetHintContentButtonPos(2);

		// set
		base.SetStageIndividual();

		// game object
		CatAnimator = CatObj.GetComponent<Animator>();
		GirlAnimator = GirlObj.GetComponent<Animator>();
		TissueBoxAnimator = TissueBoxObj.GetComponent<Animator>();
		SpRendCurtainLeft = CurtainLeftObj.GetComponent<SpriteRenderer>();
		SpRendCurtainRight = CurtainRightObj.GetComponent<SpriteRenderer>();
		SpRendRain = RainObj.GetComponent<SpriteRenderer>();
		TissueBoxColl = TissueBoxObj.GetComponent<BoxCollider2D>();
		// The curtain sprites are loaded once here and reused by every curtain toggle.
		SpCurtainLeftOpen = Resources.Load<Sprite>("Stage/_General/CurtainLeftOpen");
		SpCurtainRightOpen = Resources.Load<Sprite>("Stage/_General/CurtainRightOpen");
		SpCurtainLeftClose = Resources.Load<Sprite>("Stage/_General/CurtainLeftClose");
		SpCurtainRightClose = Resources.Load<Sprite>("Stage/_General/CurtainRightClose");

		// def pos
		girlDefPos = GirlObj.transform.localPosition;
		catDefPos = CatObj.transform.localPosition;
		defWindowLeftPos = Action1_WindowLeftObj.transform.localPosition;
		defWindowRightPos = Action2_WindowRightObj.transform.localPosition;
	}

	protected override void SetStageIndividualMissionAfter() {
	}

	/// <summary>
	/// Each window slides to the other window's default position, or back to its own. For example,
	/// with the left window home, tapping it moves it to defWindowRightPos, and the next tap
	/// returns it to defWindowLeftPos. When the slide ends, the flag flips and the Teruteru objects
	/// are re-evaluated. A side's object shows only when that window has moved and the other is
	/// still home. If both windows are home or both have moved, both objects are hidden.
	/// </summary>
	private void ChangeWindow(bool isLeft) {

		// window
		Vector2 MovePos;
		if(isLeft) {
			if(isLeftWindowDefPos) {
				MovePos = defWindowRightPos;
			} else {
				MovePos = defWindowLeftPos;
			}
			// The stored defaults are Vector2, so the window's current z is kept in the target
			// position.
			Action1_WindowLeftObj.transform.DOLocalMove(new Vector3(MovePos.x, MovePos.y, Action1_WindowLeftObj.transform.localPosition.z), windowSpeed).OnComplete(() => {

					// change pos flg
					isLeftWindowDefPos = !isLeftWindowDefPos;

					// teruteru
					if(!isLeftWindowDefPos && isRightWindowDefPos) {
						Action15_TeruteruLeftObj.SetActive(true);
						Action16_TeruteruRightObj.SetActive(false);
						PlaySound.Play(RainSound);
					} else if(isLeftWindowDefPos && !isRightWindowDefPos) {
						Action16_TeruteruRightObj.SetActive(true);
						Action15_TeruteruLeftObj.SetActive(false);
						PlaySound.Play(RainSound);
					} else {
						Action15_TeruteruLeftObj.SetActive(false);
						Action16_TeruteruRightObj.SetActive(false);
					}

					// Turns touch back on after StartAction disabled it for actions 1 and 2.
					UtilTouch.isEnabled = true;
				}
			);
		} else {
			// Mirror of the left branch: the right window goes to the left default when it is at
			// home.
			if(isRightWindowDefPos) {
				MovePos = defWindowLeftPos;
				
			} else {
				MovePos = defWindowRightPos;
			}
			Action2_WindowRightObj.transform.DOLocalMove(new Vector3(MovePos.x, MovePos.y, Action2_WindowRightObj.transform.localPosition.z), windowSpeed).OnComplete(() => {

					// change pos flg
					isRightWindowDefPos = !isRightWindowDefPos;

					// teruteru
					if(!isLeftWindowDefPos && isRightWindowDefPos) {
						Action15_TeruteruLeftObj.SetActive(true);
						Action16_TeruteruRightObj.SetActive(false);
						PlaySound.Play(RainSound);
					} else if(isLeftWindowDefPos && !isRightWindowDefPos) {
						Action16_TeruteruRightObj.SetActive(true);
						Action15_TeruteruLeftObj.SetActive(false);
						PlaySound.Play(RainSound);
					} else {
						Action15_TeruteruLeftObj.SetActive(false);
						Action16_TeruteruRightObj.SetActive(false);
					}

					UtilTouch.isEnabled = true;
				}
			);
		}
	}

	/// <summary>
	/// Opening the top drawer hides Action30. Closing it re-shows Action30 only when Action29 is
	/// active, meaning the bottom drawer is open and item 7 has not been taken.
	/// </summary>
	private void ChangeChestTop(bool isOpen) {
		if(isOpen) {
			Action23_ChestTopCloseObj.SetActive(false);
			Action26_ChestTopOpenObj.SetActive(true);
			Action30_KuchibeniObj.SetActive(false);
		} else {
			Action23_ChestTopCloseObj.SetActive(true);
			Action26_ChestTopOpenObj.SetActive(false);
			if(Action29_ChestBottomOpenKuchibeniObj.activeSelf) {
				Action30_KuchibeniObj.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The bottom drawer has three visible states: closed; open and empty (after isKuchibeniGet);
	/// or open with Action29. Action 30 also calls this with true after setting the flag, which
	/// switches the drawer to the empty state.
	/// </summary>
	private void ChangeChestBottom(bool isOpen) {
		if(isOpen) {
			Action25_ChestBottomCloseObj.SetActive(false);
			if(isKuchibeniGet) {
				Action28_ChestBottomOpenObj.SetActive(true);
				Action29_ChestBottomOpenKuchibeniObj.SetActive(false);
				Action30_KuchibeniObj.SetActive(false);
			} else {
				Action28_ChestBottomOpenObj.SetActive(false);
				Action29_ChestBottomOpenKuchibeniObj.SetActive(true);
				// An open top or middle drawer keeps the lipstick hidden, as when it is opened.
				Action30_KuchibeniObj.SetActive(!Action26_ChestTopOpenObj.activeSelf && !Action27_ChestCenterOpenObj.activeSelf);
			}
		} else {
			Action25_ChestBottomCloseObj.SetActive(true);
			Action28_ChestBottomOpenObj.SetActive(false);
			Action29_ChestBottomOpenKuchibeniObj.SetActive(false);
			Action30_KuchibeniObj.SetActive(false);
		}
	}

	/// <summary>
	/// Same rules as ChangeChestTop, applied to the center drawer.
	/// </summary>
	private void ChangeChestCenter(bool isOpen) {
		if(isOpen) {
			Action24_ChestCenterCloseObj.SetActive(false);
			Action27_ChestCenterOpenObj.SetActive(true);
			Action30_KuchibeniObj.SetActive(false);
		} else {
			Action24_ChestCenterCloseObj.SetActive(true);
			Action27_ChestCenterOpenObj.SetActive(false);
			if(Action29_ChestBottomOpenKuchibeniObj.activeSelf) {
				Action30_KuchibeniObj.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Shows the sun and fades the rain sprite to alpha 0 over 1.6 s. After the fade, both
	/// animators switch to the YATTA state. The girl starts jumping at once and the cat 0.2 s
	/// later. Three seconds after the fade, DoSuccess(2) runs. Touch is left off, as the caller
	/// disabled it.
	/// </summary>
	private void Sunny() {

		SunObj.SetActive(true);
		SpRendRain.DOFade(0.0f, 1.6f).OnComplete(() => {

				// yaatta
				GirlAnimator.SetInteger("type", GIRL_YATTA);
				CatAnimator.SetInteger("type", CAT_YATTA);
				DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() => {
						// The jump target is the current position, so each 0.4 s hop of height 2.4
						// lands in place. SetLoops(-1) repeats the hop without end.
						CatObj.transform.DOLocalJump(new Vector3(CatObj.transform.localPosition.x, CatObj.transform.localPosition.y, CatObj.transform.localPosition.z), 2.4f, 1, 0.4f).SetEase(Ease.Linear).SetLoops(-1);
					}
				);
				GirlObj.transform.DOLocalJump(new Vector3(GirlObj.transform.localPosition.x, GirlObj.transform.localPosition.y, GirlObj.transform.localPosition.z), 2.4f, 1, 0.4f).SetEase(Ease.Linear).SetLoops(-1);

				// sucess
				DOTween.Sequence().AppendInterval(3f).AppendCallback(() => {
						SuccessGameManager.DoSuccess(2);
					}
				);
			}
		);
	}

	/// <summary>
	/// param[0] is the action number. When more values are passed, param[1] is the slot of the
	/// dragged item and param[2] is its value. A null itemVal means a plain tap; otherwise an item
	/// was used on a target. Combinations that match no branch change nothing.
	/// </summary>
	public override void StartAction(params int[] param) {
		var actionVal = param[0];
		int? itemIndex = null;
		int? itemVal = null;
		if(1 < param.Length) {
			itemIndex = param[1];
			itemVal = param[2];
		}

		if(itemVal == null) {
			// Actions 11 and 13 open and close the left curtain, and 12 and 14 do the same for the
			// right. Opening a curtain shows that side's Teruteru only under the same window rule
			// as ChangeWindow. Closing always hides it.
			if(actionVal == 11) {
				SpRendCurtainLeft.sprite = SpCurtainLeftOpen;
				Action11_CurtainLeftCloseObj.SetActive(false);
				Action13_CurtainLeftOpenObj.SetActive(true);
				if(!isLeftWindowDefPos && isRightWindowDefPos) {
					Action15_TeruteruLeftObj.SetActive(true);
				}
				PlaySound.Play(CertainOpenSound);
			} else if(actionVal == 13) {
				SpRendCurtainLeft.sprite = SpCurtainLeftClose;
				Action11_CurtainLeftCloseObj.SetActive(true);
				Action13_CurtainLeftOpenObj.SetActive(false);
				Action15_TeruteruLeftObj.SetActive(false);
				PlaySound.Play(CertainCloseSound);
			} else if(actionVal == 12) {
				SpRendCurtainRight.sprite = SpCurtainRightOpen;
				Action12_CurtainRightCloseObj.SetActive(false);
				Action14_CurtainRightOpenObj.SetActive(true);
				if(isLeftWindowDefPos && !isRightWindowDefPos) {
					Action16_TeruteruRightObj.SetActive(true);
				}
				PlaySound.Play(CertainOpenSound);
			} else if(actionVal == 14) {
				SpRendCurtainRight.sprite = SpCurtainRightClose;
				Action12_CurtainRightCloseObj.SetActive(true);
				Action14_CurtainRightOpenObj.SetActive(false);
				Action16_TeruteruRightObj.SetActive(false);
				PlaySound.Play(CertainCloseSound);
			} else if(actionVal == 1) {
				// Touch stays off until the window tween's OnComplete turns it back on.
				UtilTouch.isEnabled = false;
				ChangeWindow(true);
				PlaySound.Play(WindowSound);
			} else if(actionVal == 2) {
				UtilTouch.isEnabled = false;
				ChangeWindow(false);
				PlaySound.Play(WindowSound);
			} else if(actionVal == 23) {	// ChestTop Tap
				ChangeChestTop(true);
				PlaySound.Play(ChestOpenSound);
			} else if(actionVal == 24) {	// ChestCenter Tap 
				ChangeChestCenter(true);
				PlaySound.Play(ChestOpenSound);
			} else if(actionVal == 25) {	// ChestBottom Tap 
				ChangeChestBottom(true);
				PlaySound.Play(ChestOpenSound);
			} else if(actionVal == 26) {	// ChestTopMask Tap 
				ChangeChestTop(false);
				PlaySound.Play(ChestCloseSound);
			} else if(actionVal == 27) {	// ChestCenterMask Tap 
				ChangeChestCenter(false);
				PlaySound.Play(ChestCloseSound);
			} else if(actionVal == 28 || actionVal == 29) {	// ChestBottomMask Tap 
				ChangeChestBottom(false);
				PlaySound.Play(ChestCloseSound);
			} else if(actionVal == 30) {
				// When the inventory is full, a dialog opens and the drawer and flag stay
				// unchanged. Otherwise the flag is set before ChangeChestBottom(true) so the
				// drawer redraws as empty, and then item 7 is granted.
				if(ItemsManager.ItemsCount >= ItemsManager.MaxItemsCount) {
					SystemDialogManager.OpenDialogItemsOver();
				} else {
					isKuchibeniGet = true;
					ChangeChestBottom(true);
					int sendItemVal = 7;
					ItemDialogManager.OpenDialog(sendItemVal);
					ItemsManager.SetItem(new int[] {sendItemVal});
					PlaySound.Play(GetItemSound);
				}
			} else if(actionVal == 40) {
				// Grants item 11 and hides the bag in the scene, unless the inventory is full.
				if(ItemsManager.ItemsCount >= ItemsManager.MaxItemsCount) {
					SystemDialogManager.OpenDialogItemsOver();
				} else {
					int sendItemVal = 11;
					Action40_Bag_Obj.SetActive(false);
					ItemDialogManager.OpenDialog(sendItemVal);
					ItemsManager.SetItem(new int[] {sendItemVal});
					PlaySound.Play(GetItemSound);
				}
			} else if(actionVal == 35) {	// ActionInView Bag_Open
				// Replaces the viewed item in slot selectedViewItemIndex with item 12. It passes
				// the old item's local x to SetItem, then reopens the view on the returned slot.
				// The close area is positioned here directly.
				var targetHaveItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				int leftItemVal = 12;
				ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				int haveVal = ItemsManager.SetItem(new int[] {leftItemVal, (int)targetHaveItem.transform.localPosition.x});
				Destroy(targetHaveItem);

				OpenViewItem(haveVal, leftItemVal);
				PlaySound.Play(BagOpenSound);
			} else if(actionVal == 36) {	// ActionInView Bag_Close
				// Actions 36, 38 and 39 follow the same replace pattern with items 11, 13 and 6.
				// Unlike action 35, they destroy the old object after reopening the view.
				var targetHaveItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				int leftItemVal = 11;	// para1
				int haveVal = ItemsManager.SetItem(new int[] {leftItemVal, (int)targetHaveItem.transform.localPosition.x});

				OpenViewItem(haveVal, leftItemVal);
				Destroy(targetHaveItem);
				PlaySound.Play(BagCloseSound);
			} else if(actionVal == 38) {	// ActionInView KeyHolder
				var targetHaveItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				int leftItemVal = 13;	// para1
				int haveVal = ItemsManager.SetItem(new int[] {leftItemVal, (int)targetHaveItem.transform.localPosition.x});

				OpenViewItem(haveVal, leftItemVal);
				Destroy(targetHaveItem);
				PlaySound.Play(GetItemSound);
			} else if(actionVal == 39) {	// ActionInView Strap
				var targetHaveItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				int leftItemVal = 6;	// para1
				int haveVal = ItemsManager.SetItem(new int[] {leftItemVal, (int)targetHaveItem.transform.localPosition.x});

				OpenViewItem(haveVal, leftItemVal);
				Destroy(targetHaveItem);
				PlaySound.Play(GetItemSound);
			} else if(actionVal == 50) {
				// Grants item 10 and hides KasaObj, unless the inventory is full.
				if(ItemsManager.ItemsCount >= ItemsManager.MaxItemsCount) {
					SystemDialogManager.OpenDialogItemsOver();
				} else {
					int sendItemVal = 10;
					KasaObj.SetActive(false);
					ItemDialogManager.OpenDialog(sendItemVal);
					ItemsManager.SetItem(new int[] {sendItemVal});
					PlaySound.Play(GetItemSound);
				}
			} else if(actionVal == 60) {
				// The full-inventory check happens at tap time. The pull stretches the box for 0.2
				// s, resets its scale, shows TISSUE_SUPO, and grants item 1 after a further 0.2 s.
				// For example, if tissueCount was 4, the tap makes it 5 and the callback empties
				// the box; earlier pulls return to TISSUE_IDLE.
				if(ItemsManager.ItemsCount >= ItemsManager.MaxItemsCount) {
					SystemDialogManager.OpenDialogItemsOver();
				} else {
					UtilTouch.isEnabled = false;
					tissueCount++;
					TissueBoxAnimator.SetInteger("type", TISSUE_NUKU);
					TissueBoxObj.transform.DOScale(new Vector3(1.0f, 1.2f, 1.0f), 0.2f).OnComplete(() => {
							TissueBoxObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
							TissueBoxAnimator.SetInteger("type", TISSUE_SUPO);
							DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() => {
									int sendItemVal = 1;
									ItemDialogManager.OpenDialog(sendItemVal);
									ItemsManager.SetItem(new int[] {sendItemVal});
									if(5 <= tissueCount) {
										TissueBoxColl.enabled = false;
										TissueBoxAnimator.SetInteger("type", TISSUE_KARA);
									} else {
										TissueBoxAnimator.SetInteger("type", TISSUE_IDLE);
									}
									PlaySound.Play(GetItemSound);
								}
							);
						}
					);
					PlaySound.Play(TissueSound);
				}
			}
		} else {
			// Merges the dragged item 1–4 into the viewed item by adding their values. For
			// example, a viewed 2 plus a dragged 3 gives 5. The result goes at the viewed item's
			// x. The dragged item is slid left, and then both objects are destroyed.
			if(actionVal == 61 && 
			   (itemVal == 1 ||
				itemVal == 2 ||
				itemVal == 3 ||
				itemVal == 4)) {
				var targetLeftTissueHaveItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				HaveItem leftTissueHaveItemScript = targetLeftTissueHaveItem.GetComponent<HaveItem>();
				var targetTissueHaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				int outVal = (int)itemVal + leftTissueHaveItemScript.ItemVal;
				int haveVal = ItemsManager.SetItem(new int[] {outVal, (int)targetLeftTissueHaveItem.transform.localPosition.x});
				SlideLeftItem(targetTissueHaveItem);
				Destroy(targetLeftTissueHaveItem); // para1
				Destroy(targetTissueHaveItem); // para2

				OpenViewItem(haveVal, outVal);
				PlaySound.Play(TissueKasaneSound);
			} else if(actionVal == 62 && 
					  itemVal == 6) {
				var targetLeftTissueHaveItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				var targetHimoHaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				int outVal = 8;
				int haveVal = ItemsManager.SetItem(new int[] {outVal, (int)targetLeftTissueHaveItem.transform.localPosition.x});
				SlideLeftItem(targetHimoHaveItem);
				Destroy(targetLeftTissueHaveItem); // para1
				Destroy(targetHimoHaveItem); // para2

				OpenViewItem(haveVal, outVal);
				PlaySound.Play(TissueKasaneSound);
			} else if(actionVal == 63 &&
					  itemVal == 7) {
				var targetLeftTeruteruHaveItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				var targetKuchibeniHaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				int outVal = 9;
				int haveVal = ItemsManager.SetItem(new int[] {outVal, (int)targetLeftTeruteruHaveItem.transform.localPosition.x});
				SlideLeftItem(targetKuchibeniHaveItem);
				Destroy(targetLeftTeruteruHaveItem); // para1
				Destroy(targetKuchibeniHaveItem); // para2

				OpenViewItem(haveVal, outVal);
				PlaySound.Play(KuchibeniPaintSound);
			} else if(actionVal == 15 &&
				      itemVal == 9) {
				// Item 9 works only while this side's curtain open object is active; otherwise
				// nothing happens. Touch is disabled and Sunny runs. The dragged item is not
				// removed from the inventory here.
				if(Action13_CurtainLeftOpenObj.activeSelf) {
					UtilTouch.isEnabled = false;
					TeruteruLeftObj.SetActive(true);
					Sunny();
					PlaySound.Play(PutSound);
				}
			} else if(actionVal == 16 &&
				      itemVal == 9) {
				if(Action14_CurtainRightOpenObj.activeSelf) {
					UtilTouch.isEnabled = false;
					TeruteruRightObj.SetActive(true);
					Sunny();
					PlaySound.Play(HikkakeSound);
				}
			} else if(actionVal == 70 &&
					  itemVal == 10) {
				// Using item 10 removes it and starts a timeline. At 0–1 s the characters wait, at
				// 1–2 s they move 5 units left, and at 2–3 s they wait in the ZUBUNURE state. At
				// 3–4 s they return to their default x, and DoFailed(1) fires about 6 s after the
				// drop.
				UtilTouch.isEnabled = false;
				var targetKasaHaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				SlideLeftItem(targetKasaHaveItem);
				Destroy(targetKasaHaveItem);
				GirlAnimator.SetInteger("type", GIRL_KASA);
				CatAnimator.SetInteger("type", CAT_WALK);
				CatObj.transform.DOLocalMoveX(catDefPos.x - 5.0f, 1.0f).SetDelay(1.0f);
				GirlObj.transform.DOLocalMoveX(girlDefPos.x - 5.0f, 1.0f).SetDelay(1.0f).OnComplete(() => {
						GirlAnimator.SetInteger("type", GIRL_ZUBUNURE);
						CatAnimator.SetInteger("type", CAT_ZUBUNURE);
						CatObj.transform.DOLocalMoveX(catDefPos.x, 1.0f).SetDelay(1.0f);
						GirlObj.transform.DOLocalMoveX(girlDefPos.x, 1.0f).SetDelay(1.0f).OnComplete(() => {
								DOTween.Sequence().AppendInterval(2f).AppendCallback(() => {
										FailedGameManager.DoFailed(1);
									}
								);
							}
						);
						PlaySound.Play(RainSound);
					}
				);
				PlaySound.Play(HikkakeSound);
			}
		}
	}

	/// <summary>
	/// Hides every in-view area, then shows the ones for the viewed item value. Values 1–4 show 61,
	/// 5 shows 62 and 8 shows 63. Value 11 shows the bag open and key holder areas, 12 shows bag
	/// close and key holder, and 13 shows the Himo area. Any other value shows none.
	/// </summary>
	protected override void SetActionInView(int ItemIndex, int ItemVal) {
		HideActionInView();
		switch(ItemVal) {
			case 1:
				ActionInView61_TissueObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 2:
				ActionInView61_TissueObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 3:
				ActionInView61_TissueObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 4:
				ActionInView61_TissueObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 5:
				ActionInView62_TissueObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 8:
				ActionInView63_TeruteruObj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 11:
				ActionInView35_BagOpenArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				ActionInView38_KeyHolderArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 12:
				ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				ActionInView38_KeyHolderArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				break;
			case 13:
				ActionInView39_HimoArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				break;
		}
		// Stored after the areas are set. Actions 35–39 and 61–63 use this slot to find the viewed
		// item's object.
		selectedViewItemIndex = ItemIndex;
	}
}
