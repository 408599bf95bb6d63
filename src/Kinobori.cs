/*
 * Runs one tap-and-item puzzle stage on top of StageManager. StartAction is the single entry
 * point: with no item value it handles a tap on a scene object, otherwise it handles an inventory
 * item dropped on an action spot. Boolean flags set by earlier actions gate later ones. The
 * winning chain runs board, then Kinoita and monkey, then bench, blue seat, pole, futon, tree
 * drone and father, then the combined item 1, ending with the cat caught at spot 70. Most branches
 * disable touch, play nested DOTween chains and end either by re-enabling touch or by calling
 * FailedGameManager or SuccessGameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Kinobori : StageManager {
	[SerializeField]
	private GameObject GirlObj;
	[SerializeField]
	private GameObject CatObj;
	/// <summary>
	/// These Animator and SpriteRenderer references are not serialized; SetStageIndividual fills
	/// them from the serialized GameObjects, so they are null before that call.
	/// </summary>
	private Animator CatAnimator;
	private Animator GirlAnimator;
	[SerializeField]
	private GameObject FatherObj;
	private Animator FatherAnimator;
	[SerializeField]
	private GameObject CoupleObj;
	private Animator CoupleAnimator;
	[SerializeField]
	private GameObject MotherObj;
	[SerializeField]
	private GameObject KemushiObj;
	[SerializeField]
	private GameObject MonohoshizaoObj;
	private SpriteRenderer SpRendMonohoshizao;
	[SerializeField]
	private GameObject Action50_Bench_Obj;
	private BoxCollider2D BenchColl;
	private SpriteRenderer SpRendBench;
	[SerializeField]
	private GameObject Action1_BenchBoard_Obj;
	[SerializeField]
	private GameObject Action40_MonohoshizaoPole_Obj;
	[SerializeField]
	private GameObject Action41_MonohoshizaoFuton_Obj;
	private BoxCollider2D MonohoshizaoFutonColl;
	[SerializeField]
	private GameObject Action2_Kinoita_Obj;
	private BoxCollider2D KinoitaColl;
	[SerializeField]
	private GameObject Action3_Monkey_Obj;
	private BoxCollider2D MonkeyColl;
	[SerializeField]
	private GameObject Action30_BlueSeat_Obj;
	private SpriteRenderer SpRendBlueSeat;
	private BoxCollider2D BlueSeatColl;
	[SerializeField]
	private GameObject Action60_CushionArea_Obj;
	[SerializeField]
	private GameObject Kemuri1Obj;
	private SpriteRenderer SpRendKemuri1;
	[SerializeField]
	private GameObject Kemuri2Obj;
	private SpriteRenderer SpRendKemuri2;
	[SerializeField]
	private GameObject SoundUnyaObj;
	[SerializeField]
	private GameObject Action20_DroonOnTree_Obj;
	private SpriteRenderer SpRendDroon;
	[SerializeField]
	private GameObject FlyDroonObj;
	private Animator FlyDroonAnimator;
	private SpriteRenderer SpRendFlyDroon;
	[SerializeField]
	private GameObject FlyDroonShadowObj;
	[SerializeField]
	private GameObject CushionFutonObj;
	private Animator CushionFutonAnimator;
	private SpriteRenderer SpRendCushionFuton;
	[SerializeField]
	private GameObject CushionBlueSeatObj;
	[SerializeField]
	private GameObject ActionInView80_DroonOnMonkey_Obj;
	[SerializeField]
	private GameObject SoundGochinObj;

	/// <summary>
	/// Loaded through Resources.Load in SetStageIndividual and swapped onto existing renderers to
	/// show a scene object's changed state.
	/// </summary>
	private Sprite SpBlueSeat;
	private Sprite SpFutonYogore;
	private Sprite SpMonohoshi;
	private Sprite SpMonohoshiNashi;
	private Sprite SpBenchNaoshi;
	private Sprite SpDroon;

	/// <summary>
	/// Values written to the girl Animator's integer parameter "type"; each SetInteger call selects
	/// one of these poses.
	/// </summary>
	private const int GIRL_IDLE_BACK = 0;
	private const int GIRL_BENCHBOARD = 1;
	private const int GIRL_SHITAJIKI_BOARD = 2;
	private const int GIRL_MONOHOSHI = 3;
	private const int GIRL_MONOHOSHI_HIKK = 4;
	private const int GIRL_IDLE_TOLEFT = 5;
	private const int GIRL_IDLE = 6;
	private const int GIRL_GYAA = 7;
	private const int GIRL_RIMOCON = 8;
	private const int GIRL_KUBIKASHIGE = 9;
	private const int GIRL_ASEASE = 10;
	private const int GIRL_GOCHIN = 11;
	private const int GIRL_CATCH = 12;
	/// <summary>
	/// Cat values for the same "type" parameter, used only in the two drone-with-item-1 branches.
	/// </summary>
	private const int CAT_BATABATA = 1;
	private const int CAT_HASSHI = 2;
	private const int CAT_ROTATE_ASE = 3;
	/// <summary>
	/// Couple and father poses, written to their own Animators' "type" parameter.
	/// </summary>
	private const int COUPLE_IDLE = 0;
	private const int COUPLE_FIND = 1;
	private const int COUPLE_BENCH = 2;
	private const int FATHER_BANZAI = 1;
	private const int FATHER_RIM = 2;
	private const int FATHER_WATASU = 3;
	private const int FATHER_IDLE = 4;
	/// <summary>
	/// Switches the flying drone's Animator in both item-1 branches at spot 70.
	/// </summary>
	private const int DROON_ONMONKEY = 1;

	/// <summary>
	/// Read from the Kinoita object's scene position at setup, so the "right" end of its slide is
	/// whatever the scene places there; the left end is the fixed kinoitaLeftX.
	/// </summary>
	private float kinoitaRightX;
	/// <summary>
	/// Set by tapping the board; until then, taps on spot 2 do nothing.
	/// </summary>
	private bool isBenchBoardGet = false;
	private bool isKinoitaLeft = false;
	/// <summary>
	/// True only between the father's drone landing after action 20 and the first tap on spot 10,
	/// so the father hands over item 3 once.
	/// </summary>
	private bool isDroonFatherOperation = false;
	/// <summary>
	/// Chain at spot 60: item 6 sets isSeatOnGround, and item 5 placed after that sets
	/// isFutonOnSeat; item 1 at spot 70 succeeds only when isFutonOnSeat is true.
	/// </summary>
	private bool isSeatOnGround = false;
	private bool isFutonOnSeat = false;
	/// <summary>
	/// Captured in SetStageIndividual and used to reset the girl before several failure animations.
	/// </summary>
	private Vector3 girlDefPos;
	/// <summary>
	/// Fixed local-space coordinates for where characters and props jump to in the animations
	/// below.
	/// </summary>
	private Vector3 girlGetDroonPos = new Vector3(21.68f, -3.69f, 0f);
	private float kinoitaLeftX = -2.75f;
	private Vector3 coupleBenchPos = new Vector3(14.19f, 1.95f, 0f);
	private Vector3 droonGetPos = new Vector3(21.72f, 2.81f, 0f);
	private Vector3 droonRotation = new Vector3(0, 0, 30.758f);
	private Vector3 fatherDroonOperationPos = new Vector3(24.28f, -3.57f, 0f);
	private Vector3 girlDroonLookPos = new Vector3(21.49f, -3.69f, 0f);
	private Vector3 girlDroonOperationPos = new Vector3(-2.89f, -3.95f, 0f);
	private Vector3 flyDroonOfGirlOperationPos = new Vector3(-1.77f, -3.45f, 0f);
	private Vector3 girlGochinPos = new Vector3(-0.96f, -3.78f, 0f);
	private Vector3 catHasshiPos = new Vector3(0.16f, 2.65f, 0);
	private Vector3 girlCatchPos = new Vector3(-1.04f, -3.9f, 0f);
	private Vector3 downCatPos = new Vector3(-0.1f, -2.47f, 0f);


	/// <summary>
	/// Serialized clips played through PlaySound at fixed points in the animation chains.
	/// </summary>
	[SerializeField]
	private AudioClip MonkeyShanShanSound;
	[SerializeField]
	private AudioClip NyaaSound;
	[SerializeField]
	private AudioClip KapoSound;
	[SerializeField]
	private AudioClip FlyDroonSound;
	[SerializeField]
	private AudioClip BoyonSound;
	[SerializeField]
	private AudioClip PutSound;
	[SerializeField]
	private AudioClip DosaSound;
	[SerializeField]
	private AudioClip PutMonkeySound;
	[SerializeField]
	private AudioClip PushSound;
	[SerializeField]
	private AudioClip DoshaSound;
	[SerializeField]
	private AudioClip BiyonSound;
	[SerializeField]
	private AudioClip GotsunSound;
	[SerializeField]
	private AudioClip PyokoSound;

	protected override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// Returns early while the stage is paused or time is slowed below normal speed.
	/// </summary>
	void Update() {
		if (isUpdateStop || Time.timeScale < 1f) {
			return;
		}
	}

	/// <summary>
	/// stageWidth is set before base.SetStageIndividual, so the base setup runs with this stage's
	/// width.
	/// </summary>
	protected override void SetStageIndividual() {
		stageWidth = 28.8f;
		HintManager.SetHintContentButtonPos(3);
		base.SetStageIndividual();

		CatAnimator = CatObj.GetComponent<Animator>();
		GirlAnimator = GirlObj.GetComponent<Animator>();
		FatherAnimator = FatherObj.GetComponent<Animator>();
		CoupleAnimator = CoupleObj.GetComponent<Animator>();
		FlyDroonAnimator = FlyDroonObj.GetComponent<Animator>();
		CushionFutonAnimator = CushionFutonObj.GetComponent<Animator>();

		SpRendMonohoshizao = MonohoshizaoObj.GetComponent<SpriteRenderer>();
		MonohoshizaoFutonColl = Action41_MonohoshizaoFuton_Obj.GetComponent<BoxCollider2D>();
		KinoitaColl = Action2_Kinoita_Obj.GetComponent<BoxCollider2D>();
		MonkeyColl = Action3_Monkey_Obj.GetComponent<BoxCollider2D>();
		BlueSeatColl = Action30_BlueSeat_Obj.GetComponent<BoxCollider2D>();
		BenchColl = Action50_Bench_Obj.GetComponent<BoxCollider2D>();
		SpRendBlueSeat = Action30_BlueSeat_Obj.GetComponent<SpriteRenderer>();
		SpRendBench = Action50_Bench_Obj.GetComponent<SpriteRenderer>();
		SpRendKemuri1 = Kemuri1Obj.GetComponent<SpriteRenderer>();
		SpRendKemuri2 = Kemuri2Obj.GetComponent<SpriteRenderer>();
		SpRendDroon = Action20_DroonOnTree_Obj.GetComponent<SpriteRenderer>();
		SpRendCushionFuton = CushionFutonObj.GetComponent<SpriteRenderer>();
		SpRendFlyDroon = FlyDroonObj.GetComponent<SpriteRenderer>();

		// Stores the authored position before any tween moves the Kinoita, so action 2 can return
		// it there.
		kinoitaRightX = Action2_Kinoita_Obj.transform.localPosition.x;

		SpMonohoshi = Resources.Load<Sprite>("Stage/_General/Monohoshi");
		SpMonohoshiNashi = Resources.Load<Sprite>("Stage/_General/Monohoshi_nakaNashi");
		// Only these four paths depend on stageName; the two Monohoshi sprites come from the
		// shared _General folder.
		SpBlueSeat = Resources.Load<Sprite>("Stage/" + stageName + "/BlueSheet");
		SpFutonYogore = Resources.Load<Sprite>("Stage/" + stageName + "/Futon_Yogore");
		SpBenchNaoshi = Resources.Load<Sprite>("Stage/" + stageName + "/Bench_Naoshi");
		SpDroon = Resources.Load<Sprite>("Stage/" + stageName + "/Droon");

		// Read after the scene is loaded and before any action moves the girl.
		girlDefPos = GirlObj.transform.localPosition;
	}

	/// <summary>
	/// Shows the SoundUnya object for 1.5 seconds while NyaaSound plays.
	/// </summary>
	protected override void SetStageIndividualMissionAfter() {
		SoundUnyaObj.SetActive(true);
		DOTween.Sequence().AppendInterval(1.5f).AppendCallback(() => SoundUnyaObj.SetActive(false));
		PlaySound.Play(NyaaSound);
	}

	/// <summary>
	/// Places two smoke puffs 0.5 left and right of refX and 1.4 above refY, then over 0.5 s drifts
	/// each 0.3 outward and 0.5 up while fading in, and finally snaps alpha back to 0. Example:
	/// refX -0.58 puts Kemuri1 at -1.08, ending at -1.38.
	/// </summary>
	private void ViewKemuri(float refX, float refY) {
		Kemuri1Obj.transform.localPosition = new Vector3(refX - 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
		Kemuri2Obj.transform.localPosition = new Vector3(refX + 0.5f, refY + 1.4f, Kemuri1Obj.transform.localPosition.z);
		Kemuri1Obj.transform.DOLocalMove(new Vector3(Kemuri1Obj.transform.localPosition.x - 0.3f, Kemuri1Obj.transform.localPosition.y + 0.5f, Kemuri1Obj.transform.localPosition.z), 0.5f);
		Kemuri2Obj.transform.DOLocalMove(new Vector3(Kemuri2Obj.transform.localPosition.x + 0.3f, Kemuri2Obj.transform.localPosition.y + 0.5f, Kemuri2Obj.transform.localPosition.z), 0.5f);
		// The callback sets alpha to 0 at once, so each call shows the puff rising in and then
		// vanishing, leaving it ready for the next call.
		SpRendKemuri1.DOFade(1f, 0.5f).OnComplete(() => SpRendKemuri1.color = new Color(1f, 1f, 1f, 0f));
		SpRendKemuri2.DOFade(1f, 0.5f).OnComplete(() => SpRendKemuri2.color = new Color(1f, 1f, 1f, 0f));
	}


	/// <summary>
	/// param[0] is the action spot. When more than one value is passed, param[1] is the inventory
	/// slot index and param[2] is the item number, so three values are expected then.
	/// </summary>
	public override void StartAction(params int[] param) {
		int actionIndex = param[0];
		int? itemIndex = null, itemVal = null;

		if (param.Length > 1) {
			itemIndex = param[1];
			itemVal = param[2];
		}

		// No item value means a plain tap; the else branch handles item drops and matches each
		// pair of spot and item number.
		if(!itemVal.HasValue){
			if (actionIndex == 1) {	// 板
				isBenchBoardGet = true;
				Action1_BenchBoard_Obj.SetActive(false);
				int itemNum = 4;
				ItemDialogManager.OpenDialog(itemNum);
				ItemsManager.SetItem(itemNum);
				// Picking up the board (item 4) is what enables taps on the Kinoita.
				KinoitaColl.enabled = true;
				PlaySound.Play(GetItemSound);

			} else if (actionIndex == 2) {	// きのいた
				// Each tap toggles the Kinoita between kinoitaRightX and kinoitaLeftX over 0.2 s,
				// with touch blocked until the tween ends.
				if (isBenchBoardGet) {
					UtilTouch.isEnabled = false;
					if (isKinoitaLeft) {
						isKinoitaLeft = false;
						// Moving back right disables the monkey collider at once, while moving
						// left enables it only after the slide completes, so the monkey can be
						// tapped only while the Kinoita rests on the left.
						MonkeyColl.enabled = false;
						Action2_Kinoita_Obj.transform.DOLocalMoveX(kinoitaRightX, 0.2f).OnComplete(() => UtilTouch.isEnabled = true);
					} else {
						isKinoitaLeft = true;
						Action2_Kinoita_Obj.transform.DOLocalMoveX(kinoitaLeftX, 0.2f).OnComplete(() => {
							MonkeyColl.enabled = true;
							UtilTouch.isEnabled = true;
						});
					}
					PlaySound.Play(PushSound);
				}

			} else if (actionIndex == 10) {
				// Clearing the flag first keeps a second tap from replaying the handover.
				if (isDroonFatherOperation) {
					UtilTouch.isEnabled = false;
					isDroonFatherOperation = false;
					FatherAnimator.SetInteger("type", FATHER_WATASU);
					GirlAnimator.SetInteger("type", GIRL_IDLE);
					// After 1 s the flying drone and its shadow are hidden and item 3 is given.
					DOTween.Sequence().AppendInterval(1f).AppendCallback(() => {
						SpRendFlyDroon.enabled = false;
						FlyDroonShadowObj.SetActive(false);
						FatherAnimator.SetInteger("type", FATHER_IDLE);
						int itemNum = 3;
						ItemDialogManager.OpenDialog(itemNum);
						ItemsManager.SetItem(itemNum);
						PlaySound.Play(GetItemSound);
					});
				}

			} else if (actionIndex == 3) {	// サル
				Action3_Monkey_Obj.SetActive(false);
				int itemNum = 2;
				ItemDialogManager.OpenDialog(itemNum);
				ItemsManager.SetItem(itemNum);
				PlaySound.Play(GetItemSound);

			} else if (actionIndex == 30) {
				Action30_BlueSeat_Obj.SetActive(false);
				int itemNum = 6;
				ItemDialogManager.OpenDialog(itemNum);
				ItemsManager.SetItem(itemNum);
				PlaySound.Play(GetItemSound);

			} else if (actionIndex == 40) { // モノホシザオ
				Action40_MonohoshizaoPole_Obj.SetActive(false);
				SpRendMonohoshizao.sprite = SpMonohoshi;
				int itemNum = 5;
				ItemDialogManager.OpenDialog(itemNum);
				ItemsManager.SetItem(itemNum);
				// Taking the pole (item 5) unlocks the futon spot 41.
				MonohoshizaoFutonColl.enabled = true;
				PlaySound.Play(GetItemSound);
			}  else if (actionIndex == 41) { // モノホシザオ
				// Item 7 comes from here, and the Monohoshizao sprite switches to its empty
				// version.
				Action41_MonohoshizaoFuton_Obj.SetActive(false);
				SpRendMonohoshizao.sprite = SpMonohoshiNashi;
				int itemNum = 7;
				ItemDialogManager.OpenDialog(itemNum);
				ItemsManager.SetItem(itemNum);
				PlaySound.Play(GetItemSound);
			}
		
		} else {
			// Fixing the bench makes the couple move onto it and reveals the blue seat: its sprite
			// and collider appear at 0.8 + 1.8 = 2.6 s, when touch returns.
			if (actionIndex == 50 && itemVal == 4) {	// いす
				UtilTouch.isEnabled = false;
				// Pattern shared by the item branches: the slot object is found by the name
				// "HaveItem" plus the slot index, passed to SlideLeftItem and then destroyed,
				// which removes the used item from the bar.
				GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				SlideLeftItem(HaveItem);
				Destroy(HaveItem);
				BenchColl.enabled = false;
				SpRendBench.sprite = SpBenchNaoshi;
				DOTween.Sequence().AppendInterval(0.8f).AppendCallback(() => {
					CoupleAnimator.SetInteger("type", COUPLE_FIND);
					DOTween.Sequence().AppendInterval(1.8f).AppendCallback(() => {
						CoupleObj.transform.localPosition = coupleBenchPos;
						CoupleAnimator.SetInteger("type", COUPLE_BENCH);
						SpRendBlueSeat.sprite = SpBlueSeat;
						BlueSeatColl.enabled = true;
						UtilTouch.isEnabled = true;
					});
				});
				PlaySound.Play(KapoSound);

			} else if (actionIndex == 70 && itemVal == 4) {
				UtilTouch.isEnabled = false;
				GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				SlideLeftItem(HaveItem);
				Destroy(HaveItem);
				GirlObj.transform.localPosition = girlDefPos;
				GirlAnimator.SetInteger("type", GIRL_BENCHBOARD);
				GirlObj.transform.DOLocalMoveX(-0.58f, 3f).OnComplete(() => {
					GirlAnimator.SetInteger("type", GIRL_SHITAJIKI_BOARD);
					ViewKemuri(GirlObj.transform.localPosition.x, GirlObj.transform.localPosition.y);

					DOTween.Sequence().AppendInterval(1f).AppendCallback(() => {
						FailedGameManager.DoFailed(1);
					});
					PlaySound.Play(DoshaSound);
				});

			} else if (actionIndex == 70 && itemVal == 7) {	// プールの近くのけむし
				UtilTouch.isEnabled = false;
				GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				SlideLeftItem(HaveItem);
				Destroy(HaveItem);
				GirlObj.transform.localPosition = girlDefPos;
				GirlAnimator.SetInteger("type", GIRL_MONOHOSHI);
				GirlObj.transform.DOLocalMoveX(girlDefPos.x + 1.4f, 1.5f).OnComplete(() => {
					KemushiObj.transform.DOLocalMoveY(0.48f, 1f).OnComplete(() => {
						GirlAnimator.SetInteger("type", GIRL_GYAA);
						DOTween.Sequence().AppendInterval(1f).AppendCallback(() => {
							FailedGameManager.DoFailed(1);
						});
					});
					PlaySound.Play(BiyonSound);
				});

			} else if (actionIndex == 70 && itemVal == 3) {	// プールの近くのドローン
				// Item 3 alone flies the drone without setting DROON_ONMONKEY; the cat runs to x
				// 1.05 and then 2.35, and the stage fails after the girl's head tilt.
				UtilTouch.isEnabled = false;
				GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				SlideLeftItem(HaveItem);
				Destroy(HaveItem);
				GirlObj.transform.localPosition = girlDroonOperationPos;
				GirlAnimator.SetInteger("type", GIRL_RIMOCON);
				FlyDroonObj.transform.localPosition = flyDroonOfGirlOperationPos;
				FlyDroonShadowObj.transform.localPosition = new Vector3(flyDroonOfGirlOperationPos.x, flyDroonOfGirlOperationPos.y, flyDroonOfGirlOperationPos.z);
				SpRendFlyDroon.enabled = true;
				FlyDroonShadowObj.SetActive(true);

				DOTween.Sequence().AppendInterval(0.8f).AppendCallback(() => {
					// DOMoveY moves in world space, unlike the local-space moves elsewhere in this
					// class.
					FlyDroonObj.transform.DOMoveY(2.8f, 3.6f).SetEase(Ease.OutBack).OnComplete(() => {
						CatObj.transform.DOLocalMoveX(1.05f, 1.8f).OnComplete(() => {
							CatObj.transform.DOLocalMoveX(2.35f, 0.4f).OnComplete(() => {
								GirlAnimator.SetInteger("type", GIRL_KUBIKASHIGE);
								DOTween.Sequence().AppendInterval(1f).AppendCallback(() => {
									FailedGameManager.DoFailed(1);
								});
							});
							PlaySound.Play(BoyonSound);
						});
					});
				});
				PlaySound.Play(FlyDroonSound);

			} else if (actionIndex == 70 && itemVal == 1) {	// プールの近くのふとん
				// Success needs both the seat and the futon placed at spot 60. Timeline: 0.8 s
				// wait, 3.6 s rise, 1.8 s cat move, 1.8 s, 2 s, 1 s drop and 0.6 s jump, then 1.6
				// s, so DoSuccess(2) fires about 13.2 s after the drop.
				if (isFutonOnSeat) {
					UtilTouch.isEnabled = false;
					GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
					SlideLeftItem(HaveItem);
					Destroy(HaveItem);
					GirlObj.transform.localPosition = girlDroonOperationPos;
					GirlAnimator.SetInteger("type", GIRL_RIMOCON);
					FlyDroonAnimator.SetInteger("type", DROON_ONMONKEY);
					FlyDroonObj.transform.localPosition = flyDroonOfGirlOperationPos;
					FlyDroonShadowObj.transform.localPosition = new Vector3(flyDroonOfGirlOperationPos.x, flyDroonOfGirlOperationPos.y, flyDroonOfGirlOperationPos.z);
					SpRendFlyDroon.enabled = true;
					FlyDroonShadowObj.SetActive(true);

					DOTween.Sequence().AppendInterval(0.8f).AppendCallback(() => {
						FlyDroonObj.transform.DOMoveY(2.8f, 3.6f).SetEase(Ease.OutBack).OnComplete(() => {
							CatObj.transform.DOLocalMoveX(1.05f, 1.8f).OnComplete(() => {
								CatAnimator.SetInteger("type", CAT_BATABATA);
								DOTween.Sequence().AppendInterval(1.8f).AppendCallback(() => {
									CatObj.transform.localPosition = catHasshiPos;
									CatAnimator.SetInteger("type", CAT_HASSHI);
									DOTween.Sequence().AppendInterval(2f).AppendCallback(() => {
										CatAnimator.SetInteger("type", CAT_ROTATE_ASE);
										CatObj.transform.DOLocalMove(downCatPos, 1f).OnComplete(() => {
											CushionFutonAnimator.enabled = true;
											// The jump goes from downCatPos (-0.1, -2.47) to
											// (-1.5, -1.47) with height 1.8 in 0.6 s, linear, onto
											// the cushion futon whose Animator was just enabled.
											CatObj.transform.DOLocalJump(new Vector3(CatObj.transform.localPosition.x - 1.4f, CatObj.transform.localPosition.y + 1f, CatObj.transform.localPosition.z), 1.8f, 1, 0.6f).SetEase(Ease.Linear).OnComplete(() => {
												CatObj.SetActive(false);
												// The cat's transform can still be read after
												// SetActive(false). From (-1.5, -1.47) the smoke
												// centre is (-1.0, -3.47), so the puffs start near x
												// -1.5 and -0.5.
												ViewKemuri(CatObj.transform.localPosition.x + 0.5f, CatObj.transform.localPosition.y - 2f);
												GirlObj.transform.localPosition = girlCatchPos;
												GirlAnimator.SetInteger("type", GIRL_CATCH);
												DOTween.Sequence().AppendInterval(1.6f).AppendCallback(() => {
													SuccessGameManager.DoSuccess(2);
												});
												PlaySound.Play(DosaSound);
											});
											PlaySound.Play(BoyonSound);
										});
									});
									PlaySound.Play(NyaaSound);
								});
							});	// kubi
						});	// dor
						PlaySound.Play(MonkeyShanShanSound);
					});	// append
					PlaySound.Play(FlyDroonSound);
				} else {
					UtilTouch.isEnabled = false;
					GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
					SlideLeftItem(HaveItem);
					Destroy(HaveItem);
					GirlObj.transform.localPosition = girlDroonOperationPos;
					GirlAnimator.SetInteger("type", GIRL_RIMOCON);
					FlyDroonAnimator.SetInteger("type", DROON_ONMONKEY);
					FlyDroonObj.transform.localPosition = flyDroonOfGirlOperationPos;
					FlyDroonShadowObj.transform.localPosition = new Vector3(flyDroonOfGirlOperationPos.x, flyDroonOfGirlOperationPos.y, flyDroonOfGirlOperationPos.z);
					SpRendFlyDroon.enabled = true;
					FlyDroonShadowObj.SetActive(true);

					DOTween.Sequence().AppendInterval(0.8f).AppendCallback(() => {
						FlyDroonObj.transform.DOMoveY(2.8f, 3.6f).SetEase(Ease.OutBack).OnComplete(() => {
							CatObj.transform.DOLocalMoveX(1.05f, 1.8f).OnComplete(() => {
								CatAnimator.SetInteger("type", CAT_BATABATA);
								DOTween.Sequence().AppendInterval(1.8f).AppendCallback(() => {
									CatObj.transform.localPosition = catHasshiPos;
									CatAnimator.SetInteger("type", CAT_HASSHI);
									GirlAnimator.SetInteger("type", GIRL_ASEASE);
									GirlObj.transform.DOLocalMove(girlGochinPos, 1f);
									DOTween.Sequence().AppendInterval(2f).AppendCallback(() => {
										CatObj.SetActive(false);
										GirlObj.transform.localPosition = girlGochinPos;
										GirlAnimator.SetInteger("type", GIRL_GOCHIN);
										SoundGochinObj.SetActive(true);
										SoundGochinObj.transform.DOPunchScale(new Vector3(0.8f, 0.8f), 0.8f, 10, 1f);
										DOTween.Sequence().AppendInterval(1.6f).AppendCallback(() => {
											FailedGameManager.DoFailed(1);
										});
										PlaySound.Play(GotsunSound);
									});
									PlaySound.Play(NyaaSound);
								});
							});	// kubi
						});	// dor
					});	// append
					PlaySound.Play(FlyDroonSound);
				}

			} else if (actionIndex == 20 && itemVal == 7) {	// おき木のドローン
				// Item 7 at the tree knocks the drone down; the father then flies it, and touch
				// returns only when the 3.6 s rise ends and isDroonFatherOperation turns true.
				UtilTouch.isEnabled = false;
				GirlAnimator.SetInteger("type", GIRL_MONOHOSHI);
				GirlObj.transform.localPosition = girlGetDroonPos;
				GirlObj.transform.DOLocalMoveX(GirlObj.transform.localPosition.x + 1f, 1.8f).OnComplete(() => {
					GirlAnimator.SetInteger("type", GIRL_MONOHOSHI_HIKK);
					SpRendDroon.sprite = SpDroon;
					Action20_DroonOnTree_Obj.transform.localPosition = droonGetPos;
					Action20_DroonOnTree_Obj.transform.localRotation = Quaternion.Euler(droonRotation);

					DOTween.Sequence().AppendInterval(1f).AppendCallback(() => {
						FatherAnimator.SetInteger("type", FATHER_BANZAI);

						DOTween.Sequence().AppendInterval(1f).AppendCallback(() => {
							SpRendDroon.enabled = false;
							SpRendFlyDroon.enabled = true;
							FlyDroonShadowObj.SetActive(true);
							FatherObj.transform.localPosition = fatherDroonOperationPos;
							GirlObj.transform.localPosition = girlDroonLookPos;
							GirlAnimator.SetInteger("type", GIRL_IDLE_TOLEFT);
							FatherAnimator.SetInteger("type", FATHER_RIM);
							DOTween.Sequence().AppendInterval(0.8f).AppendCallback(() => {
								FlyDroonObj.transform.DOMoveY(2.8f, 3.6f).SetEase(Ease.OutBack).OnComplete(() => {
									isDroonFatherOperation = true;
									UtilTouch.isEnabled = true;
								});
							});
							PlaySound.Play(FlyDroonSound);
						});
					});
					PlaySound.Play(PyokoSound);
				});


			} else if (actionIndex == 60 && itemVal == 6) {	// プールの近くののりまき
				// Placing the seat has no animation, so touch is never disabled here.
				GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				SlideLeftItem(HaveItem);
				Destroy(HaveItem);
				CushionBlueSeatObj.SetActive(true);
				isSeatOnGround = true;
				PlaySound.Play(PutSound);

			} else if (actionIndex == 60 && itemVal == 5) {	// プールの近くのモノホシザオ
				// Item 5 becomes the cushion futon only after item 6 has been placed; otherwise
				// the else path below runs.
				if (isSeatOnGround) {
					GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
					SlideLeftItem(HaveItem);
					Destroy(HaveItem);
					CushionFutonObj.SetActive(true);
					isFutonOnSeat = true;
					PlaySound.Play(DosaSound);
				} else {	// 海苔まきなしでおくと
					// Failure timeline: the futon sprite turns dirty at 0.4 s, the mother moves at
					// 1.2 s for 1 s, and DoFailed(1) fires 1 s later, about 3.2 s in total.
					UtilTouch.isEnabled = false;
					GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
					SlideLeftItem(HaveItem);
					Destroy(HaveItem);
					GirlObj.transform.localPosition = girlDefPos;
					GirlAnimator.SetInteger("type", GIRL_IDLE_BACK);
					CushionFutonObj.SetActive(true);
					ViewKemuri(CushionFutonObj.transform.localPosition.x, CushionFutonObj.transform.localPosition.y - 1.5f);

					DOTween.Sequence().AppendInterval(0.4f).AppendCallback(() => {
						SpRendCushionFuton.sprite = SpFutonYogore;
					});

					DOTween.Sequence().AppendInterval(1.2f).AppendCallback(() => {
						MotherObj.transform.DOLocalMoveX(-2.92f, 1f).OnComplete(() => {
							DOTween.Sequence().AppendInterval(1f).AppendCallback(() => {
								FailedGameManager.DoFailed(1);
							});
						});
					});
					PlaySound.Play(DosaSound);
				}

			} else if (actionIndex == 80 && itemVal == 2) {
				// selectedViewItemIndex is the slot recorded by SetActionInView, so this branch
				// relies on an item being open in the view with item 2 dropped onto it.
				GameObject ViewItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				GameObject HaveItem = ItemsObj.transform.Find("HaveItem" + itemIndex).gameObject;
				int itemNum = 1;
				// The new item 1 is created at the viewed item's x position and opened in the
				// view, and then both source slots are destroyed.
				int newItemIndex = ItemsManager.SetItem(itemNum, (int)ViewItem.transform.localPosition.x);
				SlideLeftItem(HaveItem);
				OpenViewItem(newItemIndex, itemNum);
				Destroy(ViewItem);
				Destroy(HaveItem);
				PlaySound.Play(PutMonkeySound);
			}
		} 
	}

	/// <summary>
	/// Hides any action spots before placing the one that fits the viewed item; only item 3 has
	/// one, the spot used by action 80.
	/// </summary>
	protected override void SetActionInView(int ItemIndex, int ItemVal) {
		HideActionInView();
		if (ItemVal == 3) {	// ドローン
			ActionInView80_DroonOnMonkey_Obj.GetComponent<ActionInViewManager>().SetPosition();
		}
		// Stored so that action 80 can find the viewed slot when an item is dropped onto it.
		selectedViewItemIndex = ItemIndex;
	}

}
