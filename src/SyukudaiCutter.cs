/*
 * A puzzle stage built on StageManager: every click reaches StartAction with the clicked object's
 * index, and when an inventory item is used on a target it also gets that item's slot and value.
 * Plain clicks toggle the two desk drawers or swap the viewed inventory entry for a new value
 * through ItemsManager. SetActionInView shows the clickable areas that match the viewed value and
 * records its slot in selectedViewItemIndex, which StartAction later uses to find the icon to
 * replace. Flags remember what has been taken out, so reopened containers show the right contents.
 * Using the homework at the desk or table starts DOTween chains that end in DoFailed or DoSuccess.
 */
using UnityEngine;
using DG.Tweening;

public class SyukudaiCutter : StageManager {

	// ---------------------------------------------------------
	// 猫、女の子各種オブジェクト宣言
	[SerializeField] GameObject GirlObj;
	[SerializeField] GameObject CatObj;

	/// <summary>
	/// Cached in SetStageIndividual; every animation change writes one of the constants below to
	/// the integer parameter "type".
	/// </summary>
	Animator CatAnimator;
	Animator GirlAnimator;

	[SerializeField] GameObject DeskChairObj;
	
	// 机公開オブジェクト郡
	[SerializeField] GameObject Action3_DeskTopClose_Obj;
	[SerializeField] GameObject Action4_DeskBottomClose_Obj;
	[SerializeField] GameObject Action6_DeskTopOpen_Obj;
	[SerializeField] GameObject Action9_DeskBottomOpenTape_Obj;
	/// <summary>
	/// The lower drawer has two open sprites: Action9 while the tape is still inside, Action7 once
	/// isTapeGet is set.
	/// </summary>
	[SerializeField] GameObject Action7_DeskBottomOpen_Obj;
	/// <summary>
	/// The tape sprite is drawn only while the lower drawer shows its tape variant and the top
	/// drawer is closed; both Change methods keep this rule.
	/// </summary>
	[SerializeField] GameObject Action10_Tape_Obj;
	[SerializeField] GameObject Action20_Bag_Obj;
	[SerializeField] GameObject Action30_DanBall_Obj;

	// ---------------------------------------------------------
	// アイテム使用可能エリア郡
	[SerializeField] GameObject ActionInView35_BagOpenArea_Obj;
	/// <summary>
	/// Each area carries an ActionInViewManager whose SetPosition is called when the viewed item
	/// allows that action; HideActionInView runs first in SetActionInView.
	/// </summary>
	[SerializeField] GameObject ActionInView36_BagCloseArea_Obj;
	[SerializeField] GameObject ActionInView37_SyukudaiArea_Obj;
	[SerializeField] GameObject ActionInView38_PenCaseArea_Obj;
	[SerializeField] GameObject ActionInView41_PenCaseOpenArea_Obj;
	[SerializeField] GameObject ActionInView40_PenCaseCloseArea_Obj;
	[SerializeField] GameObject ActionInView42_CutterArea_Obj;
	[SerializeField] GameObject ActionInView50_CutterBladeArea_Obj;
	[SerializeField] GameObject ActionInView60_DanBallCutArea_Obj;
	[SerializeField] GameObject ActionInView70_DanBallTapeArea_Obj;
	/// <summary>
	/// Once the taped cardboard is placed, its sprite is enabled and its collider disabled so it
	/// can no longer be clicked.
	/// </summary>
	[SerializeField] GameObject Action80_DanballScreen_Obj;
	[SerializeField] GameObject Action90_StudyOnTableArea_Obj;
	[SerializeField] GameObject Action91_StudyOnDeskArea_Obj;
	
	// 煙
	[SerializeField] GameObject Kemuri1Obj;
	/// <summary>
	/// Cached together with SpRendKemuri2 in SetStageIndividual and used only by ViewKemuri.
	/// </summary>
	SpriteRenderer SpRendKemuri1;
	
	[SerializeField] GameObject Kemuri2Obj;
	SpriteRenderer SpRendKemuri2;
	
	// 机オブジェクト
	[SerializeField] GameObject TableObj;
	Animator TableAnimator;
	
	// 汗オブジェクト
	[SerializeField] GameObject AseObj;
	
	// セリフ吹き出しオブジェクト
	[SerializeField] GameObject SerifBikkuriObj;
	[SerializeField] GameObject SerifQuestionObj;
	
	/// <summary>
	/// Both are taken from Action80_DanballScreen_Obj in SetStageIndividual and switched in the
	/// branch that places the taped cardboard.
	/// </summary>
	SpriteRenderer SpRendDanBallScreen;
	BoxCollider2D DanBallScreenColl;

	/// <summary>
	/// isSyukudaiGet and isPenCaseGet choose the opened-bag value (3, 4 or 5), and isCutterGet
	/// chooses the opened pen case value (8 or 9).
	/// </summary>
	bool isSyukudaiGet = false;
	bool isPenCaseGet = false;
	bool isCutterGet = false;
	/// <summary>
	/// isTapeGet picks the lower drawer variant; isDanBallScreenEnabled picks the success or
	/// failure branch at the table.
	/// </summary>
	bool isTapeGet = false;
	bool isDanBallScreenEnabled = false;

	// ---------------------------------------------------------
	// 女の子アニメ参照先定数
	const int GIRL_STUDY_CHAIR      = 1;
	const int GIRL_STUDY_CHAIR_CAT  = 2;

	// ---------------------------------------------------------
	// 猫のアニメ参照先定数
	const int CAT_IDLE        = 0;
	const int CAT_RUN_LEFT    = 1;
	const int CAT_RUN_RIGHT   = 2;
	const int CAT_GORONE      = 3;
	const int CAT_NOBI        = 4;
	const int CAT_ZZZ         = 5;

	/// <summary>
	/// Table animator "type" values used while the girl studies at the table: plain, sweating, and
	/// finished.
	/// </summary>
	const int TABLE_GIRL_STUDY = 1;
	const int TABLE_GIRL_STUDY_ASE = 2;
	const int TABLE_GIRL_STUDY_YATTA = 3;

	/// <summary>
	/// Local positions the girl and cat snap to, or run to, in the desk sequence.
	/// </summary>
	Vector3 girlDeskStudyPos  = new Vector3(6.62f, -0.14f, 0);
	Vector3 catDeskRunPos     = new Vector3(8.27f, -0.58f, 0);
	Vector3 catOnDeskPos      = new Vector3(8.04f, 1.24f, 0);
	Vector3 catOnDeskGirlPos  = new Vector3(6.847f, 1.065f, 0);

	/// <summary>
	/// The cat stops at x 2.1 when the screen is in place and at x 1.5 when it is not; the failure
	/// route then snaps it to the stretch and sleep spots.
	/// </summary>
	Vector3 catTableRunSuccessPos  = new Vector3(2.1f, -2.46f, 0);
	Vector3 catTableRunFailedPos   = new Vector3(1.5f, -2.46f, 0);
	Vector3 catTableNobiPos        = new Vector3(-0.2f, -2.48f, 0);
	Vector3 catTableZZZPos         = new Vector3(-1.45f, -1.51f, 0);


	// ---------------------------------------------------------
	// 効果音定義
	[SerializeField] AudioClip ChikichikiSound;
	[SerializeField] AudioClip CutSound;
	[SerializeField] AudioClip TapeSound;
	[SerializeField] AudioClip PutSound;
	[SerializeField] AudioClip NyaaSound;
	[SerializeField] AudioClip CatDosunSound;

	[SerializeField] AudioClip ChestCloseSound;
	[SerializeField] AudioClip ChestOpenSound;
	[SerializeField] AudioClip BagCloseSound;
	[SerializeField] AudioClip BagOpenSound;
	[SerializeField] AudioClip ZipperSound;
	[SerializeField] AudioClip WritingPenSound;

	protected override void Awake()
	{
		base.Awake();
	}

	void Update()
	{
		if(isUpdateStop || Time.timeScale < 1)
			return;
	}
	
	/// <summary>
	/// Two puffs are placed 0.5 left and right of the reference point and 1.4 above it, drift 0.3
	/// outward and 0.5 up while fading in over 0.5 s, then drop to zero alpha. For the cat at
	/// (6.847, 1.065) they start at (6.347, 2.465) and (7.347, 2.465).
	/// </summary>
	void ViewKemuri(float refX, float refY)
	{
		Kemuri1Obj.transform.localPosition = new Vector3(refX - 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
		Kemuri2Obj.transform.localPosition = new Vector3(refX + 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
		// The targets are read after the positions above are set, so each move is relative to the
		// new starting spot.
		Kemuri1Obj.transform.DOLocalMove(new Vector3(Kemuri1Obj.transform.localPosition.x - 0.3f, Kemuri1Obj.transform.localPosition.y + 0.5f, Kemuri1Obj.transform.localPosition.z), 0.5f);
		Kemuri2Obj.transform.DOLocalMove(new Vector3(Kemuri2Obj.transform.localPosition.x + 0.3f, Kemuri2Obj.transform.localPosition.y + 0.5f, Kemuri2Obj.transform.localPosition.z), 0.5f);
		// The OnComplete reset makes the puff vanish at once, so the next call fades in from
		// transparent again.
		SpRendKemuri1.DOFade(1, 0.5f)
					.OnComplete(() => { SpRendKemuri1.color = new Color(1, 1, 1, 0); });
		
		SpRendKemuri2.DOFade(1, 0.5f)
					.OnComplete(() => { SpRendKemuri2.color = new Color(1, 1, 1, 0); });
	}

	protected override void SetStageIndividual()
	{
		// ヒントボタン位置を画面下部に
		stageWidth = 14.4f;
		// stageWidth and the hint button position are set before the base setup runs.
		HintManager.SetHintContentButtonPos(2);

		base.SetStageIndividual();
		
		// Components are cached here, and StartAction and ViewKemuri rely on these fields being
		// set.
		CatAnimator = CatObj.GetComponent<Animator>();
		GirlAnimator = GirlObj.GetComponent<Animator>();
		TableAnimator = TableObj.GetComponent<Animator>();

		DanBallScreenColl = Action80_DanballScreen_Obj.GetComponent<BoxCollider2D>();
		SpRendDanBallScreen = Action80_DanballScreen_Obj.GetComponent<SpriteRenderer>();
		
		SpRendKemuri1 = Kemuri1Obj.GetComponent<SpriteRenderer>();
		SpRendKemuri2 = Kemuri2Obj.GetComponent<SpriteRenderer>();
	}

	protected override void SetStageIndividualMissionAfter() {
	}
	
	/// <summary>
	/// Opening the top drawer hides the tape, because it sits behind that drawer. Closing brings it
	/// back only if the lower drawer is open with the tape still inside.
	/// </summary>
	void ChangeChestTop(bool isOpen) {
		if(isOpen) {
			Action3_DeskTopClose_Obj.SetActive(false);
			Action6_DeskTopOpen_Obj.SetActive(true);
			Action10_Tape_Obj.SetActive(false);
		} else {
			Action3_DeskTopClose_Obj.SetActive(true);
			Action6_DeskTopOpen_Obj.SetActive(false);
			if(Action9_DeskBottomOpenTape_Obj.activeSelf) {
				Action10_Tape_Obj.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Opening shows the empty variant once the tape is taken. Otherwise it shows the tape variant,
	/// with the tape sprite visible only while the top drawer is closed. Closing hides every open
	/// variant and the tape.
	/// </summary>
	void ChangeChestBottom(bool isOpen) {
		if(isOpen) {
			Action4_DeskBottomClose_Obj.SetActive(false);
			if(isTapeGet) {
				Action7_DeskBottomOpen_Obj.SetActive(true);
				Action9_DeskBottomOpenTape_Obj.SetActive(false);
				Action10_Tape_Obj.SetActive(false);
			} else {
				Action7_DeskBottomOpen_Obj.SetActive(false);
				Action9_DeskBottomOpenTape_Obj.SetActive(true);
				Action10_Tape_Obj.SetActive(!Action6_DeskTopOpen_Obj.activeSelf);
			}
		} else {
			Action4_DeskBottomClose_Obj.SetActive(true);
			Action7_DeskBottomOpen_Obj.SetActive(false);
			Action9_DeskBottomOpenTape_Obj.SetActive(false);
			Action10_Tape_Obj.SetActive(false);
		}
	}
	
	public override void StartAction(params int[] param) {
		// Callers pass either the clicked index alone or at least three values: target index, used
		// item's slot, used item's value. With exactly two values, param[2] throws.
		int ClickItemIndex = param[0];
		int? ViewItemIndex = null;
		int? ViewItemVal = null;
		if(param.Length > 1) {
			ViewItemIndex = param[1];
			ViewItemVal = param[2];
		}
		
		// A null value means no item is in use, so the index alone selects a drawer toggle, a
		// pickup or a change to the viewed entry.
		if(ViewItemVal == null) {
			if(ClickItemIndex == 3) {
				ChangeChestTop(true);
				PlaySound.Play(ChestOpenSound);
			} else if(ClickItemIndex == 6) {
				ChangeChestTop(false);
				PlaySound.Play(ChestCloseSound);
			} else if(ClickItemIndex == 4) {
				ChangeChestBottom(true);
				PlaySound.Play(ChestOpenSound);
			} else if(ClickItemIndex == 7 || ClickItemIndex == 9) {
				ChangeChestBottom(false);
				PlaySound.Play(ChestCloseSound);
			} else if(ClickItemIndex == 10) {
				// The flag is set before the redraw so the drawer switches to its empty variant
				// and the tape sprite hides.
				isTapeGet = true;
				ChangeChestBottom(true);
				int arg = 1;
				ItemDialogManager.OpenDialog(arg);
				ItemsManager.SetItem(arg);
				PlaySound.Play(GetItemSound);
			} else if(ClickItemIndex == 20) {
				Action20_Bag_Obj.SetActive(false);
				int arg = 2;
				ItemDialogManager.OpenDialog(arg);
				ItemsManager.SetItem(arg);
				PlaySound.Play(GetItemSound);
			} else if(ClickItemIndex == 35) {
				// The viewed bag icon is replaced. It becomes 3 while the homework is inside, 4
				// once only the homework is taken, and 5 once the pen case is also gone. The
				// matching areas are shown, and the viewer reopens on the index that SetItem
				// returns.
				GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				int Val = 3;
				if(isSyukudaiGet) {
					if(isPenCaseGet) {
						Val = 5;
					} else {
						Val = 4;
						ActionInView38_PenCaseArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
					}
				} else {
					ActionInView37_SyukudaiArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				}
				ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				// SetItem gets the new value and the old icon's local x. Its result is the index
				// passed to OpenViewItem.
				int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
				Destroy(img);
				OpenViewItem(result, Val);
				PlaySound.Play(BagOpenSound);
			} else if(ClickItemIndex == 36) {
				GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				// Closing always returns the bag to value 2; the flags keep what was removed, so
				// reopening yields 3, 4 or 5.
				int Val = 2;
				int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
				OpenViewItem(result, Val);
				Destroy(img);
				PlaySound.Play(BagCloseSound);
			} else if(ClickItemIndex == 37) {
				// The homework becomes its own inventory entry (6), while the viewed bag becomes
				// value 4, which still offers the pen case.
				isSyukudaiGet = true;
				int arg = 6;
				ItemsManager.SetItem(arg);
				int Val = 4;
				GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
				OpenViewItem(result, Val);
				ItemDialogManager.OpenDialog(arg);
				Destroy(img);
				PlaySound.Play(GetItemSound);
			} else if(ClickItemIndex == 38) {
				isPenCaseGet = true;
				GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				// The viewed entry becomes 7, and case 7 in SetActionInView offers the
				// pen-case-open area.
				int Val = 7;
				int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
				OpenViewItem(result, Val);
				Destroy(img);
				PlaySound.Play(GetItemSound);
			} else if(ClickItemIndex == 41) {
				GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				// Opening the pen case gives 8 while the cutter is inside and 9 after it is taken.
				int Val = 8;
				if(isCutterGet) {
					Val = 9;
				} else {
					ActionInView42_CutterArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				}
				ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager>().SetPosition();
				int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
				OpenViewItem(result, Val);
				Destroy(img);
				PlaySound.Play(ZipperSound);
			} else if(ClickItemIndex == 40) {
				GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				int Val = 7;
				int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
				OpenViewItem(result, Val);
				Destroy(img);
				PlaySound.Play(ZipperSound);
			} else if(ClickItemIndex == 42) {
				isCutterGet = true;
				GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				// The cutter replaces the viewed entry as 10, which only offers the blade area.
				int Val = 10;
				int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
				OpenViewItem(result, Val);
				Destroy(img);
				PlaySound.Play(GetItemSound);
			} else if(ClickItemIndex == 50) {
				GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;
				// Value 11 is the only value the cardboard-cut branch accepts.
				int Val = 11;
				int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
				OpenViewItem(result, Val);
				Destroy(img);
				PlaySound.Play(ChikichikiSound);
			} else if(ClickItemIndex == 30) {
				Action30_DanBall_Obj.SetActive(false);
				// The cardboard is added as a new entry with value 12, whose view offers the cut
				// area.
				int arg = 12;
				ItemDialogManager.OpenDialog(arg);
				ItemsManager.SetItem(arg);
				PlaySound.Play(GetItemSound);
			}
		} else if (ClickItemIndex == 60 && ViewItemVal == 11) {
			GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;	// ダンボール
			GameObject item = ItemsObj.transform.Find("HaveItem"+ViewItemIndex).gameObject;			// カッター
			int Val = 13;
			int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
			SlideLeftItem(item);
			OpenViewItem(result, Val);
			Destroy(img);
			Destroy(item);
			PlaySound.Play(CutSound);
		} else if(ClickItemIndex == 70 && ViewItemVal == 1) {
			GameObject img = ItemsObj.transform.Find("HaveItem"+selectedViewItemIndex).gameObject;	// カッターで切ったダンボール
			GameObject item = ItemsObj.transform.Find("HaveItem"+ViewItemIndex).gameObject;			// 粘着テープ
			int Val = 14;
			int result = ItemsManager.SetItem(Val, (int)img.transform.localPosition.x);
			SlideLeftItem(item);
			OpenViewItem(result, Val);
			Destroy(img);
			Destroy(item);
			PlaySound.Play(TapeSound);
		} else if((ClickItemIndex == 80 || ClickItemIndex == 90) && ViewItemVal == 14) {
			GameObject item = ItemsObj.transform.Find("HaveItem"+ViewItemIndex).gameObject;	// テープで貼ったダンボール
			SlideLeftItem(item);
			Destroy(item);
			DanBallScreenColl.enabled = false;
			SpRendDanBallScreen.enabled = true;
			isDanBallScreenEnabled = true;
			PlaySound.Play(PutSound);
		}else if(ClickItemIndex == 91 && ViewItemVal == 6) {
			UtilTouch.isEnabled = false;
			DeskChairObj.SetActive(false);
			GirlObj.transform.localPosition = girlDeskStudyPos;
			GirlAnimator.SetInteger ("type", GIRL_STUDY_CHAIR);
			
			DOTween.Sequence().AppendInterval(1.0f)
				.AppendCallback(delegate () {
					// 猫が机にのぼる
					CatAnimator.SetInteger ("type", CAT_RUN_RIGHT);
					CatObj.transform.DOLocalMove(catDeskRunPos, 2f)
						.OnComplete(delegate () {
							// 猫が机にのぼりきったら
							CatAnimator.SetInteger ("type", CAT_IDLE);
							CatObj.transform.localPosition = catOnDeskPos;
							
							DOTween.Sequence().AppendInterval(1.0f)
								.AppendCallback(delegate () {
									CatObj.transform.localPosition = catOnDeskGirlPos;
									CatAnimator.SetInteger ("type", CAT_GORONE);
									// 女の子に座る
									GirlAnimator.SetInteger("type", GIRL_STUDY_CHAIR_CAT);
									ViewKemuri(CatObj.transform.localPosition.x, CatObj.transform.localPosition.y);
								
									// 猫が転んだ演出が終わったら、失敗処理
									DOTween.Sequence().AppendInterval(1.4f)
										.AppendCallback(delegate () {
											FailedGameManager.DoFailed(1);
									});
									PlaySound.Play(CatDosunSound);
								});
							
							PlaySound.Play(NyaaSound);
					});
				});
			// The homework icon is removed right away, while the tween chain is still running.
			GameObject item = ItemsObj.transform.Find("HaveItem"+ViewItemIndex).gameObject;	// 宿題
			SlideLeftItem(item);
			Destroy(item);
			
			PlaySound.Play(WritingPenSound);
		}else if(ClickItemIndex == 90 && ViewItemVal == 6) {
			UtilTouch.isEnabled = false;
			GirlObj.SetActive(false);
			TableAnimator.SetInteger ("type", TABLE_GIRL_STUDY);
			CatAnimator.SetInteger ("type", CAT_RUN_LEFT);
			
			if(isDanBallScreenEnabled) {
				CatObj.transform.DOLocalMove(catTableRunSuccessPos, 2f)
					.OnComplete(delegate () {
						// isToLeft is captured by the loop callback and flips on each leg. From x
						// 2.1 the cat paces between 2.1 and 2.7, 0.6 s each way.
						bool isToLeft = false;
						float CatPosL_x, CatPosR_x;	// 左、右に動かす（左は実は必要ない）
						CatPosL_x = CatObj.transform.localPosition.x;
						CatPosR_x = CatPosL_x + 0.6f;
						
						CatAnimator.SetInteger ("type", CAT_IDLE);
						SerifBikkuriObj.SetActive(true);
						
						// After arrival: 1.4 s of surprise, 3.5 s of pacing, 3 s of sweat with the
						// table at triple speed, then 2 s of the finished animation before
						// DoSuccess(2), 9.9 s in all.
						DOTween.Sequence().AppendInterval(1.4f)
							.AppendCallback(delegate () {
								SerifBikkuriObj.SetActive(false);
								SerifQuestionObj.SetActive(true);
								CatAnimator.SetInteger ("type", CAT_RUN_RIGHT);
								
								Tweener CatTween = CatObj.transform.DOLocalMoveX(CatPosR_x, 0.6f);
								
								// 猫を0.6秒間隔で左右に移動。
								CatTween.SetLoops(-1, LoopType.Yoyo)
											  .SetEase(Ease.Linear)
											  .OnStepComplete(() => {
													if(isToLeft) {
														CatAnimator.SetInteger("type", CAT_RUN_RIGHT);
														isToLeft = false;
													} else {
														CatAnimator.SetInteger("type", CAT_RUN_LEFT);
														isToLeft = true;
													}
												});
								
								// 汗を出す
								DOTween.Sequence().AppendInterval(3.5f)
										.AppendCallback(delegate () {
											SerifQuestionObj.SetActive(false);
											AseObj.SetActive(true);
											
											TableAnimator.speed = 3;						// 机を速めにゆらす
											// Kill(false) stops the tween without jumping to its
											// end value, so the cat stays where it is.
											CatTween.Kill(false);
											CatAnimator.SetInteger("type", CAT_IDLE);		// 猫が止まる
											
									
									DOTween.Sequence().AppendInterval(3.0f) // 汗を出してから、完了
										.AppendCallback(delegate () {
												// The speed is reset before the finished animation
												// starts, so it does not play at triple speed.
												TableAnimator.speed = 1;					// 机をゆらすのを終えて
												TableAnimator.SetInteger ("type", TABLE_GIRL_STUDY_YATTA); 	// 勉強が無事に終わった演出
												AseObj.SetActive(false);
												
											DOTween.Sequence().AppendInterval(2f)	// さらに2秒、アニメが終わった演出後に成功処理
												.AppendCallback(delegate () {
													SuccessGameManager.DoSuccess(2);
												});
										});
									
									PlaySound.Play(NyaaSound);
								});
							});
							
						PlaySound.Play(NyaaSound);
					});
			} else {
				// Without the screen, the cat stops short, stretches, and 1.4 s later lies down
				// asleep while the table plays the sweating animation. DoFailed(1) follows 2 s
				// later.
				CatObj.transform.DOLocalMove(catTableRunFailedPos, 2f)
					.OnComplete(delegate () {
						CatObj.transform.localPosition = catTableNobiPos;
						CatAnimator.SetInteger ("type", CAT_NOBI);
						
						DOTween.Sequence().AppendInterval(1.4f)
							.AppendCallback(delegate () {
								CatObj.transform.localPosition = catTableZZZPos;
								CatAnimator.SetInteger ("type", CAT_ZZZ);
								TableAnimator.SetInteger ("type", TABLE_GIRL_STUDY_ASE);
								ViewKemuri(CatObj.transform.localPosition.x, CatObj.transform.localPosition.y);
								
								DOTween.Sequence().AppendInterval(2f)
									.AppendCallback(delegate () {
										FailedGameManager.DoFailed(1);
								});
								
								PlaySound.Play(CatDosunSound);
							});
							
						PlaySound.Play(NyaaSound);
					});
			}
			// As in the desk branch, the homework icon is consumed as soon as the sequence starts.
			GameObject item = ItemsObj.transform.Find("HaveItem"+ViewItemIndex).gameObject;	// 宿題
			SlideLeftItem(item);
			Destroy(item);
			
			PlaySound.Play(WritingPenSound);
		}
	}

	/// <summary>
	/// All areas are hidden first, then only those for the viewed value are shown. Values without a
	/// case, such as 1, 6, 11 and 14, leave none shown. The slot is stored last, for the
	/// plain-click branches of StartAction.
	/// </summary>
	protected override void SetActionInView (int ItemIndex, int ItemVal)
	{
		HideActionInView ();
		switch (ItemVal) {
		case 2:
			// カバンを開ける
			ActionInView35_BagOpenArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 3:
			ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			ActionInView37_SyukudaiArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 4:
			// カバンを閉じる、ペンケースを取る
			ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			ActionInView38_PenCaseArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 5:
			// カバンを閉じる
			ActionInView36_BagCloseArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 7:
			// ペンケースを開ける
			ActionInView41_PenCaseOpenArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 8:
			// ペンケースを閉じる、カッターを取る
			ActionInView40_PenCaseCloseArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			ActionInView42_CutterArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 9:
			// ペンケースを閉じる
			ActionInView40_PenCaseCloseArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 10:
			// カッターの刃を開ける
			ActionInView50_CutterBladeArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 12:
			// カッターでダンボールを切る
			ActionInView60_DanBallCutArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		case 13:
			// 切ったダンボールをテープで貼る
			ActionInView70_DanBallTapeArea_Obj.GetComponent<ActionInViewManager> ().SetPosition ();
			break;
		}
		selectedViewItemIndex = ItemIndex;
	}
}
