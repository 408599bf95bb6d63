/*
 * Runs one tap-driven stage: StartAction takes an action index, optionally followed by the
 * selected item's index and value, and routes it to the door toggles, the Jaguchi water, the
 * kettle and Conro, the TV remote and the cat pickup. The shared bool flags tie these together, so
 * the outcome of a tap depends on what happened earlier. Filling the kettle (item 2 becomes item 3
 * at the running water), setting it on the Conro and lighting the switch calls KettleBoiling,
 * which sends the mother away on a timed walk. During that walk the remote changes the TV, the
 * father turns and the cat appears, and taking the cat wins. Either the mother's return with the
 * cat not taken, or using the remote while she is not walking, ends in failure.
 */
using UnityEngine;

using DG.Tweening;


public class FatherSenaka : StageManager
{
	AnimatorStateInfo CatAnimatorStateInfo;
	[SerializeField]GameObject GirlObj;
	Animator GirlAnimator;
	AnimatorStateInfo GirlAnimatorStateInfo;
	
	[SerializeField]GameObject MotherObj;
	Animator MotherAnimator;
	AnimatorStateInfo MotherAnimatorStateInfo;
	SpriteRenderer SpRendMother;

	[SerializeField]GameObject FatherObj;
	Animator FatherAnimator;

	[SerializeField]GameObject Action30_TVScreen_Obj;
	Animator TVScreenAnimator;
	AnimatorStateInfo TVAnimatorStateInfo;

	[SerializeField]GameObject KitchenConroFire_Obj;
	[SerializeField]GameObject KitchenConroSwitch_Obj;
	
	[SerializeField]GameObject Action16_KitchenRightDoorOpen_Obj;
	BoxCollider2D KitchenRightDoorOpenColl;

	[SerializeField]GameObject Action12_KitchenCenterDoorClose_Obj;
	[SerializeField]GameObject Action13_KitchenRightDoorClose_Obj;
	BoxCollider2D KitchenRightDoorCloseColl;
	[SerializeField]GameObject Action14_KitchenLeftDoorOpen_Obj;
	[SerializeField]GameObject Action11_KitchenLeftDoorClose_Obj;

	
	[SerializeField]GameObject Action15_KitchenCenterDoorOpen_Obj;


	[SerializeField]GameObject Action20_KitchenConroArea_Obj;
	[SerializeField]GameObject Action21_KitchenConroSwitchArea_Obj;
	
	[SerializeField]GameObject Action8_JaguchiWater_Obj;
	SpriteRenderer SpRendJaguichiWater;

	[SerializeField]GameObject Action17_Kettle_Obj;
	[SerializeField]GameObject Action18_Rimocon_Obj;

	
	[SerializeField]GameObject KettleOnConroObj;
	SpriteRenderer SpRendKettleOnConro;
	Animator KettleOnConroAnimator;

	[SerializeField]GameObject SmileLineObj;
	[SerializeField]GameObject SoundPiObj;
	[SerializeField]GameObject SoundGotsunObj;

	[SerializeField]GameObject Action4_ShinbunArea_Obj;
	[SerializeField]GameObject ShinbunshiOnGroundObj;
	
	[SerializeField]GameObject Action5_Cat_Obj;
	



	/// <summary>
	/// Fixed local positions the girl snaps to before her channel-change and cat-pickup animations,
	/// so those animations always start from the same place.
	/// </summary>
	Vector3 girlChannelPos = new Vector3(-1.49f, -1.22f, 0f);
	Vector3 girlGetCatPos = new Vector3(1.81f, -2.95f, 0f);


	/// <summary>
	/// The mother walks from the start point to the stop point and back in KettleBoiling; the angry
	/// and Gotsun points are where she is placed for the ending poses.
	/// </summary>
	Vector3 motherFireStartPos = new Vector3(-2.25f, -1.51f, 0f);
	Vector3 motherFireStopPos = new Vector3(6.96f, -0.05f, 0f);

	Vector3 motherAngryPos = new Vector3(-2.9f, -1.51f, 0f);
	Vector3 motherGotsunPos = new Vector3(-3.58f, -1.26f, 0f);



	// 笑い顔のsprite
	Vector3 FatherSmileLinePos = new Vector3(2.03f, 0.9f, 0f);

	
	/// <summary>
	/// Each constant group is written to the matching animator's integer parameter "type"; the TV
	/// values are not in sequence, so BOKE is 3 while NATURE and BASEBALL are 1 and 2.
	/// </summary>
	const int GIRL_IDLE = 0;
	const int GIRL_CHANNEL_CHANGE = 1;
	const int GIRL_GET_CAT = 2;
	

	const int CONRO_KETTLE_IDLE = 0;
	const int CONRO_KETTLE_BOILING = 1;


	const int FATHER_IDLE = 0;
	const int FATHER_GUIGUI = 1;
	const int FATHER_FURIKAERI = 2;
	const int FATHER_SENAKA = 3;


	const int MOTHER_IDLE = 0;
	const int MOTHER_FUNNY = 1;
	const int MOTHER_WALK = 2;
	const int MOTHER_FIRE_STOP = 3;
	const int MOTHER_WALK_TOLEFT = 4;
	const int MOTHER_GOTSUN = 5;
	const int MOTHER_ANGRY = 6;

	const int TV_MANZAI_IDLE = 0;
	const int TV_MANZAI_BOKE = 3;
	const int TV_NATURE = 1;
	const int TV_BASEBALL = 2;

	/// <summary>
	/// Read by ChangeKitchenRightDoor, which does not close the right door while this is true.
	/// </summary>
	bool isKitchenCenterDoorOpen = false;

	/// <summary>
	/// Progress flags shared by StartAction, KettleBoiling and the delayed callbacks; isMotherWalk
	/// marks the window in which the remote can safely change the TV, and isMotherGotsun blocks the
	/// cat pickup and keeps later callbacks from turning touch back on once failure has begun.
	/// </summary>
	bool isKettleGet = false;
	bool isJaguchiOutWater = false;
	bool isConroSwitchOn = false;
	bool isKettleInWater = false;
	bool isKettleOnConro = false;
	bool isMotherWalk = false;
	bool isCatGet = false;
	bool isMotherGotsun =false;


	/// <summary>
	/// Kept in fields so KettleBoiling and GenkotsuMother can pause, resume or kill them;
	/// FatherGuiguiSequence is assigned only by action 4.
	/// </summary>
	Sequence MotherFunnySequence;
	Sequence FatherGuiguiSequence;

	/// <summary>
	/// Captured once in SetStageIndividual so the mother can be put back exactly when she returns
	/// to a manzai TV.
	/// </summary>
	int motherDefSortingOrder;
	Vector3 motherDefPos;

    
	[SerializeField]AudioClip KitchenDoorOpenSound;
	[SerializeField]AudioClip KitchenDoorCloseSound;
	[SerializeField]AudioClip TVSwitchSound;
	[SerializeField]AudioClip JaguchiWaterSound;
	[SerializeField]AudioClip JaguchiStopSound;
	[SerializeField]AudioClip PutSound;
	[SerializeField]AudioClip ConroSwitchSound;
	[SerializeField]AudioClip KettleShuShuSound;
	[SerializeField]AudioClip GotsunSound;
	[SerializeField]AudioClip NyaaSound;
	[SerializeField]AudioClip ShaSound;
	[SerializeField]AudioClip KettleWaterSound;



	protected override void Awake ()
	{
		base.Awake ();
	}

	void Start ()
	{
	}


	void Update ()
	{
		if (isUpdateStop || Time.timeScale < 1f) return;
	}




	protected override void SetStageIndividual ()
	{
		stageWidth = 14.4f;
		HintManager.SetHintContentButtonPos(3);

		base.SetStageIndividual ();
		
		// Components are looked up once here, and every later handler uses these cached
		// references.
		GirlAnimator = GirlObj.GetComponent<Animator>();
		MotherAnimator = MotherObj.GetComponent<Animator>();
		FatherAnimator = FatherObj.GetComponent<Animator>();
		KettleOnConroAnimator = KettleOnConroObj.GetComponent<Animator>();
		
		TVScreenAnimator = Action30_TVScreen_Obj.GetComponent<Animator>();

		
		KitchenRightDoorCloseColl = Action13_KitchenRightDoorClose_Obj.GetComponent<BoxCollider2D>();
		KitchenRightDoorOpenColl = Action16_KitchenRightDoorOpen_Obj.GetComponent<BoxCollider2D>();

		SpRendMother = MotherObj.GetComponent<SpriteRenderer>();
		SpRendJaguichiWater = Action8_JaguchiWater_Obj.GetComponent<SpriteRenderer>();

		SpRendKettleOnConro = KettleOnConroObj.GetComponent<SpriteRenderer>();


		// Read before anything moves the mother, so they hold the scene's starting values.
		motherDefSortingOrder = SpRendMother.sortingOrder;
		motherDefPos = MotherObj.transform.localPosition;

		// 母のおふざけシーケンス（2秒ごとに行われる）
		MotherFunnySequence = DOTween.Sequence().SetLoops(-1).AppendInterval (2f).AppendCallback (()=>{
			
			// Runs every 2 seconds for as long as the loop is alive (SetLoops(-1) repeats
			// forever): if the mother's base layer is in Mother@IdleSit, the TV, the mother and
			// the smile line switch to the funny pose; on any other state all three reset, so the
			// pose flips back on the following tick.
			MotherAnimatorStateInfo = MotherAnimator.GetCurrentAnimatorStateInfo (0);
            if (MotherAnimatorStateInfo.IsName("Mother@IdleSit"))
            {
			    TVScreenAnimator.SetInteger("type", TV_MANZAI_BOKE);

			    MotherAnimator.SetInteger("type", MOTHER_FUNNY);
			    SmileLineObj.SetActive(true);
            }
            else
            {
                TVScreenAnimator.SetInteger("type", TV_MANZAI_IDLE);

                MotherAnimator.SetInteger("type", MOTHER_IDLE);
                SmileLineObj.SetActive(false);
            }
		});
	}

	protected override void SetStageIndividualMissionAfter()
	{
	}




	// 母げんこつイベントライン
	void GenkotsuMother()
	{
		// The funny loop is killed, not paused, because this path always ends in failure and it
		// must not restart the smile line or the TV.
		SmileLineObj.SetActive(false);
        
		MotherFunnySequence.Kill(false);

		// Same channel-change pose as the remote branch in StartAction; the girl is snapped to
		// girlChannelPos first.
		GirlObj.transform.localPosition = girlChannelPos;
		GirlAnimator.SetInteger("type", GIRL_CHANNEL_CHANGE);

		// 少女のアニメーションを待って行う (0.6は、少女のアニメーションが開始されるまでの時間)
		DOTween.Sequence ().AppendInterval (0.6f).AppendCallback (()=>{
			TVScreenAnimator.SetInteger("type", TV_NATURE);
			SoundPiObj.SetActive(true);


			// 0.6秒後に音の表示を消す
			DOTween.Sequence().AppendInterval (0.6f).AppendCallback (()=>{
				SoundPiObj.SetActive(false);
			});

			// Timing from the call: the TV changes at 0.6 s, the mother appears at 1.6 s, the
			// shake and sound come at 2.1 s and DoFailed(1) runs at 3.1 s.
			DOTween.Sequence ().AppendInterval (1f).AppendCallback (()=>{
		
				// ゲームオーバー
				MotherObj.transform.localPosition = motherGotsunPos;
				MotherAnimator.SetInteger("type", MOTHER_GOTSUN);

				DOTween.Sequence ().AppendInterval (0.5f).AppendCallback (()=>{
					SoundGotsunObj.SetActive(true);
					GirlObj.transform.DOShakePosition (0.6f, 0.2f, 10, 90f);

					DOTween.Sequence ().AppendInterval (1f).AppendCallback (()=>{
						FailedGameManager.DoFailed (1);
					});

					PlaySound.Play (GotsunSound);
				});

			});

			PlaySound.Play (TVSwitchSound);

		});
	}




	// お湯がわくをイベントライン
	void KettleBoiling()
	{
		// Setting isMotherWalk opens the window in which action 30 with the remote changes
		// channels instead of failing at once.
		isMotherWalk = true;
		
		// Paused rather than killed so the manzai branch below can resume it with Play.
		MotherFunnySequence.Pause ();

		// Hiding both Conro tap areas stops the kettle or switch from being touched while the
		// mother is away; only the manzai return shows them again.
		Action20_KitchenConroArea_Obj.SetActive(false);
		Action21_KitchenConroSwitchArea_Obj.SetActive(false);

		
		KettleOnConroAnimator.SetInteger("type", CONRO_KETTLE_BOILING);

		TVScreenAnimator.SetInteger("type", TV_MANZAI_IDLE);

		SmileLineObj.SetActive(false);
		




		MotherObj.transform.localPosition = motherFireStartPos;
		// Sorting order 75 is applied only for the walk and is restored from motherDefSortingOrder
		// on the manzai return.
		SpRendMother.sortingOrder = 75;
		MotherAnimator.SetInteger("type", MOTHER_WALK);
			
		// The round trip takes 5 s out, a 1 s stop and 5 s back, so the player has about 11 s
		// before the TV state below is checked.
		MotherObj.transform.DOLocalMove(motherFireStopPos, 5f).OnComplete(()=>{
				
			MotherAnimator.SetInteger("type", MOTHER_FIRE_STOP);


			// コンロの火を止める
			KitchenConroSwitch_Obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			// The fire is turned off directly, without the rotate tween action 21 uses, and
			// isConroSwitchOn is cleared so a later switch tap starts from off.
			KitchenConroFire_Obj.SetActive(false);
			isConroSwitchOn = false;
			
			KettleOnConroAnimator.SetInteger("type", CONRO_KETTLE_IDLE);


			DOTween.Sequence().AppendInterval(1f).AppendCallback(()=>{
				
			
				MotherAnimator.SetInteger("type", MOTHER_WALK_TOLEFT);
				
				MotherObj.transform.DOLocalMove(motherFireStartPos, 5f).OnComplete(()=>{
					
					// Checked only once the mother is back, so any channel change made during the
					// 11 s decides which of the three endings runs.
					TVAnimatorStateInfo = TVScreenAnimator.GetCurrentAnimatorStateInfo (0);


					// TVがマンザイの時はもとに戻る
					if (TVAnimatorStateInfo.IsName("TV@ManzaiIdle"))
					{
						// Manzai return: the mother's sort order, position and pose are reset, the
						// funny loop resumes and both Conro areas come back, so the kettle can be
						// boiled again.
						SpRendMother.sortingOrder = motherDefSortingOrder;
						MotherObj.transform.localPosition = motherDefPos;
						MotherAnimator.SetInteger("type", MOTHER_IDLE);

						MotherFunnySequence.Play ();
						
						Action20_KitchenConroArea_Obj.SetActive(true);
						Action21_KitchenConroSwitchArea_Obj.SetActive(true);

						isConroSwitchOn = false;
						isMotherWalk = false;
						
						return;
					} 
					// 猫を取っているときは怒る、取っていないときはゲームオーバー
					else if (isCatGet)
					{
						// 怒っているアニメーション
						MotherObj.transform.localPosition = motherAngryPos;
						MotherAnimator.SetInteger("type", MOTHER_ANGRY);
					} else {

						// Both paths reach the same Gotsun ending; the first one also scrolls the
						// stage back so the scene is in view.
						UtilTouch.isEnabled =  false;
						isMotherGotsun = true;

						// A negative x on this stage's transform means it is scrolled away from
						// the origin; it is moved back to (0,0) over 1 s and the mother only
						// strikes once it arrives.
						if (gameObject.transform.position.x < 0f)
						{
							// As below, the newspaper sequence is killed and the girl shown again.
							FatherGuiguiSequence.Kill(false);
							FatherAnimator.SetInteger("type", FATHER_IDLE);
							GirlObj.transform.localPosition = girlChannelPos;
							GirlObj.SetActive(true);
							
							// Stops any tween still running on the stage transform so it cannot
							// fight the DOMove below.
							gameObject.transform.DOKill(false);
							GameObject manageObj = gameObject.transform.parent.gameObject;


							// Both slide buttons are found by path under the parent and hidden so
							// the player cannot scroll away during the ending.
							GameObject SlideLeftButton_Obj = manageObj.transform.Find("SlideButton/SlideLeftButton").gameObject;
							SlideLeftButton_Obj.SetActive(false);
							GameObject SlideRightButton_Obj = manageObj.transform.Find("SlideButton/SlideRightButton").gameObject;
							SlideRightButton_Obj.SetActive(false);

							gameObject.transform.DOMove(new Vector2(0f, 0f), 1f).OnComplete(()=>{
								
								MotherObj.transform.localPosition = motherGotsunPos;
								MotherAnimator.SetInteger("type", MOTHER_GOTSUN);

								DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>{
									SoundGotsunObj.SetActive(true);
									
									GirlObj.transform.DOShakePosition(0.6f, 0.2f, 10, 90f);
									DOTween.Sequence().AppendInterval (1f).AppendCallback (()=>{
										FailedGameManager.DoFailed(1);
									});
									PlaySound.Play(GotsunSound);


								});
							});

						} else {
							// Ending the action 4 sequence and re-showing the girl makes sure she
							// is visible for the shake even if the Father Guigui pose had hidden
							// her.
							FatherGuiguiSequence.Kill(false);
							FatherAnimator.SetInteger("type", FATHER_IDLE);


							//ゲームオーバー
							GirlObj.transform.localPosition = girlChannelPos;
							GirlObj.SetActive(true);
							
							MotherObj.transform.localPosition = motherGotsunPos;
							MotherAnimator.SetInteger("type", MOTHER_GOTSUN);

							DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>{
								SoundGotsunObj.SetActive(true);
								
								GirlObj.transform.DOShakePosition(0.6f, 0.2f, 10, 90f);
								DOTween.Sequence().AppendInterval (1f).AppendCallback (()=>{
									FailedGameManager.DoFailed(1);
								});
								PlaySound.Play(GotsunSound);
							});

						}


					}
				});
				
			});
				
		});
		
		
		// The sound plays at once, before any of the delayed callbacks above.
		PlaySound.Play(KettleShuShuSound);
	}

	/// <summary>
	/// Exactly one of the closed and open door objects is active at a time; action 11 opens the
	/// door from the closed object and action 14 closes it from the open one.
	/// </summary>
	void ChangeKitchenLeftDoor(bool isOpen)
	{
		if (isOpen)
		{
			Action11_KitchenLeftDoorClose_Obj.SetActive(false);
			Action14_KitchenLeftDoorOpen_Obj.SetActive(true);
		} else {
			Action11_KitchenLeftDoorClose_Obj.SetActive(true);
			Action14_KitchenLeftDoorOpen_Obj.SetActive(false);
		}
	}

	/// <summary>
	/// While the center door is open, both right-door colliders are disabled so the right door
	/// cannot be tapped; closing the center door enables them again.
	/// </summary>
	void ChangeKitchenCenterDoor(bool isOpen)
	{
		isKitchenCenterDoorOpen = isOpen;

		if (isOpen)
		{
			Action12_KitchenCenterDoorClose_Obj.SetActive(false);
			Action15_KitchenCenterDoorOpen_Obj.SetActive(true);
			
			KitchenRightDoorCloseColl.enabled = false;
			KitchenRightDoorOpenColl.enabled = false;

		} else {
			Action12_KitchenCenterDoorClose_Obj.SetActive(true);
			Action15_KitchenCenterDoorOpen_Obj.SetActive(false);
			
			KitchenRightDoorCloseColl.enabled = true;
			KitchenRightDoorOpenColl.enabled = true;
		}
	}

	/// <summary>
	/// Opening shows Action17_Kettle_Obj unless isKettleGet is set, so the kettle appears only
	/// once; closing is skipped entirely while the center door is open.
	/// </summary>
	void ChangeKitchenRightDoor(bool isOpen)
	{
		if (isOpen)
		{
			Action13_KitchenRightDoorClose_Obj.SetActive(false);
			Action16_KitchenRightDoorOpen_Obj.SetActive(true);
			
			if (isKettleGet)
			{
				Action17_Kettle_Obj.SetActive(false);
			} else {
				Action17_Kettle_Obj.SetActive(true);
			}

			
		} else {
			
			if (!isKitchenCenterDoorOpen)
			{
				Action13_KitchenRightDoorClose_Obj.SetActive(true);
				Action16_KitchenRightDoorOpen_Obj.SetActive(false);
				Action17_Kettle_Obj.SetActive(false);
			}

		}
	}



	public override void StartAction (params int[] param)
	{
		// param[0] is the action index; when more than one value is passed, param[1] and param[2]
		// are read as the selected item's slot index and item value, so callers with an item pass
		// three values.
		int actionIndex = param [0];

		int? ViewItemIndex = null;
		int? ViewItemParam = null;
        

		// 選択しているアイテム番号がある場合
		if (1 < param.Length) {
			ViewItemIndex = param [1];
			ViewItemParam = param [2];
		}


		// アイテムを選択していない場合
		if (ViewItemParam == null) {
			
			// ドアの開閉
			if (actionIndex == 11)
			{
				// Indices 11 to 13 open the left, center and right doors and 14 to 16 close them,
				// each with its matching sound.
				ChangeKitchenLeftDoor(true);
				PlaySound.Play(KitchenDoorOpenSound);
				
			} else if (actionIndex == 12)
			{
				ChangeKitchenCenterDoor(true);
				PlaySound.Play(KitchenDoorOpenSound);
				
			} else if (actionIndex == 13)
			{
				ChangeKitchenRightDoor(true);
				PlaySound.Play(KitchenDoorOpenSound);
				
			} else if (actionIndex == 14)
			{
				ChangeKitchenLeftDoor(false);
				PlaySound.Play(KitchenDoorCloseSound);
				
			} else if (actionIndex == 15)
			{
				ChangeKitchenCenterDoor(false);
				PlaySound.Play(KitchenDoorCloseSound);
				
			} else if (actionIndex == 16)
			{
				ChangeKitchenRightDoor(false);
				PlaySound.Play(KitchenDoorCloseSound);
			} 


			// 蛇口から水を出す/止める
			else if (actionIndex == 8)
			{
				// Each tap toggles the water sprite and isJaguchiOutWater, which the item branch
				// for action 8 checks before filling the kettle.
				if (isJaguchiOutWater)
				{
					SpRendJaguichiWater.enabled = false;
					isJaguchiOutWater = false;
					PlaySound.Play(JaguchiStopSound);

				} else {
					SpRendJaguichiWater.enabled = true;
					isJaguchiOutWater = true;
					PlaySound.Play(JaguchiWaterSound);
				}



			// 新聞をとる
			} else if (actionIndex == 4)
			{
				
				// Touch stays off for the 1.2 s Father Guigui pose, during which the girl is
				// hidden; the sequence is stored so the failure path in KettleBoiling can kill it.
				UtilTouch.isEnabled = false;
				
				GirlObj.SetActive(false);
				FatherAnimator.SetInteger("type", FATHER_GUIGUI);

				FatherGuiguiSequence = DOTween.Sequence().AppendInterval(1.2f).AppendCallback(()=>{
					
					GirlObj.transform.localPosition = girlChannelPos;

					GirlObj.SetActive(true);
					FatherAnimator.SetInteger("type", FATHER_IDLE);
					
					UtilTouch.isEnabled =  true;

				});



			// リモコンをとる
			} else if (actionIndex == 18)
			{
				// Item 1 is later checked as ViewItemParam == 1 for the TV in action 30.
				Action18_Rimocon_Obj.SetActive(false);
				
				int getItemIndex = 1;
				
				ItemDialogManager.OpenDialog (getItemIndex);
				ItemsManager.SetItem(getItemIndex);
				
				PlaySound.Play (GetItemSound);


			// ケトルをとる
			} else if (actionIndex == 17)
			{
				// Set before the dialog so later right-door openings keep the kettle hidden.
				isKettleGet = true;

				Action17_Kettle_Obj.SetActive(false);
				
				int getItemIndex = 2;
				
				ItemDialogManager.OpenDialog (getItemIndex);
				ItemsManager.SetItem(getItemIndex);
				
				PlaySound.Play (GetItemSound);


			// コンロのケトルをとる
			} else if (actionIndex == 20)
			{

				// Tapping the Conro area with no item always hides the kettle sprite; an item is
				// handed back only if one was placed, as 3 if it was filled and 2 otherwise.
				SpRendKettleOnConro.enabled = false;
				
				if (isKettleOnConro)
				{
					
					if (isKettleInWater)
					{
						
						ItemsManager.SetItem (3);
					} else {
						ItemsManager.SetItem (2);
					}
					
					isKettleOnConro = false;
				}
				
				PlaySound.Play(ShaSound);

			// コンロの火をつけるボタンを押す
			} else if (actionIndex == 21)
			{
				// The switch state and fire change only when the 0.2 s rotation finishes, so a
				// second tap inside that time still reads the old isConroSwitchOn.
				if (isConroSwitchOn)
				{
					KitchenConroSwitch_Obj.transform.DOLocalRotate(new Vector3 (0f, 0f, 0f), 0.2f, RotateMode.Fast).OnComplete(()=>{
						KitchenConroFire_Obj.SetActive(false);
						isConroSwitchOn = false;
						
						KettleOnConroAnimator.SetInteger("type", CONRO_KETTLE_IDLE);
					});
					PlaySound.Play(ConroSwitchSound);
				} else {
					KitchenConroSwitch_Obj.transform.DOLocalRotate(new Vector3 (0f, 0f, 90f), 0.2f, RotateMode.Fast).OnComplete(()=>{
						
						KitchenConroFire_Obj.SetActive(true);
						isConroSwitchOn = true;


						// Lighting the Conro under a filled kettle starts KettleBoiling; with an
						// empty kettle or none, only the fire turns on.
						if (isKettleOnConro && isKettleInWater)
						{
							KettleBoiling();
						}
					});
					PlaySound.Play(ConroSwitchSound);
				}


			// 猫を取る
			} else if (actionIndex == 5 && !isMotherGotsun)
			{
				// The !isMotherGotsun guard blocks this once failure has begun; touch stays off
				// and DoSuccess(2) runs 1 s later.
				UtilTouch.isEnabled = false;


				isCatGet = true;
				Action5_Cat_Obj.SetActive(false);
				
				// Order 101 draws the girl over the rest of the scene during the pickup animation.
				GirlObj.GetComponent<Renderer>().sortingOrder = 101;
				GirlObj.transform.localPosition = girlGetCatPos;
				
				GirlAnimator.SetInteger("type", GIRL_GET_CAT);
				
				
				DOTween.Sequence().AppendInterval(1f).AppendCallback(()=>{
					SuccessGameManager.DoSuccess (2);
				});
				
				PlaySound.Play (NyaaSound);
			}





			// アイテムを選択している場合
		} else {
			
			// 蛇口から水を取る
			if (actionIndex == 8)
			{
				// With the empty kettle (value 2) selected, the held item is swapped for item 3
				// only while the water runs; the return is reached either way, so the Conro checks
				// below are skipped for action 8.
				if (ViewItemParam == 2)
				{
					// アイテムを取る場合で、蛇口から水が出ている時
					if (isJaguchiOutWater)
					{
						GameObject removeItemObj = ItemsObj.transform.Find("HaveItem" + ViewItemIndex).gameObject;
							
						int getItemIndex = 3;
						// The new item is placed at the old slot's local x so it takes the same
						// place in the item bar before the old object is destroyed.
						ItemsManager.SetItem (getItemIndex, (int)removeItemObj.transform.localPosition.x);
						Destroy (removeItemObj);
						ItemDialogManager.OpenDialog (getItemIndex);
						isKettleInWater = true;
                        PlaySound.Play(KettleWaterSound);
					}

					return;
				}
			}
				
			
			// 空のケトルをコンロのケトル置き場に置く
			if (actionIndex == 20 || actionIndex == 21)
			{
				
				// Either Conro area accepts the empty kettle; it is placed idle and cannot boil,
				// because isKettleInWater is checked only for item 3.
				if (ViewItemParam == 2)
				{
					SpRendKettleOnConro.enabled = true;
					isKettleOnConro = true;
					
					
					KettleOnConroAnimator.SetInteger("type", CONRO_KETTLE_IDLE);
					
					
					GameObject removeItemObj = ItemsObj.transform.Find("HaveItem" + ViewItemIndex).gameObject;
					SlideLeftItem(removeItemObj);
					Destroy(removeItemObj);
					
					PlaySound.Play(PutSound);
					
					
					return;
				}
			}

			// 水の入ったケトルをコンロのケトル置き場に置く
			if (actionIndex == 20 || actionIndex == 21 )
			{
				
				// The filled kettle boils at once if the switch is already on; otherwise it waits
				// until action 21 lights the switch.
				if (ViewItemParam == 3)
				{
					SpRendKettleOnConro.enabled = true;
					isKettleOnConro = true;
					
					if (isConroSwitchOn && isKettleInWater)
					{
						KettleBoiling();
					} else {
						KettleOnConroAnimator.SetInteger("type", CONRO_KETTLE_IDLE);
					}
					
					GameObject removeItemObj = ItemsObj.transform.Find("HaveItem" + ViewItemIndex).gameObject;
					SlideLeftItem(removeItemObj);
					Destroy(removeItemObj);
					
					PlaySound.Play(PutSound);

					
					
					return;
				}
			}
			
			// テレビのスイッチを入れる
			if (actionIndex == 30)
			{
				// Item value 1 is the remote given by action 18; any other item on the TV does
				// nothing.
				if (ViewItemParam == 1)
				{
					
					// The first remote use changes ManzaiIdle to Nature, and the second changes
					// Nature to Baseball; in any other TV state the tap does nothing.
					TVAnimatorStateInfo = TVScreenAnimator.GetCurrentAnimatorStateInfo (0);

					// 母が帰ってくる前
					if (isMotherWalk)
					{
						// マンザイの時
						if (TVAnimatorStateInfo.IsName("TV@ManzaiIdle"))
						{
							// Touch is blocked for the 0.6 s sound display and comes back when it
							// ends.
							UtilTouch.isEnabled =  false;

							GirlObj.transform.localPosition = girlChannelPos;
							GirlAnimator.SetInteger("type", GIRL_CHANNEL_CHANGE);
							SoundPiObj.SetActive(true);
							TVScreenAnimator.SetInteger("type", TV_NATURE);

							DOTween.Sequence().AppendInterval(0.6f).AppendCallback(()=>{
								SoundPiObj.SetActive(false);
								UtilTouch.isEnabled =  true;
							});
							PlaySound.Play(TVSwitchSound);
						} 
						else if (TVAnimatorStateInfo.IsName("TV@Nature"))
						{
							UtilTouch.isEnabled = false;

							// The Shinbun tap area is removed for good, so action 4 can no longer
							// hide the girl after this point.
							Action4_ShinbunArea_Obj.SetActive(false);

							GirlObj.transform.localPosition = girlChannelPos;
							GirlAnimator.SetInteger("type", GIRL_CHANNEL_CHANGE);
							SoundPiObj.SetActive(true);
							TVScreenAnimator.SetInteger("type", TV_BASEBALL);
							
							DOTween.Sequence().AppendInterval(0.6f).AppendCallback(()=>{

								SoundPiObj.SetActive(false);
								// At 0.6 s the father turns and the newspaper drops; at 1.6 s he
								// shows his back, the cat becomes tappable and the smile line
								// moves to FatherSmileLinePos.
								FatherAnimator.SetInteger("type", FATHER_FURIKAERI);
								
								ShinbunshiOnGroundObj.SetActive(true);
									
								DOTween.Sequence().AppendInterval(1f).AppendCallback(()=>{
									
                                    FatherAnimator.SetInteger("type", FATHER_SENAKA);
                                    
									Action5_Cat_Obj.SetActive(true);
									
									SmileLineObj.transform.localPosition = FatherSmileLinePos;
									SmileLineObj.SetActive(true);
                                    
                                    
									// If the mother has already begun the Gotsun ending during
									// these delays, touch stays off.
									if (!isMotherGotsun)
									{
										// ゲームオーバーでないなら、活動再開
										UtilTouch.isEnabled = true;
									}
								});
								
							});
							PlaySound.Play(TVSwitchSound);
						}

					// 母が帰ってきた後→ゲームオーバー
					} else {
						
						// Using the remote while the mother is not walking, before any boiling or
						// after a manzai return, starts GenkotsuMother and always fails.
						UtilTouch.isEnabled =  false;
						isMotherGotsun = true;
						
						GenkotsuMother();
					}
				}
				
			}

		}
	}

	protected override void SetActionInView (int ItemIndex, int ItemVal)
	{
		// Only the slot index is kept in selectedViewItemIndex; ItemVal is not stored here.
		HideActionInView ();


		//全て表消滅
		//舞台監督用に選択している番号を保持
		selectedViewItemIndex = ItemIndex;
	}
}
