/// <summary>
/// 脱出/掃除 087 / SojikiCatGorogoro
/// 「猫がゴロゴロ」
/// </summary>

using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// A cleaning stage in which the girl sweeps three dust piles with the broom and wipes the mirror
/// with a wet cloth to clear it; the results are driven by the action ids passed to StartAction.
/// Sweeping at the mother makes her angry, and Update then turns that into a failure.
/// </summary>
public class SojikiCatGorogoro : StageManager {

	/// <summary>
	/// 猫
	/// </summary>
	[SerializeField]
	GameObject CatObj;
	/// <summary>
	/// Fetched in SetStageIndividual. The cat's "type" integer is set from the CAT_* values.
	/// </summary>
	Animator CatAnimator;
	/// <summary>
	/// Declared but not read here. Update only samples the mother's and the girl's state.
	/// </summary>
	AnimatorStateInfo CatAnimatorStateInfo;


	/// <summary>
	/// 女の子
	/// </summary>
	[SerializeField]
	GameObject GirlObj;
	/// <summary>
	/// Driven through the "type" integer parameter with the GIRL_* values. Update reads its state
	/// only while the mother's angry clip is past its end.
	/// </summary>
	Animator GirlAnimator;
	AnimatorStateInfo GirlAnimatorStateInfo;


	/// <summary>
	/// 母
	/// </summary>
	[SerializeField]
	GameObject MotherObj;
	/// <summary>
	/// Update polls this state every frame to detect the end of the angry clip.
	/// </summary>
	Animator MotherAnimator;
	AnimatorStateInfo MotherAnimatorStateInfo;


	/// <summary>
	/// ウリウリしてるのはなんの音
	/// </summary>
	[SerializeField]
	GameObject SoundUriuriObj;

	/// <summary>
	/// シュッシュッ
	/// </summary>
	[SerializeField]
	GameObject SoundSyuboObj;


	/// <summary>
	/// ゴミ1
	/// </summary>
	[SerializeField]
	GameObject Action1_GomiObj;

	/// <summary>
	/// ゴミ2
	/// </summary>
	[SerializeField]
	GameObject Action2_GomiObj;

	/// <summary>
	/// ゴミ3
	/// </summary>
	[SerializeField]
	GameObject Action3_GomiObj;

	/// <summary>
	/// 掃除できる場所:猫
	/// </summary>
	[SerializeField]
	GameObject Action4_CatZoneObj;

	/// <summary>
	/// 掃除できる場所:母
	/// </summary>
	[SerializeField]
	GameObject Action5_MotherZoneObj;



	/// <summary>
	/// 蛇口の水
	/// </summary>
	[SerializeField]
	GameObject Action8_JaguichiWaterObj;
	/// <summary>
	/// Enabled exactly while isWater is true. Action 8 toggles both together.
	/// </summary>
	SpriteRenderer SpRendJaguichiWater;


	/// <summary>
	/// ロッカーを開ける/閉める:閉じてるロッカー
	/// </summary>
	[SerializeField]
	GameObject Action10_Locker_Door_CloseObj;

	/// <summary>
	/// ロッカーを開ける/閉める:開いてるロッカー
	/// </summary>
	[SerializeField]
	GameObject Action11_Locker_Door_OpenObj;


	/// <summary>
	/// 鍵のロッカーを開ける/閉める:閉じてるロッカー
	/// </summary>
	[SerializeField]
	GameObject Action20_KeyLocker_Door_CloseObj;

	/// <summary>
	/// 鍵のロッカーを開ける/閉める:開いてるロッカー
	/// </summary>
	[SerializeField]
	GameObject Action21_KeyLocker_Door_OpenObj;


	/// <summary>
	/// ほうき
	/// </summary>
	[SerializeField]
	GameObject Action12_SojikiObj;

	/// <summary>
	/// 雑巾バケツ
	/// </summary>
	[SerializeField]
	GameObject Action13_BucketObj;
	/// <summary>
	/// Loaded from Resources under the stage name. It replaces the bucket's sprite once action 13
	/// has taken the cloth.
	/// </summary>
	Sprite SpBucketKara;
	SpriteRenderer SpRendBucket;
	/// <summary>
	/// Enabled only while the key locker is open and the cloth has not been taken. The used bucket
	/// stays visible but cannot be tapped.
	/// </summary>
	BoxCollider2D BucketColl;


	/// <summary>
	/// 姿見
	/// </summary>
	[SerializeField]
	GameObject Action30_Sugatami_FrameObj;
	/// <summary>
	/// Faded to alpha 1 over 2 seconds during the mirror-wiping sequence.
	/// </summary>
	SpriteRenderer SpRendMirrorClean;
	/// <summary>
	/// Disabled as soon as wiping starts, so the mirror action cannot be triggered a second time.
	/// </summary>
	BoxCollider2D SugatamiColl;


	/// <summary>
	/// Its SpriteRenderer is faded in over 0.4 seconds after the clean mirror has fully appeared.
	/// </summary>
	[SerializeField]
	GameObject KirakiraObj;


	/// <summary>
	/// ロッカーの鍵をさす場所
	/// </summary>
	[SerializeField]
	GameObject Action25_KeyLocker_KeyAreaObj;


	/// <summary>
	/// クローズアップビューアでそうじクリアになるあたり
	/// </summary>
	[SerializeField]
	GameObject ActionInView28_GetKeyAreaObjObj;

	/// <summary>
	/// 台所の扉の台
	/// </summary>
	[SerializeField]
	GameObject KitchenBaseObj;

	/// <summary>
	/// 汚い姿見顔
	/// </summary>
	[SerializeField]
	GameObject SugatamiMirror_GrungeObj;

	/// <summary>
	/// きれいな姿見顔
	/// </summary>
	[SerializeField]
	GameObject SugatamiMirror_CleanObj;


	/// <summary>
	/// 台所の戸を開く扉
	/// </summary>
	[SerializeField]
	GameObject Action31_KitchenLeftDoorOpenObj;

	/// <summary>
	/// 台所の戸を閉じる扉
	/// </summary>
	[SerializeField]
	GameObject Action32_KitchenLeftDoorCloseObj;



	/// <summary>
	/// ステージ個別フラグ：ほうきゲット
	/// </summary>
	bool isSojikiGet;

	/// <summary>
	/// ステージ個別フラグ：雑巾ゲット
	/// </summary>
	bool isZokinGet;

	/// <summary>
	/// ステージ個別フラグ：鍵ロッカー開いている
	/// </summary>
	bool isKeyLockerOpen;

	/// <summary>
	/// ステージ個別フラグ：蛇口の水が出ている
	/// </summary>
	bool isWater;

	/// <summary>
	/// Set at the start of the mirror action. Success needs this flag plus all three dust objects
	/// inactive, whichever of dust 1, dust 3 or the mirror finishes last.
	/// </summary>
	bool isSugatamiClean;



	/// <summary>
	/// Values written to the girl Animator's "type" integer. The animator controller maps them to
	/// states such as "Girl@CleanerDoMother".
	/// </summary>
	const int GIRL_IDLE = 0;
	const int GIRL_CLEANER_DO = 1;
	const int GIRL_CLEANER_DO_MOTHER = 2;
	const int GIRL_CLEANER_GAAN = 3;
	const int GIRL_CLEANER_DO_CAT = 4;
	const int GIRL_PEACE = 5;

	/// <summary>
	/// Poses for the mirror-wiping sequence: first 6 (sit), then 7 after 2 seconds.
	/// </summary>
	const int GIRL_ZOKIN_SIT = 6;
	const int GIRL_ZOKIN_STAND = 7;


	const int CAT_IDLE = 0;
	const int CAT_RUN_TO_LEFT = 1;
	const int CAT_GOROGORO = 2;


	const int MOTHER_IDLE = 0;
	const int MOTHER_BATABATA = 1;
	const int MOTHER_ANGRY = 2;


	/// <summary>
	/// 台所開ける
	/// </summary>
	[SerializeField]
	AudioClip KitchenDoorOpenSound;

	/// <summary>
	/// 台所閉める
	/// </summary>
	[SerializeField]
	AudioClip KitchenDoorCloseSound;

	/// <summary>
	/// ロッカー開ける
	/// </summary>
	[SerializeField]
	AudioClip LockerOpenSound;

	/// <summary>
	/// ロッカー閉める
	/// </summary>
	[SerializeField]
	AudioClip LockerCloseSound;

	/// <summary>
	/// 鍵使う
	/// </summary>
	[SerializeField]
	AudioClip KeyOpenSound;


	/// <summary>
	/// 掃除する
	/// </summary>
	[SerializeField]
	AudioClip CleanerSound;

	/// <summary>
	/// 鏡きゅきゅ
	/// </summary>
	[SerializeField]
	AudioClip KagamiKyukyuSound;

	/// <summary>
	/// 蛇口から水が出る
	/// </summary>
	[SerializeField]
	AudioClip JaguchiWaterSound;

	/// <summary>
	/// 蛇口の水が止まる
	/// </summary>
	[SerializeField]
	AudioClip JaguchiStopSound;

	/// <summary>
	/// 雑巾を濡らす
	/// </summary>
	[SerializeField]
	AudioClip ZokinWetSound;

	/// <summary>
	/// ネーって言う
	/// </summary>
	[SerializeField]
	AudioClip NyaaSound;

	/// <summary>
	/// キラン鏡
	/// </summary>
	[SerializeField]
	AudioClip KiranSound;

	//女の子の雑巾アクションの位置
	Vector3 girl_zokin_pos = new Vector3(0.76f, -0.04f, 0);



	protected override void Awake(){
		base.Awake();
	}

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {

		// Nothing runs once the stage has ended (isUpdateStop) or while the time scale is below 1.
		if(isUpdateStop || Time.timeScale < 1) return;

		//母の様子
		MotherAnimatorStateInfo = MotherAnimator.GetCurrentAnimatorStateInfo(0);

		//母怒り
		if(MotherAnimatorStateInfo.IsName("Mother@AngryHocho") && MotherAnimatorStateInfo.normalizedTime > 1.0){

			// normalizedTime above 1.0 means the angry clip has played through once. From then on,
			// the girl, if she is still sweeping the mother, is switched to the shocked pose.
			GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo(0);
			if(GirlAnimatorStateInfo.IsName("Girl@CleanerDoMother")){
				GirlAnimator.SetInteger("type", GIRL_CLEANER_GAAN);

				// Cuts the cleaner sound that was started when the sweep began.
				PlaySound.Stop();
			}

			//怒られて失敗
			if(MotherAnimatorStateInfo.normalizedTime > 1.5){

				// Set before DoFailed so that later frames return early and the failure fires only
				// once. It fires at 1.5, half a clip length after the girl reacts.
				isUpdateStop = true;
				FailedGameManager.DoFailed(1);
			}



		}


	}



	/// <summary>
	/// ステージ個別設定初期化（各ステージ派生先で定義する）
	/// </summary>
	protected override void SetStageIndividual(){

		stageWidth = 14.4f;
		
		HintManager.SetHintContentButtonPos(2);


		//ステージデータ読み込み後
		base.SetStageIndividual();


		//アニメータの取得
		CatAnimator = CatObj.GetComponent<Animator>();
		// Animators and components are cached here rather than in Awake, after the base stage
		// setup has run.
		GirlAnimator = GirlObj.GetComponent<Animator>();
		MotherAnimator = MotherObj.GetComponent<Animator>();


		//コライダの取得
		BucketColl = Action13_BucketObj.GetComponent<BoxCollider2D>();
		SugatamiColl = Action30_Sugatami_FrameObj.GetComponent<BoxCollider2D>();


		//スプライトレンダラの取得
		SpRendBucket = Action13_BucketObj.GetComponent<SpriteRenderer>();
		SpRendMirrorClean = SugatamiMirror_CleanObj.GetComponent<SpriteRenderer>();
		SpRendJaguichiWater = Action8_JaguichiWaterObj.GetComponent<SpriteRenderer>();


		//バケツの画像を取得
		SpBucketKara = Resources.Load<Sprite> ("Stage/" + stageName + "/Bucket");

	}

	/// <summary>
	/// ステージ個別設定初期化(miss統合より後)（各ステージ派生先で定義する）
	/// </summary>
	protected override void SetStageIndividualMissionAfter(){
	
	}






	/// <summary>
	/// カップボード扉Actionを変更する
	/// </summary>
	/// <param name="isOpen">If set to <c>true</c> is open.</param>
	void ChangeLockerDoor(bool isOpen) {

		// Opening hides the broom if it was already taken, so it never reappears. The key slot is
		// hidden while this locker is open. On close it is shown again only if the key has not yet
		// been used, so the key can only be inserted with the upper locker shut.
		if (isOpen) {
			Action10_Locker_Door_CloseObj.SetActive(false);
			Action11_Locker_Door_OpenObj.SetActive(true);

			//ほうき
			if (!isSojikiGet) {
				Action12_SojikiObj.SetActive(true);
			} else {
				Action12_SojikiObj.SetActive(false);
			}

			Action25_KeyLocker_KeyAreaObj.SetActive(false);

		} else {
			Action10_Locker_Door_CloseObj.SetActive(true);
			Action11_Locker_Door_OpenObj.SetActive(false);
			//ほうき
			Action12_SojikiObj.SetActive(false);

			if (!isKeyLockerOpen) {
				Action25_KeyLocker_KeyAreaObj.SetActive(true);
			}
		}


	}


	/// <summary>
	/// 鍵トビラActionを変更する
	/// </summary>
	/// <param name="isOpen">If set to <c>true</c> is open.</param>
	void ChangeKeyLockerDoor(bool isOpen) {

		// The bucket is shown whenever the key locker is open. Its collider depends on isZokinGet
		// so the cloth can be taken once. Closing hides the bucket and turns its collider off.
		if (isOpen) {
			Action20_KeyLocker_Door_CloseObj.SetActive(false);
			Action21_KeyLocker_Door_OpenObj.SetActive(true);

			if (!isZokinGet) {
				BucketColl.enabled = true;
			} else {
				BucketColl.enabled = false;
			}
			Action13_BucketObj.SetActive(true);

		} else {
			Action20_KeyLocker_Door_CloseObj.SetActive(true);
			Action21_KeyLocker_Door_OpenObj.SetActive(false);

			Action13_BucketObj.SetActive(false);
			BucketColl.enabled = false;
		}

	}


	/// <summary>
	/// Action開始処理
	/// </summary>
	public override void StartAction(params int[] param) {


		//アクションID
		int actionId = param[0];

		// With more than one parameter, the call must carry three: param[1] is the held-item slot
		// index and param[2] is the id of the item being used. A null actionInViewId marks a plain
		// tap on the scene.
		int? actionInViewItemIndex = null, actionInViewId = null;
		if (1 < param.Length) {
			actionInViewItemIndex = param[1];
			actionInViewId = param[2];
		}





		//アクションInViewでないとき
		if (actionInViewId == null) {


			//台所をあける
			if (actionId == 31) {

				// Actions 31 and 32 swap the same two door objects in opposite directions, each
				// playing its own sound.
				Action31_KitchenLeftDoorOpenObj.SetActive(false);
				Action32_KitchenLeftDoorCloseObj.SetActive(true);

				PlaySound.Play(KitchenDoorCloseSound);

			//台所をしめる
			} else if (actionId == 32) {

				Action31_KitchenLeftDoorOpenObj.SetActive(true);
				Action32_KitchenLeftDoorCloseObj.SetActive(false);


				PlaySound.Play(KitchenDoorOpenSound);




			//カップボードをあける
			} else if (actionId == 10) {

				ChangeLockerDoor(true);

				PlaySound.Play(LockerOpenSound);

			//カップボードをしめる
			} else if (actionId == 11) {

				ChangeLockerDoor(false);


				PlaySound.Play(LockerCloseSound);




			//カップボード下をあける
			} else if (actionId == 20) {

				// Until the key has been inserted (action 25 with item 1), tapping the lower door
				// does nothing and plays no sound.
				if(isKeyLockerOpen) {
					ChangeKeyLockerDoor(true);

					PlaySound.Play(LockerOpenSound);
				}

			//カップボード下をしめる
			} else if (actionId == 21) {

				ChangeKeyLockerDoor(false);


				PlaySound.Play(LockerCloseSound);




			//ほうきゲット
			} else if (actionId == 12) {
				// Keeps ChangeLockerDoor from showing the broom again. Item 7 is the id the
				// sweeping branches below require as actionInViewId.
				isSojikiGet = true;

				Action12_SojikiObj.SetActive(false);

				int itemVal = 7;

				ItemDialogManager.OpenDialog(itemVal);
				ItemsManager.SetItem(itemVal);


				PlaySound.Play(GetItemSound);

			//雑巾バケツゲット
			} else if (actionId == 13) {
				// Item 2 is the id the tap branch accepts for wetting at the tap.
				isZokinGet = true;

				SpRendBucket.sprite = SpBucketKara;

				BucketColl.enabled = false;

				int itemVal = 2;

				ItemDialogManager.OpenDialog(itemVal);
				ItemsManager.SetItem(itemVal);


				PlaySound.Play(GetItemSound);


			//クローズアップで　鍵ゲット
			} else if (actionId == 28) {
				// Item 1 is added as a new entry and shown in the dialog. Item 1 is the id the
				// key-slot action 25 accepts.
				int item1ItemVal = 1;

				ItemsManager.SetItem(item1ItemVal);


				int itemVal = 8;
				// The item currently open in the close-up, recorded by SetActionInView, is
				// replaced in place. Item 8 is placed at the same x position, the view switches to
				// it, and the old object is destroyed afterwards. Find must succeed, or
				// .gameObject throws.
				GameObject goItem = ItemsObj.transform.Find("HaveItem" + selectedViewItemIndex).gameObject;
				int itemIndex = ItemsManager.SetItem(itemVal, (int)goItem.transform.localPosition.x);

				OpenViewItem(itemIndex, itemVal);


				ItemDialogManager.OpenDialog(item1ItemVal);


				Destroy(goItem);


				PlaySound.Play(GetItemSound);


			} else if (actionId == 8) {
				// Each tap flips the water, e.g. off→on shows the stream and plays the running
				// sound, and the next tap stops it.
				if (isWater) {
					SpRendJaguichiWater.enabled = false;
					isWater = false;


					PlaySound.Play(JaguchiStopSound);

				} else {
					SpRendJaguichiWater.enabled = true;
					isWater = true;


					PlaySound.Play(JaguchiWaterSound);

				}
			}






		//アクションInViewのとき
		} else {




			//ゴミ　ほうきでアクションInViewタップ
			if (actionId == 1 && actionInViewId == 7) {

				//タップ不可
				UtilTouch.isEnabled = false;


				//ゴミ1を隠す
				Action1_GomiObj.SetActive(false);

				//女の子を移動し始める
				GirlObj.transform.localPosition = new Vector3(
					Action1_GomiObj.transform.localPosition.x - 1.7f,
					Action1_GomiObj.transform.localPosition.y,
					GirlObj.transform.localPosition.z);
				
				// The girl is snapped 1.7 units left of the dust, so she appears to sweep it. The
				// reward follows after 1.6 seconds.
				GirlAnimator.SetInteger("type", GIRL_CLEANER_DO);



				Sequence seq = DOTween.Sequence();
				seq.AppendInterval(1.6f).
				AppendCallback(() => {

					//アイテムセット
					int itemVal = 6;

					//全部終わっていたらクリア
					if(!Action1_GomiObj.activeSelf 
						&& !Action2_GomiObj.activeSelf 
						&& !Action3_GomiObj.activeSelf 
						&& isSugatamiClean)
					{
						// On the final task the reward item 6 is added without a dialog, touch
						// stays disabled, and success is reported 1 second later.
						GirlAnimator.SetInteger("type", GIRL_PEACE);
						isUpdateStop = true;

						ItemsManager.SetItem(itemVal);


						Sequence seq1 = DOTween.Sequence();
						seq1.AppendInterval(1.0f).
						AppendCallback(() => {

							SuccessGameManager.DoSuccess(2);


						});

					} else {

						ItemDialogManager.OpenDialog(itemVal);
						ItemsManager.SetItem(itemVal);


						//女の子：思考しだす
						GirlAnimator.SetInteger("type", GIRL_IDLE);


						PlaySound.Play(GetItemSound);

					}



				});


				PlaySound.Play(CleanerSound);



			//ゴミ2 ほうきでアクションInViewタップ
			} else if (actionId == 2 && actionInViewId == 7) {

				//タップ不可
				UtilTouch.isEnabled = false;


				//ゴミ2を隠す
				Action2_GomiObj.SetActive(false);

				//女の子を移動し始める
				GirlObj.transform.localPosition = new Vector3(
					Action2_GomiObj.transform.localPosition.x - 1.7f,
					Action2_GomiObj.transform.localPosition.y,
					GirlObj.transform.localPosition.z);
				
				// Same flow as dust 1 with item 4, but this branch never checks for stage success.
				GirlAnimator.SetInteger("type", GIRL_CLEANER_DO);



				Sequence seq = DOTween.Sequence();
				seq.AppendInterval(1.6f).
				AppendCallback(() => {

					//アイテムセット
					int itemVal = 4;

					ItemDialogManager.OpenDialog(itemVal);
					ItemsManager.SetItem(itemVal);


					//女の子：思考しだす
					GirlAnimator.SetInteger("type", GIRL_IDLE);


					PlaySound.Play(GetItemSound);


				});


				PlaySound.Play(CleanerSound);




			//ゴミ3 ほうきでアクションInViewタップ
			} else if (actionId == 3 && actionInViewId == 7) {

				//タップ不可
				UtilTouch.isEnabled = false;


				//ゴミ3を隠す
				Action3_GomiObj.SetActive(false);

				//女の子を移動し始める
				GirlObj.transform.localPosition = new Vector3(
					Action3_GomiObj.transform.localPosition.x - 1.7f,
					Action3_GomiObj.transform.localPosition.y,
					GirlObj.transform.localPosition.z);
				
				GirlAnimator.SetInteger("type", GIRL_CLEANER_DO);



				Sequence seq = DOTween.Sequence();
				seq.AppendInterval(1.6f).
				AppendCallback(() => {

					//アイテムセット
					int itemVal = 5;

					//全部終わっていたらクリア
					if(!Action1_GomiObj.activeSelf 
						&& !Action2_GomiObj.activeSelf 
						&& !Action3_GomiObj.activeSelf 
						&& isSugatamiClean)
					{
						// Same completion rule as dust 1; here the reward is item 5.
						GirlAnimator.SetInteger("type", GIRL_PEACE);
						isUpdateStop = true;

						ItemsManager.SetItem(itemVal);


						Sequence seq1 = DOTween.Sequence();
						seq1.AppendInterval(1.0f).
						AppendCallback(() => {

							SuccessGameManager.DoSuccess(2);


						});

					} else {

						ItemDialogManager.OpenDialog(itemVal);
						ItemsManager.SetItem(itemVal);


						//女の子：思考しだす
						GirlAnimator.SetInteger("type", GIRL_IDLE);


						PlaySound.Play(GetItemSound);

					}



				});


				PlaySound.Play(CleanerSound);



			//掃除できる場所：猫 ほうきでアクションInViewタップ
			} else if (actionId == 4 && actionInViewId == 7) {

				//タップ不可
				UtilTouch.isEnabled = false;


				//掃除できる場所：猫を隠す
				Action4_CatZoneObj.SetActive(false);

				//「ウリウリ 効果音」の出現
				SoundUriuriObj.SetActive(true);

				//女の子を移動し始める
				GirlObj.transform.localPosition = new Vector3(
					CatObj.transform.localPosition.x - 2.2f,
					CatObj.transform.localPosition.y,
					GirlObj.transform.localPosition.z);
				
				// The zone is hidden first so the cat can be swept only once. The cat purrs for
				// 3.6 seconds, then runs to (7.32, -3.61) over 1 second, and touch returns only
				// when that move completes.
				CatAnimator.SetInteger("type", CAT_GOROGORO);
				GirlAnimator.SetInteger("type", GIRL_CLEANER_DO_CAT);


				Sequence seq = DOTween.Sequence();
				seq.AppendInterval(3.6f).
				AppendCallback(() => {


					CatObj.transform.
					DOLocalMove(new Vector3(7.32f, -3.61f, CatObj.transform.localPosition.z), 1.0f)
					.OnStart(() => {
						
						//「ウリウリ 効果音」の消去
						SoundUriuriObj.SetActive(false);


						//猫走る
						CatAnimator.SetInteger("type", CAT_RUN_TO_LEFT);
						//女の子：思考しだす
						GirlAnimator.SetInteger("type", GIRL_IDLE);


					})
					.OnComplete(() => {

						//猫停止
						CatAnimator.SetInteger("type", CAT_IDLE);

						UtilTouch.isEnabled = true;


					});



				});


				PlaySound.Play(CleanerSound);

				PlaySound.Play(NyaaSound);



			//掃除できる場所：母 ほうきでアクションInViewタップ
			} else if (actionId == 5 && actionInViewId == 7) {

				//タップ不可
				UtilTouch.isEnabled = false;


				//掃除できる場所：母を隠す
				Action5_MotherZoneObj.SetActive(false);

				//「シュッシュッ」の出現
				SoundSyuboObj.SetActive(true);

				//女の子を移動し始める
				GirlObj.transform.localPosition = new Vector3(
					MotherObj.transform.localPosition.x - 2.1f,
					MotherObj.transform.localPosition.y - 1.0f,
					GirlObj.transform.localPosition.z);
				
				// One second later the mother turns angry. Touch is never re-enabled on this path,
				// because Update ends the stage with a failure once her angry clip finishes.
				MotherAnimator.SetInteger("type", MOTHER_BATABATA);
				GirlAnimator.SetInteger("type", GIRL_CLEANER_DO_MOTHER);


				Sequence seq = DOTween.Sequence();
				seq.AppendInterval(1.0f).
				AppendCallback(() => {


					//「シュッシュッ」の消去
					SoundSyuboObj.SetActive(false);


					//母キレる
					MotherAnimator.SetInteger("type", MOTHER_ANGRY);


				});



				PlaySound.Play(CleanerSound);



			//鍵ロッカーの鍵をさす場所 鍵でアクションInViewタップ
			} else if (actionId == 25 && actionInViewId == 1) {

				// Unlocks action 20 and stops ChangeLockerDoor from re-showing the key slot.
				isKeyLockerOpen = true;



				//ロッカーに鍵を差し込む
				GameObject go = ItemsObj.transform.Find("HaveItem" + actionInViewItemIndex).gameObject;
				// The remaining items slide left before the key's object is destroyed.
				SlideLeftItem(go);
				Destroy(go);



				//鍵ロッカーの鍵をさす場所を隠す
				Action25_KeyLocker_KeyAreaObj.SetActive(false);


				PlaySound.Play(KeyOpenSound);




			//水の音関連：雑巾でアクションInViewタップ
			} else if (actionId == 8 && actionInViewId == 2) {

				// The cloth only becomes wet while water is running. Item 3 takes the dry cloth's
				// x position, and the sound plays either way. Item 3 is the id the mirror action
				// 30 accepts.
				if (isWater) {

					//アイテム消して
					GameObject go = ItemsObj.transform.Find("HaveItem" + actionInViewItemIndex).gameObject;
					HaveItem item = go.GetComponent<HaveItem>();


					//濡れた雑巾ゲット
					int itemVal = 3;
					ItemsManager.SetItem(itemVal, (int)go.transform.localPosition.x);

					Destroy(go);


					ItemDialogManager.OpenDialog(itemVal);
				}

				PlaySound.Play(ZokinWetSound);




			//姿見（フレーム）：汚い姿見顔に　濡れた雑巾でアクションInViewタップ
			} else if (actionId == 30 && actionInViewId == 3) {


				// The flag and the disabled collider together make this branch run once, even if
				// the same tap arrives again.
				if (!isSugatamiClean) {
									//タップ不可
							    	UtilTouch.isEnabled = false;

								isSugatamiClean = true;

								SugatamiColl.enabled = false;


								//雑巾アクションの場所へ瞬間移動
								GirlObj.transform.localPosition = girl_zokin_pos;


								//女の子思考停止　雑巾アクション開始
								GirlAnimator.SetInteger("type", GIRL_ZOKIN_SIT);




								// Timeline: 2 s sitting, then standing while the clean mirror
								// fades in over 2 s, then the sparkle fades in. Since
								// isSugatamiClean is already true, the check depends only on the
								// three dust objects. If they are done, success follows 1.6 s
								// later; otherwise touch is restored.
								Sequence seq = DOTween.Sequence();
								seq.AppendInterval(2.0f).
								AppendCallback(() => {



									//女の子　立って踊る動き開始
									GirlAnimator.SetInteger("type", GIRL_ZOKIN_STAND);



									//ぼやーっとから くっきり
									SpRendMirrorClean.DOFade(1.0f, 2.0f)
							    	.OnComplete(()=> {


								    	KirakiraObj.GetComponent<SpriteRenderer>().DOFade(1.0f, 0.4f);


								    	//掃除完了はゴミを捨ててから
								    	if(!Action1_GomiObj.activeSelf 
								    		&& !Action2_GomiObj.activeSelf 
								    		&& !Action3_GomiObj.activeSelf 
								    		&& isSugatamiClean) 
								    	{
								    		isUpdateStop = true;

									    	//女の子　ピース決め
											GirlAnimator.SetInteger("type", GIRL_PEACE);


											Sequence seq1 = DOTween.Sequence();
											seq1.AppendInterval(1.6f).
											AppendCallback(() => {
										    	SuccessGameManager.DoSuccess(2);
											});

								    } else {

									    	//女の子：思考しだす
											GirlAnimator.SetInteger("type", GIRL_IDLE);
									    	//タップ可
									    	UtilTouch.isEnabled = true;

								    }



										// Plays once the mirror is fully clear, in both the
										// success and non-success branches.
										PlaySound.Play(KiranSound);


							    	});
							});



								// Starts immediately, alongside the 2-second sitting phase.
								PlaySound.Play(KagamiKyukyuSound);



				}

			}
		}

	}






    /// <summary>
    /// クローズアップビューアアクション配置設定
    /// </summary>
    /// <param name="ItemIndex">所持品リストのインデックス</param>
    /// <param name="ItemVal">所持品リストの値</param>
    protected override void SetActionInView(int ItemIndex, int ItemVal) {
    	
    	//アイテムビューを非表示
    	HideActionInView();


    	//どれか一つに該当する



    	//ゴミ2で拾ったもの
    	if (ItemVal == 4) {
    		//クローズアップビューアで鍵が取れるあたり
			ActionInView28_GetKeyAreaObjObj.GetComponent<ActionInViewManager>().SetPosition();




    	}



    	//クローズアップビューアでどのアイテムを使っているか
    	selectedViewItemIndex = ItemIndex;

    }


	

}
