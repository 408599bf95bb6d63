/*
 * Runs one puzzle stage on top of StageManager. StartAction receives an action number and,
 * optionally, a held item, checks a set of boolean progress flags, and answers with DOTween
 * sequences that move the girl, set Animator "type" values, play sounds, swap sprites, hand out
 * items and can end in FailedGameManager.DoFailed or SuccessGameManager.DoSuccess.
 * SetStageIndividual has to run before any action, because it caches the animators, colliders and
 * renderers and loads the sprites the branches use. Progress is a chain of flags: isCatOut gates
 * taking Action1_SentakukagoObj, isSnakeInKago gates watering, the blue towel must be off the
 * Monohoshi before watering, and isGroundWet gates digging with the Scop. Successful digging hands
 * control to KusaAllUnplug, which walks a step table to clear the remaining Kusa objects and
 * report success.
 */
using UnityEngine;
using DG.Tweening;

public class Kusamushiri : StageManager {

	//Editorで設定する変数
	[SerializeField]
	private GameObject GirlObj;	//女の子
	[SerializeField]
	private GameObject CatObj;	//ぬこオブジェ

	/// <summary>
	/// Animators are cached in SetStageIndividual, and every animation change in this class goes
	/// through their integer parameter "type", using the GIRL_, CAT_KAGO_ and Cat_ constants below.
	/// </summary>
	private Animator CatAnimator = null;			// Animationコンポーネント
	private AnimatorStateInfo CatAnimatorStateInfo; // Animatorの状態を取得する
	private Animator GirlAnimator = null;
	private AnimatorStateInfo GirlAnimatorStateInfo;

	//女の子アニメーション用定数
	private const int GIRL_IDLE 			 = 0;
	private const int GIRL_NUKENAI 			 = 1;
	private const int GIRL_NUKENAI_HAA 		 = 2;
	private const int GIRL_NUKENAI_TOLEFT 	 = 3;
	private const int GIRL_NUKENAI_TOLEFT_HAA=4;
	private const int GIRL_NUKETA 		 	 = 5;
	private const int GIRL_NUKETA_TOLEFT 	 = 6;
	private const int GIRL_SIT_SNAKE		 = 10;
	private const int GIRL_GYAA 			 = 11;
	private const int GIRL_GAAN 			 = 20;
	private const int GIRL_MONOHOSHIZAO 	 = 30;
	private const int GIRL_SCOP 			 = 40;
	private const int GIRL_SCOP_TOLEFT 		 = 41;
	private const int GIRL_NEKOJARASHI 		 = 50;
	private const int GIRL_HOSE_TOLEFT 		 = 60;
	private const int GIRL_BANZAI 			 = 70;

	//ぬこ籠アニメーション用定数
	private const int CAT_KAGO_IDLE 		 = 0;
	private const int CAT_KAGO_KIZUKI 		 = 1;
	private const int CAT_KAGO_JARE 		 = 2;
	private const int CAT_KAGO_NOTHING 		 = 3;

	//ぬこアニメーション用定数
	private const int Cat_ZZZ 				 = 1;

	//仕掛けに合わせて設定する変数
	[SerializeField]
	private GameObject MotherObj;		//お母さんオブジェクト

	[SerializeField]
	private GameObject WetGroundObj;	//湿る床

	[SerializeField]
	private GameObject Action1_SentakukagoObj;
	/// <summary>
	/// Animator on Action1_SentakukagoObj; when item 7 is used on action 1 it is stepped through
	/// CAT_KAGO_KIZUKI, CAT_KAGO_JARE and CAT_KAGO_NOTHING one second apart.
	/// </summary>
	private Animator CatKagoAnimator;

	[SerializeField]
	private GameObject Action10_NokisakiFusumaLeftObj;
	[SerializeField]
	private GameObject Action12_ScopObj;
	[SerializeField]
	private GameObject Action3_JaguchiObj;
	[SerializeField]
	private GameObject Action4_KusaObj;
	[SerializeField]
	private GameObject Action5_KusaObj;
	[SerializeField]
	private GameObject Action6_KusaObj;
	[SerializeField]
	private GameObject Action7_KusaObj;
	[SerializeField]
	private GameObject Action8_KusaObj;
	[SerializeField]
	private GameObject Action9_SnakeObj;
	[SerializeField]
	private GameObject Action13_MonohoshizaoObj;
	[SerializeField]
	private GameObject Action14_NekojarashiObj;
	[SerializeField]
	private GameObject Action2_BlueTowelObj;
	[SerializeField]
	private GameObject NokisakiFusumaRightObj;
	[SerializeField]
	private GameObject MonohoshizaoObj;
	[SerializeField]
	private GameObject DropTowelObj;
	[SerializeField]
	private GameObject RedTowelObj;
	[SerializeField]
	private GameObject HoseObj;
	[SerializeField]
	private GameObject NekojarashiBarabaraObj;
	[SerializeField]
	private GameObject WaterObj;

	/// <summary>
	/// Captured from the left fusuma's local x in SetStageIndividual, so action 10 can slide it
	/// back to wherever the scene placed it.
	/// </summary>
	private float fusumaLeftDefPosX;
	private float fusumaLeftMovedPosX = 4.876f;		// タオル掛ける前の縁側フスマ左動いたあとのフスマ位置

	/// <summary>
	/// Flipped on each action 10 and decides which of the two x targets the next slide goes to.
	/// </summary>
	private bool isFusumLeftMoved = false;			// タオル掛ける前の縁側フスマ左動いたかどうか
	/// <summary>
	/// Starts true. Cleared when item 1 is used on action 2 and set again when item 2 is put back
	/// through action 13; while it is true, watering with the hose ends in the MotherObj failure
	/// scene instead of wetting the ground.
	/// </summary>
	private bool isBlueTowelOnMonohoshi = true;		// 洗濯物干し場にタオルかかっているかどうか
	/// <summary>
	/// True while the Monohoshizao is off; it blocks a second pickup through action 13 and blocks
	/// putting the blue towel back there.
	/// </summary>
	private bool isMonohoshiZaoGet = false;			// 洗濯物干し棹とったかどうか
	/// <summary>
	/// Set when the red towel is taken as item 3 and cleared when it is returned; action 11 without
	/// an item gives the hose only while this is true and isHoseGet is false.
	/// </summary>
	private bool isRedTowelGet = false;				// 赤いタオルとったかどうか
	/// <summary>
	/// Nothing in this class clears it, so the hose can be picked up once, and HoseObj is not shown
	/// again after that.
	/// </summary>
	private bool isHoseGet = false;					// ホースとったかどうか
	/// <summary>
	/// Set by covering the snake with item 1 and cleared when that cover is taken back; while it is
	/// false, both touching the snake and watering call GetUpSnake.
	/// </summary>
	private bool isSnakeInKago = false;				// 洗濯籠にヘビ入れたかどうか
	/// <summary>
	/// Set at the start of the item 7 scene on action 1; from then on action 1 without an item
	/// hides Action1_SentakukagoObj and gives item 1.
	/// </summary>
	private bool isCatOut = false;					// ぬこ小屋から出したかどうか
	/// <summary>
	/// Set when the Monohoshizao knocks the Scop down; only then does action 12 without an item
	/// give item 5.
	/// </summary>
	private bool isScopFall = false;				// Scopを棹に当てて落としたかどうか
	/// <summary>
	/// Decides what item 1 on action 11 does: when true it takes item 2 back off the red towel,
	/// otherwise it takes the red towel itself as item 3.
	/// </summary>
	private bool isBlueTowelOnRed = false;			// 赤色タオルに青タオル掛けたかどうか
	/// <summary>
	/// Set only at the end of a watering done with the blue towel off the Monohoshi; the Scop
	/// digging branches succeed only when it is true, otherwise the Kusa springs back.
	/// </summary>
	private bool isGroundWet = false;				// 床面が濡れているかどうか

	/// <summary>
	/// Taking the towel disables BlueTowelColl and enables MonohoshizaoColl, and putting it back
	/// reverses both, so after either step the two colliders are in opposite states.
	/// </summary>
	private BoxCollider2D BlueTowelColl = null;
	private BoxCollider2D MonohoshizaoColl = null;
	private BoxCollider2D ScopColl = null;
	/// <summary>
	/// Loaded in SetStageIndividual; the stageName paths hold sprites for this stage and the
	/// _General paths are shared ones. Resources.Load returns null for a path that does not exist.
	/// </summary>
	private Sprite SpSnakeHose = null;
	private Sprite SpSnakeSha = null;
	private Sprite SpMonohoshi = null;
	private Sprite SpMonohoshiTowel = null;
	private Sprite SpMonohoshiNashi = null;
	private Sprite SpMonohoshiTowelNure = null;
	private Sprite SpSentakuKagoUra = null;
	private Sprite SpRedTowel = null;
	private Sprite SpRedBlueTowel = null;
	private SpriteRenderer SpRendMonohoshizao = null;
	private SpriteRenderer SpRendRedTowel = null;
	private SpriteRenderer SpRendSnake = null;

	//サウンド
	[SerializeField]
	private AudioClip GuuSound;
	[SerializeField]
	private AudioClip DosaSound;
	[SerializeField]
	private AudioClip ShaaSound;
	[SerializeField]
	private AudioClip KonSound;
	[SerializeField]
	private AudioClip ZakuzakuSound;
	[SerializeField]
	private AudioClip SuponSound;
	[SerializeField]
	private AudioClip FusumaSlideSound;
	[SerializeField]
	private AudioClip MizumakiSound;
	[SerializeField]
	private AudioClip PutMonohoshiSound;
	[SerializeField]
	private AudioClip PutHebiSound;
	[SerializeField]
	private AudioClip BechaSound;
	[SerializeField]
	private AudioClip NyaaSound;

	protected override void Awake(){
		base.Awake();
	}

	void Update () {
		if ( isUpdateStop ) return;

		if(Time.timeScale < 1) {return;}
	}


	//------------------------------------
	//ステージ別の初期化処理
	protected override void SetStageIndividual () {
		//ステージ横幅設定
		stageWidth = 14.4f;
		// The stage is 14.4 wide and starts at x = -7.2, half that width; the pans later in this
		// class move it between this x and 0.
		transform.position = new Vector2(-7.2f, 0);
		// ステージのスライドボタンタイプ設定
		StageSlideButtonType = 1;
		
		this.HintManager.SetHintContentButtonPos(3);	//クレジット表記あり(ヒントボタンとかぶらないように)
		
		// Width, start position, slide-button type and hint position are assigned before the base
		// setup runs, and the components below are looked up after it.
		base.SetStageIndividual();

		// These lookups must finish before any StartAction call, since its branches use the cached
		// animators, colliders and renderers directly.
		CatAnimator = CatObj.GetComponent<Animator>();
		GirlAnimator = GirlObj.GetComponent<Animator>();
		CatKagoAnimator = Action1_SentakukagoObj.GetComponent<Animator>();
		BlueTowelColl = Action2_BlueTowelObj.GetComponent<BoxCollider2D>();
		MonohoshizaoColl = Action13_MonohoshizaoObj.GetComponent<BoxCollider2D>();
		ScopColl = Action12_ScopObj.GetComponent<BoxCollider2D>();
		SpRendMonohoshizao = MonohoshizaoObj.GetComponent<SpriteRenderer>();
		SpRendRedTowel = RedTowelObj.GetComponent<SpriteRenderer>();
		SpRendSnake = Action9_SnakeObj.GetComponent<SpriteRenderer>();
		fusumaLeftDefPosX = Action10_NokisakiFusumaLeftObj.transform.localPosition.x;

		SpSnakeHose = Resources.Load<Sprite> ("Stage/" + stageName + "/SnakeHose");
		SpSnakeSha = Resources.Load<Sprite> ("Stage/" + stageName + "/SnakeSha");
		SpMonohoshi = Resources.Load<Sprite> ("Stage/_General/Monohoshi");
		SpMonohoshiTowel = Resources.Load<Sprite> ("Stage/_General/Monohoshi_Towel");
		SpMonohoshiNashi = Resources.Load<Sprite> ("Stage/_General/Monohoshi_nakaNashi");
		SpMonohoshiTowelNure = Resources.Load<Sprite> ("Stage/_General/Monohoshi_Towel_Nure");
		SpSentakuKagoUra = Resources.Load<Sprite> ("Stage/" + stageName + "/SentakuKago_Ura");
		SpRedTowel = Resources.Load<Sprite> ("Stage/" + stageName + "/RedTowel");
		SpRedBlueTowel = Resources.Load<Sprite> ("Stage/" + stageName + "/RedBlueTowel");
	}


	// 個別のミッションの追加処理
	protected override void SetStageIndividualMissionAfter () {}

	//ヘビ起こし失敗
	private void GetUpSnake(){
		// Plays the snake-waking failure: the girl is placed beside the snake and moves up to it
		// over 1s, then the snake shakes along x toward 10 in six 0.1s yoyo loops (0.6s; an even
		// count, so it ends where it started). Its sprite then swaps to SpSnakeSha with ShaaSound,
		// the girl recoils over 0.3s, and DoFailed(1) follows one second later. Callers switch
		// touch off first, and nothing here switches it back on.
		GirlObj.transform.localPosition = new Vector3 (8.33f, -3.85f, 0);
		GirlAnimator.SetInteger ("type", GIRL_SIT_SNAKE);
		GirlObj.transform.DOLocalMove (new Vector3 (8.84f, -3.42f, 0), 1f).OnComplete (()=>{
			Action9_SnakeObj.transform.DOLocalMoveX (10f, 0.1f).SetLoops (6, LoopType.Yoyo).OnComplete (()=>{
				Action9_SnakeObj.GetComponent<SpriteRenderer>().sprite = SpSnakeSha;
				GirlAnimator.SetInteger ("type", GIRL_GYAA);
				GirlObj.transform.DOLocalMove (new Vector3 (6.61f, -3.81f, 0), 0.3f).OnComplete (()=>{
					DOTween.Sequence()
						.AppendInterval(1f)
						.AppendCallback(()=>{
							FailedGameManager.DoFailed(1);
						});
				});
				PlaySound.Play(ShaaSound);
			});
		});
	}


	/// <summary>
	/// Returns true only when all five Kusa objects, Action4 through Action8, are inactive, and
	/// false if any one of them is still active.
	/// </summary>
	private bool SuccessCheck(){
		if(!Action4_KusaObj.activeSelf && 
		   !Action5_KusaObj.activeSelf && 
		   !Action6_KusaObj.activeSelf && 
		   !Action7_KusaObj.activeSelf && 
		   !Action8_KusaObj.activeSelf) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// Step counter into currentArray for KusaAllUnplug. Every step increments it before making the
	/// next call, so the first call, KusaAllUnplug(0), relies on it still being 0.
	/// </summary>
	private int pulugCount = 0;
	/// <summary>
	/// Step tables, one for each Kusa object that can be dug first on wet ground: 4 to 8 name Kusa
	/// objects, 100 pans the stage to x = -7.2 and 101 pans it to x = 0. Each table lists the other
	/// four Kusa objects and puts the pan between the {4, 5} group and the {6, 7, 8} group.
	/// </summary>
	private int[] p4 = {5, 100, 6, 7, 8};
	private int[] p5 = {4, 100, 6, 7, 8};
	private int[] p6 = {7, 8, 101, 4, 5};
	private int[] p7 = {6, 8, 101, 4, 5};
	private int[] p8 = {6, 7, 101, 4, 5};
	/// <summary>
	/// Set to one of p4 to p8 by the digging branches in StartAction just before KusaAllUnplug(0)
	/// is called.
	/// </summary>
	private int[] currentArray;
	/// <summary>
	/// Runs step countNum of currentArray and calls itself for the next step from its own
	/// completion callback, so the whole table plays as one timed chain. Example with p4 = {5, 100,
	/// 6, 7, 8}: step 0 pulls Kusa 5, step 1 pans to x = -7.2 over 1s, and steps 2 to 4 pull 6, 7
	/// and 8. After the last step pulugCount reaches 5, the table length, so the girl plays
	/// GIRL_BANZAI and DoSuccess(2) follows one second later.
	/// </summary>
	private void KusaAllUnplug(int countNum){
		int ActionNum = currentArray [countNum];
		float movedX = 0.72f;
		float movedY = -0.63f;
		// Kusa 5 and 8 put the girl 0.72 to their left and use the GIRL_SCOP poses; the others put
		// her 0.72 to their right and use the TOLEFT variants. In both cases she stands 0.63 below
		// the Kusa.
		if (ActionNum == 5 || ActionNum == 8) {
			movedX = -0.72f;
			movedY = -0.63f;
		}
		if (ActionNum == 4) {
			GirlObj.transform.localPosition = new Vector3 (Action4_KusaObj.transform.localPosition.x + movedX,
				Action4_KusaObj.transform.localPosition.y + movedY,
				Action4_KusaObj.transform.localPosition.z);
			GirlAnimator.SetInteger("type", GIRL_SCOP_TOLEFT);
			PlaySound.Play(ZakuzakuSound);
		} else if (ActionNum == 5) {
			GirlObj.transform.localPosition = new Vector3 (Action5_KusaObj.transform.localPosition.x + movedX,
				Action5_KusaObj.transform.localPosition.y + movedY,
				Action5_KusaObj.transform.localPosition.z);
			GirlAnimator.SetInteger("type", GIRL_SCOP);
			PlaySound.Play(ZakuzakuSound);
		} else if (ActionNum == 6) {
			GirlObj.transform.localPosition = new Vector3 (Action6_KusaObj.transform.localPosition.x + movedX,
				Action6_KusaObj.transform.localPosition.y + movedY,
				Action6_KusaObj.transform.localPosition.z);
			GirlAnimator.SetInteger("type", GIRL_SCOP_TOLEFT);
			PlaySound.Play(ZakuzakuSound);
		} else if (ActionNum == 7) {
			GirlObj.transform.localPosition = new Vector3 (Action7_KusaObj.transform.localPosition.x + movedX,
				Action7_KusaObj.transform.localPosition.y + movedY,
				Action7_KusaObj.transform.localPosition.z);
			GirlAnimator.SetInteger("type", GIRL_SCOP_TOLEFT);
			PlaySound.Play(ZakuzakuSound);
		} else if (ActionNum == 8) {
			GirlObj.transform.localPosition = new Vector3 (Action8_KusaObj.transform.localPosition.x + movedX,
				Action8_KusaObj.transform.localPosition.y + movedY,
				Action8_KusaObj.transform.localPosition.z);
			GirlAnimator.SetInteger("type", GIRL_SCOP);
			PlaySound.Play(ZakuzakuSound);
		}
		// Pan steps match none of the branches above, so the girl does not move and no sound
		// plays; the stage tween runs for 1s and its callback goes straight on to the next step.
		if (ActionNum == 100) {
			gameObject.transform.DOMove (new Vector2 (-7.2f, 0), 1f).OnComplete (()=>{
				pulugCount++;
				KusaAllUnplug(pulugCount);
			});
		} else if (ActionNum == 101) {
			gameObject.transform.DOMove (new Vector2 (0f, 0), 1f).OnComplete (()=>{
				pulugCount++;
				KusaAllUnplug(pulugCount);
			});
		} else {
			// Each Kusa step takes about 2.2s: after 1s the Kusa is hidden with GuuSound and a
			// NUKENAI pose, after 0.6s more the NUKETA pose plays with SuponSound, and after a
			// final 0.6s the counter advances.
			DOTween.Sequence ()
				.AppendInterval (1f)
				.AppendCallback (() => {
					if (ActionNum == 4) {
						Action4_KusaObj.SetActive (false);
						GirlAnimator.SetInteger ("type", GIRL_NUKENAI_TOLEFT);
					} else if (ActionNum == 5) {
						Action5_KusaObj.SetActive (false);
						GirlAnimator.SetInteger ("type", GIRL_NUKENAI);
					} else if (ActionNum == 6) {
						Action6_KusaObj.SetActive (false);
						GirlAnimator.SetInteger ("type", GIRL_NUKENAI_TOLEFT);
					} else if (ActionNum == 7) {
						Action7_KusaObj.SetActive (false);
						GirlAnimator.SetInteger ("type", GIRL_NUKENAI_TOLEFT);
					} else if (ActionNum == 8) {
						Action8_KusaObj.SetActive (false);
						GirlAnimator.SetInteger ("type", GIRL_NUKENAI);
					}
					DOTween.Sequence ()
					.AppendInterval (0.6f)
					.AppendCallback (() => {
						if (ActionNum == 4) {
							GirlAnimator.SetInteger ("type", GIRL_NUKETA_TOLEFT);
						} else if (ActionNum == 5) {
							GirlAnimator.SetInteger ("type", GIRL_NUKETA);
						} else if (ActionNum == 6) {
							GirlAnimator.SetInteger ("type", GIRL_NUKETA_TOLEFT);
						} else if (ActionNum == 7) {
							GirlAnimator.SetInteger ("type", GIRL_NUKETA_TOLEFT);
						} else if (ActionNum == 8) {
							GirlAnimator.SetInteger ("type", GIRL_NUKETA);
						}
						DOTween.Sequence ()
						.AppendInterval (0.6f)
						.AppendCallback (() => {
							pulugCount++;
							// Once the counter passes the last index the chain ends. Nothing in
							// the chain turns touch back on before DoSuccess(2).
							if(pulugCount >= currentArray.Length) {
								GirlAnimator.SetInteger ("type", GIRL_BANZAI);
								DOTween.Sequence ()
									.AppendInterval (1f)
									.AppendCallback (() => {
										SuccessGameManager.DoSuccess (2);
									});
							} else {
								KusaAllUnplug(pulugCount);
							}
						});
						PlaySound.Play(SuponSound);	
					});
					PlaySound.Play(GuuSound);
				});
		}
	}


	/// 個別の動詞の処理
	public override void StartAction(params int[] param) {
		// param[0] is the action number of what was touched. When an item was used, param[1] is
		// its slot number, used to find the HaveItem child under ItemsObj, and param[2] is the
		// item value that the branches below test.
		int ActionNum = param [0];
		int? ItemNumberNo = null;
		int? ItemVal = null;
		
		// Any call with more than one element needs at least three, or reading param[2] throws
		// IndexOutOfRangeException.
		if(1 < param.Length){
			ItemNumberNo = param [1];		// 選択したアイテムナンバー
			ItemVal = param [2];			// 選択したアイテム
		}
		
		///////////////////////////////////
		
		if(ItemVal == null){
			if (ActionNum == 1) {
				//洗濯かごひっくり返す
				if(isCatOut) {
					Action1_SentakukagoObj.SetActive (false);
					int index = 1;
					if(!ItemHistoryList.Contains(index)) {
						ItemDialogManager.OpenDialog (index);
						ItemHistoryList.Add (index);
						PlaySound.Play (GetItemSound);
					}
					ItemsManager.SetItem(new int[]{index});
				}
			} else if(ActionNum == 10){
				//縁側フスマ引く・縁側フスマ左
				UtilTouch.isEnabled = false;
				if(isFusumLeftMoved){
					isFusumLeftMoved = false;
					Action10_NokisakiFusumaLeftObj.transform.DOLocalMoveX(fusumaLeftDefPosX, 0.5f).OnComplete(()=>{
						UtilTouch.isEnabled = true;
					});
				} else {
					isFusumLeftMoved = true;
					Action10_NokisakiFusumaLeftObj.transform.DOLocalMoveX(fusumaLeftMovedPosX, 0.5f).OnComplete(()=>{
						UtilTouch.isEnabled = true;
					});
				}
				PlaySound.Play (FusumaSlideSound);
			} else if(ActionNum == 2){
				//干し場のタオルを素手で取ろうとして落とす
				UtilTouch.isEnabled = false;
				SpRendMonohoshizao.sprite = SpMonohoshi;
				DropTowelObj.SetActive(true);

				GirlObj.transform.localPosition = new Vector3(4.66f, -3.73f, 0);
				GirlAnimator.SetInteger("type", GIRL_GAAN);
				GirlObj.GetComponent<Renderer>().sortingOrder = 115;

				MotherObj.SetActive(true);

				DOTween.Sequence()
					.AppendInterval(1f)
					.AppendCallback(()=>{
						GirlObj.transform.DOLocalMoveX(2.16f, 1.8f).OnComplete(()=>{
							MotherObj.transform.DOLocalMoveX(2.91f, 1f).OnComplete(()=>{
								DOTween.Sequence()
									.AppendInterval(1f)
									.AppendCallback(()=>{
										FailedGameManager.DoFailed(1);
									});
							});
						});
					});
				PlaySound.Play(BechaSound);	
			} else if(ActionNum == 9){
				//ヘビにかぶせた洗濯かごを取るか、ヘビを起こしてしまう
				if(isSnakeInKago){
					//かごをかぶせた状態の場合
					isSnakeInKago = false;
					int index = 1;
					ItemsManager.SetItem(new int[]{index});
					SpRendSnake.sprite = SpSnakeHose;
				} else {
					UtilTouch.isEnabled = false;
					GetUpSnake(); // ヘビ起こし失敗
				}
			} else if(ActionNum == 11){
				//ホース拾う
				if(isRedTowelGet && !isHoseGet) {
					isHoseGet = true;
					HoseObj.SetActive(false);
					int index = 4;
					ItemDialogManager.OpenDialog (index);
					ItemsManager.SetItem(new int[]{index});
					PlaySound.Play (GetItemSound);	
				}
			} else if(ActionNum == 12){
				//ScopをHaveItemエリアに置く
				if(isScopFall){
					int index = 5;
					Action12_ScopObj.SetActive(false);
					ItemDialogManager.OpenDialog (index);
					ItemsManager.SetItem(new int[]{index});
					PlaySound.Play (GetItemSound);
				}
			} else if(ActionNum == 13){
				//洗濯物干し場の洗濯物干し棹を外す
				if (!isMonohoshiZaoGet) {
					isMonohoshiZaoGet = true;
					SpRendMonohoshizao.sprite = SpMonohoshiNashi;
					int index = 6;
					if(!ItemHistoryList.Contains(index)) {
						ItemDialogManager.OpenDialog (index);
						ItemHistoryList.Add (index);
						PlaySound.Play (GetItemSound);
					} else {
						PlaySound.Play (PutMonohoshiSound);
					}
					ItemsManager.SetItem(new int[]{index});
				}
			} else if(ActionNum == 14){
				//ねこじゃらし拾う
				int index = 7;
				ItemDialogManager.OpenDialog (index);
				ItemsManager.SetItem(new int[]{index});
				Action14_NekojarashiObj.SetActive(false);
				PlaySound.Play (GetItemSound);
			} else if(ActionNum == 4 || ActionNum == 6 || ActionNum == 7) {
				//素手で草を抜こうとする(抜けない)
				UtilTouch.isEnabled = false;
				float movedX = 0.72f;
				float movedY = -0.63f;
				if(ActionNum == 4){
					Action4_KusaObj.SetActive (false);
					GirlObj.transform.localPosition = new Vector3 (Action4_KusaObj.transform.localPosition.x + movedX,
					                                               Action4_KusaObj.transform.localPosition.y + movedY,
					                                               Action4_KusaObj.transform.localPosition.z);
				} else if(ActionNum == 6){
					Action6_KusaObj.SetActive (false);
					GirlObj.transform.localPosition = new Vector3 (Action6_KusaObj.transform.localPosition.x + movedX,
					                                               Action6_KusaObj.transform.localPosition.y + movedY,
					                                               Action6_KusaObj.transform.localPosition.z);
				} else if(ActionNum == 7){
					Action7_KusaObj.SetActive (false);
					GirlObj.transform.localPosition = new Vector3 (Action7_KusaObj.transform.localPosition.x + movedX,
					                                               Action7_KusaObj.transform.localPosition.y + movedY,
					                                               Action7_KusaObj.transform.localPosition.z);
				}
				GirlAnimator.SetInteger("type", GIRL_NUKENAI_TOLEFT);
				DOTween.Sequence()
					.AppendInterval(1f)
						.AppendCallback(()=>{
					GirlAnimator.SetInteger("type", GIRL_NUKENAI_TOLEFT_HAA);
					Action4_KusaObj.SetActive (true);
					Action6_KusaObj.SetActive (true);
					Action7_KusaObj.SetActive (true);
					DOTween.Sequence()
						.AppendInterval(1f)
						.AppendCallback(()=>{
							GirlAnimator.SetInteger("type", GIRL_IDLE);
							UtilTouch.isEnabled = true;
						});
				});
				PlaySound.Play (GuuSound);
			} else if(ActionNum == 5 || ActionNum == 8) {
				//素手で草を抜こうとする(抜けない)
				UtilTouch.isEnabled = false;
				float movedX = -0.72f;
				float movedY = -0.63f;
				if(ActionNum == 5){
					Action5_KusaObj.SetActive (false);
					GirlObj.transform.localPosition = new Vector3 (Action5_KusaObj.transform.localPosition.x + movedX,
					                                               Action5_KusaObj.transform.localPosition.y + movedY,
					                                               Action5_KusaObj.transform.localPosition.z);
				} else if(ActionNum == 8){
					Action8_KusaObj.SetActive (false);
					GirlObj.transform.localPosition = new Vector3 (Action8_KusaObj.transform.localPosition.x + movedX,
					                                               Action8_KusaObj.transform.localPosition.y + movedY,
					                                               Action8_KusaObj.transform.localPosition.z);
				}
				GirlAnimator.SetInteger("type", GIRL_NUKENAI);
				DOTween.Sequence()
					.AppendInterval(1f)
						.AppendCallback(()=>{
					GirlAnimator.SetInteger("type", GIRL_NUKENAI_HAA);
					Action5_KusaObj.SetActive (true);
					Action8_KusaObj.SetActive (true);
					DOTween.Sequence()
						.AppendInterval(1f)
						.AppendCallback(()=>{
							GirlAnimator.SetInteger("type", GIRL_IDLE);
							UtilTouch.isEnabled = true;
						});
				});
				PlaySound.Play (GuuSound);
			}
			
		} else {
			
			//ねこじゃらしでぬこをじゃらす
			if(ActionNum == 1 && ItemVal.Equals(7)){
				// isCatOut is set at once, item 7 is removed through SlideLeftItem and Destroy,
				// and the girl's position is saved in gpos. At the third one-second step the girl
				// hides, the cat runs to x = 1 over 2s, is then placed at a fixed spot with
				// Cat_ZZZ, and the girl returns at gpos with touch enabled again.
				UtilTouch.isEnabled = false;
				isCatOut = true;
				GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
				SlideLeftItem(item);
				Destroy (item);
				Vector3 gpos = GirlObj.transform.localPosition;
				GirlObj.transform.localPosition = new Vector3 (4.881f, 0.97f, 0);
				GirlAnimator.SetInteger ("type", GIRL_NEKOJARASHI);
				NekojarashiBarabaraObj.SetActive(true);
				DOTween.Sequence()
					.AppendInterval(1f)
					.AppendCallback(()=>{
						CatKagoAnimator.SetInteger("type", CAT_KAGO_KIZUKI);
						DOTween.Sequence().AppendInterval(1f).AppendCallback(()=>{
							CatKagoAnimator.SetInteger("type", CAT_KAGO_JARE);
							DOTween.Sequence().AppendInterval(1f).AppendCallback(()=>{
								GirlObj.SetActive(false);
								CatKagoAnimator.SetInteger("type", CAT_KAGO_NOTHING);
								CatObj.SetActive(true);
								CatObj.transform.DOLocalMoveX(1f, 2f).OnComplete(()=>{
									CatObj.transform.localPosition = new Vector3(-0.172f, 0.709f, 0);
									CatAnimator.SetInteger("type", Cat_ZZZ);
									GirlObj.transform.localPosition = gpos;
									GirlObj.SetActive(true);
									GirlAnimator.SetInteger("type", GIRL_IDLE);
									UtilTouch.isEnabled = true;
								});
							});
							PlaySound.Play (NyaaSound);	
						});
					});
			}
			else if(ActionNum == 11 && ItemVal.Equals(1)){
				// Both outcomes swap item 1 by giving SetItem the used icon's local x along with
				// the new index before destroying the icon, unlike the branches that remove an
				// item through SlideLeftItem.
				if(isBlueTowelOnRed){
					GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
					int index = 2;
					ItemsManager.SetItem(new int[]{index, (int)item.transform.localPosition.x});
					Destroy (item);
					isBlueTowelOnRed = false;
					SpRendRedTowel.sprite = SpRedTowel;
					PlaySound.Play (DosaSound);
				} else {
					// Takes the red towel as item 3, shows HoseObj unless the hose was already
					// taken, and sets isRedTowelGet so the hose can be picked up.
					GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
					int index = 3;
					if(!ItemHistoryList.Contains(index)) {
						ItemDialogManager.OpenDialog (index);
						ItemHistoryList.Add (index);
					}
					ItemsManager.SetItem(new int[]{index, (int)item.transform.localPosition.x});
					Destroy (item);
					RedTowelObj.SetActive(false);
					if(!isHoseGet){
						HoseObj.SetActive(true);
					}
					isRedTowelGet = true;
					PlaySound.Play (DosaSound);
				}
			}
			else if(ActionNum == 11 && ItemVal.Equals(3)){
				// Returns the red towel: item 3 becomes item 1, the towel reappears, HoseObj is
				// hidden and isRedTowelGet is cleared, so a hose not yet taken can no longer be
				// picked up.
				GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
				int index = 1;
				ItemsManager.SetItem(new int[]{index, (int)item.transform.localPosition.x});
				Destroy (item);
				RedTowelObj.SetActive(true);
				HoseObj.SetActive(false);
				isRedTowelGet = false;
				PlaySound.Play (DosaSound);
			}
			else if(ActionNum == 11 && ItemVal.Equals(2)){
				// Puts item 2 over the red towel in exchange for item 1; the next item 1 on action
				// 11 takes it back instead of taking the red towel.
				GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
				int index = 1;
				ItemsManager.SetItem(new int[]{index, (int)item.transform.localPosition.x});
				Destroy (item);
				isBlueTowelOnRed = true;
				SpRendRedTowel.sprite = SpRedBlueTowel;
				PlaySound.Play (DosaSound);
			}
			//干し場のタオル取る
			else if(ActionNum == 2 && ItemVal.Equals(1)){
				// With item 1 the towel comes off without failing and becomes item 2; its dialog
				// opens only the first time index 2 is seen. The collider swap leaves the
				// Monohoshizao touchable for action 13 next.
				GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
				int index = 2;
				if(!ItemHistoryList.Contains(index)) {
					ItemDialogManager.OpenDialog (index);
					ItemHistoryList.Add (index);
				}
				ItemsManager.SetItem(new int[]{index, (int)item.transform.localPosition.x});
				Destroy (item);
				isBlueTowelOnMonohoshi = false;
				BlueTowelColl.enabled = false;
				MonohoshizaoColl.enabled = true;
				SpRendMonohoshizao.sprite = SpMonohoshi;
				PlaySound.Play (DosaSound);
			}
			//干し場に洗濯物干し棹戻す
			else if(ActionNum == 13 && ItemVal.Equals(6)){
				// Puts the Monohoshizao back, shows the Monohoshi without a towel and removes item
				// 6 through SlideLeftItem.
				isMonohoshiZaoGet = false;
				SpRendMonohoshizao.sprite = SpMonohoshi;
				GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
				SlideLeftItem(item);
				Destroy (item);
				PlaySound.Play (PutMonohoshiSound);
			}
			//干し場にタオル戻す(洗濯物干し棹がかかっている必要あり)
			else if(ActionNum == 13 && ItemVal.Equals(2)){
				// The towel goes back only while the Monohoshizao is in place; otherwise using
				// item 2 here does nothing.
				if(!isMonohoshiZaoGet) {
					GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
					int index = 1;
					ItemsManager.SetItem(new int[]{index, (int)item.transform.localPosition.x});
					Destroy (item);
					isBlueTowelOnMonohoshi = true;
					BlueTowelColl.enabled = true;
					MonohoshizaoColl.enabled = false;
					SpRendMonohoshizao.sprite = SpMonohoshiTowel;
					PlaySound.Play (DosaSound);
				}
			}
			//Scopを棹に当てた
			else if(ActionNum == 12 && ItemVal.Equals(6)){
				// The Scop collider stays off through the 1s pose and the 0.4s fall to y = -1.16,
				// then comes back with its offset reset to zero; isScopFall is what lets action 12
				// without an item give item 5. Item 6 is kept.
				UtilTouch.isEnabled = false;
				ScopColl.enabled = false;
				GirlAnimator.SetInteger("type", GIRL_MONOHOSHIZAO);
				GirlObj.transform.localPosition = new Vector3(-2.03f, -1.62f, 0);
				DOTween.Sequence ()
				.AppendInterval (1f)
				.AppendCallback (() => {
					Action12_ScopObj.transform.DOLocalMoveY(-1.16f, 0.4f).OnComplete(()=>{
						ScopColl.offset = new Vector2(0, 0);
						ScopColl.enabled = true;
						GirlAnimator.SetInteger("type", GIRL_IDLE);
						isScopFall = true;
						UtilTouch.isEnabled = true;
						PlaySound.Play (KonSound);
					});
				});
			}
			//ヘビを洗濯籠に入れる
			else if(ActionNum == 9 && ItemVal.Equals(1)){
				// Covers the snake with item 1, which is removed through SlideLeftItem; the snake
				// sprite becomes SpSentakuKagoUra.
				isSnakeInKago = true;
				GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
				SlideLeftItem(item);
				Destroy (item);
				SpRendSnake.sprite = SpSentakuKagoUra;
				PlaySound.Play (PutHebiSound);
			}
			//蛇口にホースをつけて水をまく
			else if(ActionNum == 3 && ItemVal.Equals(4)){
				// Watering while the snake is uncovered wakes it. Otherwise item 4 is consumed,
				// and after 1s the wet ground fades in, the left slide button is hidden and the
				// stage pans to x = 0 over 2s; the outcome then depends on isBlueTowelOnMonohoshi.
				if(!isSnakeInKago) {
					UtilTouch.isEnabled = false;
					GetUpSnake(); // ヘビ起こし失敗
				} else {
					UtilTouch.isEnabled = false;
					GameObject item = ItemsObj.transform.Find ("HaveItem"+ItemNumberNo).gameObject;
					SlideLeftItem(item);
					Destroy (item);
					GirlAnimator.SetInteger("type", GIRL_HOSE_TOLEFT);
					GirlObj.transform.localPosition = new Vector3(8.06f, -3.27f, 0);
					WaterObj.SetActive(true);
					DOTween.Sequence()
					.AppendInterval(1f)
						.AppendCallback(()=>{
							// 湿る床起動
							SpriteRenderer SpRend = WetGroundObj.GetComponent<SpriteRenderer>();
							// ToAlpha moves only the alpha channel, up to 1 over 2s, through this
							// getter and setter, and leaves the color's RGB as it is.
							DOTween.ToAlpha(
								() => SpRend.color,
								color => SpRend.color = color,
								1f,
								2f);
							GameObject parent = this.transform.parent.gameObject;
							GameObject SlideLeftButtonObj = parent.transform.Find ("SlideButton/SlideLeftButton").gameObject;
							SlideLeftButtonObj.SetActive(false);
							// Towel off the Monohoshi: after the pan the stage snaps back to x =
							// -7.2, the water hides, the left slide button returns and isGroundWet
							// is set, which is what lets the Scop dig.
							if(!isBlueTowelOnMonohoshi) {
								gameObject.transform.DOMove (new Vector2 (0f, 0), 2f).OnComplete (()=>{
									gameObject.transform.position = new Vector2(-7.2f, 0);
									WaterObj.SetActive(false);
									GirlAnimator.SetInteger("type", GIRL_IDLE);
									SlideLeftButtonObj.SetActive(true);
									isGroundWet = true;
									UtilTouch.isEnabled = true;
								});
							} else {
								// Towel still on the Monohoshi: it is shown wet and, after the
								// pan, the same MotherObj failure scene as the bare-hand towel
								// grab plays, ending in DoFailed(1) with touch still off.
								SpRendMonohoshizao.sprite = SpMonohoshiTowelNure;
								gameObject.transform.DOMove (new Vector2 (0f, 0), 2f).OnComplete (()=>{
									WaterObj.SetActive(false);
									GirlObj.transform.localPosition = new Vector3(4.66f, -3.73f, 0);
									GirlAnimator.SetInteger("type", GIRL_GAAN);
									GirlObj.GetComponent<Renderer>().sortingOrder = 115;
									MotherObj.SetActive(true);
									DOTween.Sequence()
										.AppendInterval(1f)
										.AppendCallback(()=>{
											GirlObj.transform.DOLocalMoveX(2.16f, 1.8f).OnComplete(()=>{
												MotherObj.transform.DOLocalMoveX(2.91f, 1f).OnComplete(()=>{
													DOTween.Sequence()
														.AppendInterval(1f)
														.AppendCallback(()=>{
															FailedGameManager.DoFailed(1);
														});
												});
											});
										});
								});
							}
						});
					PlaySound.Play (MizumakiSound);
				}
			}
			//スコップで草を掘る
			else if( (ActionNum == 4 && ItemVal.Equals(5)) || 
			         (ActionNum == 6 && ItemVal.Equals(5)) || 
			         (ActionNum == 7 && ItemVal.Equals(5)) ){
				// Scop on Kusa 4, 6 or 7, with item 5 kept. After 1s the Kusa hides; after 1s
				// more, on dry ground it comes back and the girl idles, while on wet ground
				// GIRL_NUKETA_TOLEFT plays and, one second later, both slide buttons are hidden,
				// p4, p6 or p7 is chosen and KusaAllUnplug(0) starts.
				UtilTouch.isEnabled = false;
				float movedX = 0.72f;
				float movedY = -0.63f;
				if(ActionNum == 4){
					GirlObj.transform.localPosition = new Vector3 (Action4_KusaObj.transform.localPosition.x + movedX,
					                                               Action4_KusaObj.transform.localPosition.y + movedY,
					                                               Action4_KusaObj.transform.localPosition.z);
				} else if(ActionNum == 6){
					GirlObj.transform.localPosition = new Vector3 (Action6_KusaObj.transform.localPosition.x + movedX,
					                                               Action6_KusaObj.transform.localPosition.y + movedY,
					                                               Action6_KusaObj.transform.localPosition.z);
				} else if(ActionNum == 7){
					GirlObj.transform.localPosition = new Vector3 (Action7_KusaObj.transform.localPosition.x + movedX,
					                                               Action7_KusaObj.transform.localPosition.y + movedY,
					                                               Action7_KusaObj.transform.localPosition.z);
				}
				GirlAnimator.SetInteger("type", GIRL_SCOP_TOLEFT);
				DOTween.Sequence()
					.AppendInterval(1f)
						.AppendCallback(()=>{
					if(ActionNum == 4){
						Action4_KusaObj.SetActive (false);
					} else if(ActionNum == 6){
						Action6_KusaObj.SetActive (false);
					} else if(ActionNum == 7){
						Action7_KusaObj.SetActive (false);
					}
					GirlAnimator.SetInteger("type", GIRL_NUKENAI_TOLEFT);
					DOTween.Sequence()
						.AppendInterval(1f)
							.AppendCallback(()=>{
							if(isGroundWet) {

								GirlAnimator.SetInteger("type", GIRL_NUKETA_TOLEFT);
								DOTween.Sequence()
									.AppendInterval(1f)
									.AppendCallback(()=>{
										// Nothing in the KusaAllUnplug chain shows these buttons
										// again, so for the rest of the stage the only pans come
										// from its 100 and 101 steps.
										GameObject parent = this.transform.parent.gameObject;
										GameObject SlideRightButtonObj = parent.transform.Find ("SlideButton/SlideRightButton").gameObject;
										SlideRightButtonObj.SetActive(false);
										GameObject SlideLeftButtonObj = parent.transform.Find ("SlideButton/SlideLeftButton").gameObject;
										SlideLeftButtonObj.SetActive(false);
										if(ActionNum == 4){
											currentArray = p4;
										} else if(ActionNum == 6){
											currentArray = p6;
										} else if(ActionNum == 7){
											currentArray = p7;
										}
										KusaAllUnplug(0);
									});
								PlaySound.Play (SuponSound);	
							} else {
								GirlAnimator.SetInteger("type", GIRL_NUKENAI_TOLEFT_HAA);
								if(ActionNum == 4){
									Action4_KusaObj.SetActive (true);
								} else if(ActionNum == 6){
									Action6_KusaObj.SetActive (true);
								} else if(ActionNum == 7){
									Action7_KusaObj.SetActive (true);
								}
								DOTween.Sequence()
									.AppendInterval(1f)
									.AppendCallback(()=>{
										GirlAnimator.SetInteger("type", GIRL_IDLE);
										UtilTouch.isEnabled = true;
								});
							}
						});
					PlaySound.Play (GuuSound);
				});
				PlaySound.Play (ZakuzakuSound);	
			}
			//スコップで草を掘る
			else if( (ActionNum == 5 && ItemVal.Equals(5)) ||
			         (ActionNum == 8 && ItemVal.Equals(5))           ){
				// Same flow for Kusa 5 and 8, with the girl on their left and the non-TOLEFT
				// poses; on wet ground it chooses p5 or p8.
				UtilTouch.isEnabled = false;
				float movedX = -0.72f;
				float movedY = -0.63f;
				if(ActionNum == 5){
					GirlObj.transform.localPosition = new Vector3 (Action5_KusaObj.transform.localPosition.x + movedX,
					                                               Action5_KusaObj.transform.localPosition.y + movedY,
					                                               Action5_KusaObj.transform.localPosition.z);
				} else if(ActionNum == 8){
					GirlObj.transform.localPosition = new Vector3 (Action8_KusaObj.transform.localPosition.x + movedX,
					                                               Action8_KusaObj.transform.localPosition.y + movedY,
					                                               Action8_KusaObj.transform.localPosition.z);
				}
				GirlAnimator.SetInteger("type", GIRL_SCOP);
				DOTween.Sequence()
					.AppendInterval(1f)
						.AppendCallback(()=>{
					if(ActionNum == 5){
						Action5_KusaObj.SetActive (false);
					} else if(ActionNum == 8){
						Action8_KusaObj.SetActive (false);
					}
					GirlAnimator.SetInteger("type", GIRL_NUKENAI);
					DOTween.Sequence()
						.AppendInterval(1f)
						.AppendCallback(()=>{
							if(isGroundWet) {

								GirlAnimator.SetInteger("type", GIRL_NUKETA);
								DOTween.Sequence()
									.AppendInterval(1f)
									.AppendCallback(()=>{
										GameObject parent = this.transform.parent.gameObject;
										GameObject SlideRightButtonObj = parent.transform.Find ("SlideButton/SlideRightButton").gameObject;
										SlideRightButtonObj.SetActive(false);
										GameObject SlideLeftButtonObj = parent.transform.Find ("SlideButton/SlideLeftButton").gameObject;
										SlideLeftButtonObj.SetActive(false);
										if(ActionNum == 5){
											currentArray = p5;
										} else if(ActionNum == 8){
											currentArray = p8;
										}
										KusaAllUnplug(0);
									});
								PlaySound.Play (SuponSound);	
							} else {
								GirlAnimator.SetInteger("type", GIRL_NUKENAI_HAA);
								if(ActionNum == 5){
									Action5_KusaObj.SetActive (true);
								} else if(ActionNum == 8){
									Action8_KusaObj.SetActive (true);
								}
								DOTween.Sequence()
									.AppendInterval(1f)
									.AppendCallback(()=>{
										GirlAnimator.SetInteger("type", GIRL_IDLE);
										UtilTouch.isEnabled = true;
									});
							}
						});
					PlaySound.Play (GuuSound);
				});
				PlaySound.Play (ZakuzakuSound);	
			}
		}
		
		///////////////////////////////////
		
		
	}


	/// 選択したInView表示の処理
	protected override void SetActionInView(int ItemIndex, int ItemVal) {
		HideActionInView();	//表示している動詞が有れば全て非表示にする
		selectedViewItemIndex = ItemIndex;	//選択した動詞番号
	}	
}
