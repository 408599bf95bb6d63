/*
 * Runs one puzzle stage as a StageManager subclass, with a girl, a cat and a third character
 * driven through integer "type" parameters on their Animators. StartAction receives every tap and
 * item use and branches on the area number, using beerType, isMaskGet, isGrassGet and each
 * Animator's current layer-0 state as shared puzzle state. Three timed sequences end the stage:
 * WalkGirl, CrashWall and SetNininbaori, built from DOTween moves and sequences. WalkGirl ends in
 * SuccessGameManager.DoSuccess or FailedGameManager.DoFailed, and CrashWall ends in DoFailed.
 * SetStageIndividual must run before any action, because it caches the Animators, renderers,
 * sprites and the girl's start position that the other methods read.
 */
using UnityEngine;
using DG.Tweening;

public class OshaberiObachan : StageManager
{
	[SerializeField] GameObject GirlObj;
	[SerializeField] GameObject CatObj;
	[SerializeField] GameObject ObachanObj;

	/// <summary>
	/// Each AnimatorStateInfo field is refreshed with GetCurrentAnimatorStateInfo(0) right before
	/// it is checked, so it only holds the layer-0 state at that moment.
	/// </summary>
	Animator CatAnimator;
	AnimatorStateInfo CatAnimatorStateInfo;
	Animator GirlAnimator;
	AnimatorStateInfo GirlAnimatorStateInfo;
	BoxCollider2D GirlColl;
	BoxCollider2D CatColl;
	Animator ObachanAnimator;
	AnimatorStateInfo ObachanAnimatorStateInfo;

	[SerializeField] GameObject Action2_GomiObj;
	[SerializeField] GameObject Action3_BlockHibiObj;
	[SerializeField] GameObject Action5_SunGlassAreaObj;
	[SerializeField] GameObject SunGlassObj;
	[SerializeField] GameObject ActionInView4_GetBatAreaObj;
	[SerializeField] GameObject ActionInView7_BeerBoxAreaObj;
	[SerializeField] GameObject ActionInView8_MaskAreaObj;

	[SerializeField] GameObject Action1_BeerBoxAreaObj;
	[SerializeField] GameObject BeerBoxObj;

	[SerializeField] GameObject Action10_WalkButtonObj;

	[SerializeField] GameObject Action21_GirlFaceObj;
	[SerializeField] GameObject Action20_CatFaceObj;


	[SerializeField] GameObject SoundPechakuchaObj;
	[SerializeField] GameObject SmileLineObj;
	[SerializeField] GameObject SoundDogyaObj;

	/// <summary>
	/// Filled in SetStageIndividual. The sprites come from Resources paths built from stageName,
	/// and Resources.Load gives null when no asset exists at a path.
	/// </summary>
	SpriteRenderer SpRendBlockHibi;
	BoxCollider2D BlockHibiColl;
	SpriteRenderer SpRendBeerBox;
	Sprite SpHibiOpen;
	Sprite SpBeerBox;
	Sprite SpBeerBoxUra;
	Sprite SpBeerBoxMask;

	/// <summary>
	/// isMaskGet is set only by the area 8 item combine and later decides whether item 7 or 8 is
	/// handed out. isGrassGet makes Tiptoe run at most once.
	/// </summary>
	bool isMaskGet;
	bool isGrassGet;


	/// <summary>
	/// Each value is written to the Animator integer parameter "type". The numbers do not follow
	/// declaration order (GIRL_IDLE_MASK is 14), so a new state needs a number no other GIRL_
	/// constant uses.
	/// </summary>
	const int GIRL_IDLE = 0;
	const int GIRL_IDLE_MASK = 14;
	const int GIRL_IDLE_GLASS = 15;
	const int GIRL_IDLE_GLASS_MASK = 16;

	const int GIRL_WALK = 1;
	const int GIRL_ASE = 2;
	const int GIRL_WALK_MASK = 3;
	const int GIRL_MASK_ASE = 4;
	const int GIRL_WALK_GLASS = 5;
	const int GIRL_GLASS_ASE = 6;
	const int GIRL_WALK_GLASS_MASK = 7;
	const int GIRL_GLASS_MASK_ASE = 8;
	const int GIRL_BAT_CRASH = 9;
	const int GIRL_TIPTOE = 10;
	const int GIRL_SET_NININBAORI = 11;
	const int GIRL_IDLE_NININBAORI = 12;
	const int GIRL_WALK_NININBAORI = 13;


	const int CAT_IDLE = 0;
	const int CAT_IDLE_MASK = 6;
	const int CAT_IDLE_GLASS = 7;
	const int CAT_IDLE_GLASS_MASK = 8;
	const int CAT_RUN = 1;
	const int CAT_GAAN = 2;
	const int CAT_WALK = 3;
	const int CAT_WALK_GLASS = 4;
	const int CAT_WALK_MASK = 5;

	const int OBACHAN_IDLE = 0;
	const int OBACHAN_GIRARI = 1;
	const int OBACHAN_WALK = 2;
	const int OBACHAN_PECHAKUCHA = 3;
	const int OBACHAN_ANGRY = 4;

	/// <summary>
	/// girl_def_pos is read from the scene in SetStageIndividual. The other vectors are fixed local
	/// positions used as DOLocalMove targets or teleport points.
	/// </summary>
	Vector3 girl_def_pos;
	Vector3 girl_crash_pos = new Vector3(-2.51f, -1.99f, 0f);
	Vector3 girl_tiptoe_pos = new Vector3(0.45f, -0.38f, 0f);
	Vector3 girl_way_walk = new Vector3(5.56f, -3.46f, 0f);
	Vector3 girl_finish_walk = new Vector3(12.47f, -3.46f, 0f);

	Vector3 cat_way_walk = new Vector3(4.6f, -3.89f, 0f);
	Vector3 obachan_finish_pos = new Vector3(6.75f, -1.29f, 0f);

	Vector3 obachan_angry_start_pos = new Vector3(4.2f, -2.66f, 0f);
	Vector3 obachan_angry_finish_pos = new Vector3(-0.55f, -2.66f, 0f);

	/// <summary>
	/// beerType takes the values "top", "bottom" or "non". Placing item 6 sets "top", placing 7 or
	/// 8 sets "bottom", and any tap on area 1 sets "non". While it is "non", a tap on area 1 does
	/// nothing.
	/// </summary>
	string beerType = "top";

	[SerializeField] AudioClip PutSound;
	[SerializeField] AudioClip ShaSound;
	[SerializeField] AudioClip BatCrashSound;
	[SerializeField] AudioClip GasagasaSound;
	[SerializeField] AudioClip RotateSound;
	[SerializeField] AudioClip ShunSound;
	[SerializeField] AudioClip SochakuSound;

	protected override void Awake(){
		base.Awake();

	}



	void Update(){

		if( isUpdateStop || Time.timeScale < 1 ){
			return;
		}

	}

	protected override void SetStageIndividual(){

		stageWidth = 14.4f;

		HintManager.SetHintContentButtonPos( 3 );

		base.SetStageIndividual();


		CatAnimator = CatObj.GetComponent<Animator>();
		GirlAnimator = GirlObj.GetComponent<Animator>();
		ObachanAnimator = ObachanObj.GetComponent<Animator>();
		SpRendBlockHibi = Action3_BlockHibiObj.GetComponent<SpriteRenderer>();
		BlockHibiColl = Action3_BlockHibiObj.GetComponent<BoxCollider2D>();
		SpRendBeerBox = BeerBoxObj.GetComponent<SpriteRenderer>();

		// Captured once here so that Tiptoe can put the girl back after moving her to
		// girl_tiptoe_pos.
		girl_def_pos = GirlObj.transform.localPosition;

		SpHibiOpen = Resources.Load<Sprite>( "Stage/" + stageName + "/WallHibi" );
		SpBeerBox = Resources.Load<Sprite>( "Stage/" + stageName + "/BeerBox_Kara" );
		SpBeerBoxMask = Resources.Load<Sprite>( "Stage/" + stageName + "/BeerBox_Mask" );
		SpBeerBoxUra = Resources.Load<Sprite>( "Stage/" + stageName + "/BeerBox_Ura" );

	}

	protected override void SetStageIndividualMissionAfter(){


	}



	/// <summary>
	/// Runs when the cat receives its second accessory. Callers turn touch off first, and touch
	/// comes back only after 1s plus 2s, when the girl reaches the state WalkGirl and StartAction
	/// check as "Girl@NininbaoriIdle".
	/// </summary>
	void SetNininbaori(){

		CatAnimator.SetInteger ("type", CAT_IDLE_GLASS_MASK);

		Sequence seq = DOTween.Sequence();
		seq.AppendInterval( 1f );
		seq.AppendCallback(()=>{

			CatObj.SetActive( false );
			GirlAnimator.SetInteger ("type", GIRL_SET_NININBAORI);

			Sequence seq2 = DOTween.Sequence();
			seq2.AppendInterval( 2f );
			seq2.AppendCallback(()=>{
				GirlAnimator.SetInteger ("type", GIRL_IDLE_NININBAORI );
				UtilTouch.isEnabled = true;
			});

		});


	}

	/// <summary>
	/// With the girl in "Girl@NininbaoriIdle", she walks to girl_finish_walk for 8s and the stage
	/// succeeds. Otherwise both characters walk for 3s, the third character starts at 2.6s and
	/// arrives at 3.0s, and the stage fails 2s later.
	/// </summary>
	void WalkGirl(){

		ObachanAnimator.SetInteger ("type", OBACHAN_GIRARI );
		// Stays GIRL_ASE when the girl is in none of the three accessory idle states checked
		// below.
		int girlAseAnimType = GIRL_ASE;


		GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo ( 0 );

		if( GirlAnimatorStateInfo.IsName ( "Girl@NininbaoriIdle")){


			GirlAnimator.SetInteger ("type", GIRL_WALK_NININBAORI);
			GirlObj.transform.DOLocalMove( girl_finish_walk, 8f )
				.OnComplete(() => {

					SuccessGameManager.DoSuccess( 2 );

				});

		}else{



			CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo ( 0 );

			if( CatAnimatorStateInfo.IsName ( "Cat@IdleMask" ) ){
				CatAnimator.SetInteger ("type", CAT_WALK_MASK);

			}else if( CatAnimatorStateInfo.IsName ( "Cat@IdleGlass" ) ){
				CatAnimator.SetInteger ("type", CAT_WALK_GLASS);

			}else{
				CatAnimator.SetInteger ("type", CAT_WALK);

			}


			// Each walk variant is paired with the matching end state, so the accessories she
			// wears are still shown when she stops.
			if( GirlAnimatorStateInfo.IsName ( "Girl@IdleGlassMask" ) ){
				GirlAnimator.SetInteger ("type", GIRL_WALK_GLASS_MASK);
				girlAseAnimType = GIRL_GLASS_MASK_ASE;
			}else if( GirlAnimatorStateInfo.IsName ( "Girl@IdleMask" ) ){
				GirlAnimator.SetInteger ("type", GIRL_WALK_MASK);
				girlAseAnimType = GIRL_MASK_ASE;
			}else if( GirlAnimatorStateInfo.IsName ( "Girl@IdleGlass" ) ){
				GirlAnimator.SetInteger ("type", GIRL_WALK_GLASS);
				girlAseAnimType = GIRL_GLASS_ASE;
			}else{
				GirlAnimator.SetInteger ("type", GIRL_WALK);
			}

			CatObj.transform.DOLocalMove( cat_way_walk, 3f );
			GirlObj.transform.DOLocalMove( girl_way_walk, 3f );

			Sequence seq = DOTween.Sequence();
			seq.AppendInterval( 2.6f );
			seq.AppendCallback(()=>{


				ObachanAnimator.SetInteger ("type", OBACHAN_WALK );
				ObachanObj.transform.DOLocalMove( obachan_finish_pos, 0.4f )
					.OnComplete(() => {

						CatAnimator.SetInteger ("type", CAT_GAAN );
						GirlAnimator.SetInteger ("type", girlAseAnimType );
						ObachanAnimator.SetInteger ("type", OBACHAN_PECHAKUCHA);


						SoundPechakuchaObj.SetActive( true );
						SmileLineObj.SetActive( true );

						Sequence seq1 = DOTween.Sequence();
						seq1.AppendInterval( 2f );
						seq1.AppendCallback(()=>{
							FailedGameManager.DoFailed( 1 );
						});

					});

					// Runs inside the 2.6s callback but outside OnComplete, so the sound starts
					// with the move rather than at arrival.
					PlaySound.Play( ShunSound );

			});

		}


		// Transform.Find returns null when the path is absent, and .gameObject would then throw,
		// so the parent must contain "SlideButton/SlideRightButton".
		GameObject RightButtonParent = transform.parent.gameObject;
		GameObject RightBtn = RightButtonParent.transform.Find ("SlideButton/SlideRightButton").gameObject;
		RightBtn.SetActive ( false );

		// DOMove moves in world space, unlike the DOLocalMove calls used for the characters.
		gameObject.transform.DOMove(new Vector2 (-7.2f, 0f), 3f ).OnComplete( ()=>{

		});

	}


	/// <summary>
	/// The girl is placed at girl_tiptoe_pos at once, the sunglass object drifts (+0.2, +0.2) over
	/// 2.4s and then hides, and at 2.6s the girl returns with item 5 granted.
	/// </summary>
	void Tiptoe(){

		GirlObj.transform.localPosition = girl_tiptoe_pos;


		int girlAnimType = GIRL_IDLE;

		// Read before GIRL_TIPTOE is set, so it reflects her appearance before tiptoeing. Only the
		// mask idle is restored; any other state returns to GIRL_IDLE.
		GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo ( 0 );
		if( GirlAnimatorStateInfo.IsName ( "Girl@IdleMask" ) ){
			girlAnimType  = GIRL_IDLE_MASK;
		}

		GirlAnimator.SetInteger ("type", GIRL_TIPTOE );

		Sequence seq = DOTween.Sequence();
		seq.AppendInterval( 2.6f );
		seq.AppendCallback(()=>{
			GirlObj.transform.localPosition = girl_def_pos;
			GirlAnimator.SetInteger ("type", girlAnimType );
			int val = 5;
			ItemDialogManager.OpenDialog( val );
			ItemsManager.SetItem( val );
			PlaySound.Play( GetItemSound );

		});


		SunGlassObj.transform.DOLocalMove ( new Vector3 (SunGlassObj.transform.localPosition.x + 0.2f, SunGlassObj.transform.localPosition.y + 0.2f, SunGlassObj.transform.localPosition.z), 2.4f )
			.OnComplete ( ()=>{
				SunGlassObj.SetActive( false );
			} );


		//ガサガサ音
		PlaySound.Play( GasagasaSound );

	}


	/// <summary>
	/// Timeline from the call: the nudge starts at 1s with the wall sprite swap and sounds, the
	/// third character moves at 2s and arrives at 2.4s, and DoFailed(1) fires at 3.4s.
	/// </summary>
	void CrashWall(){



		ObachanObj.transform.localPosition = obachan_angry_start_pos;
		ObachanAnimator.SetInteger ("type", OBACHAN_ANGRY );


		GirlObj.transform.localPosition = girl_crash_pos;
		GirlAnimator.SetInteger ("type", GIRL_BAT_CRASH);


		GirlObj.transform.DOLocalMove( new Vector3 ( girl_crash_pos.x + 0.4f, girl_crash_pos.y + 0.4f, girl_crash_pos.z ), 0.2f ).SetDelay( 1f )
			.OnStart (() => {

			SpRendBlockHibi.sprite = SpHibiOpen;
			SoundDogyaObj.SetActive( true );

			// DOPunchScale with punch (1,1), 0.8s duration, vibrato 10 and elasticity 1, after
			// which the object is hidden again.
			SoundDogyaObj.transform.DOPunchScale(new  Vector3(1f, 1f), 0.8f, 10, 1f ).OnComplete ( ()=> {
				SoundDogyaObj.SetActive( false );

			});

			Sequence seq = DOTween.Sequence();
			seq.AppendInterval( 1f );
			seq.AppendCallback(()=>{


				ObachanObj.transform.DOLocalMove( obachan_angry_finish_pos, 0.4f )
					.OnComplete(() => {


						CatAnimator.SetInteger ("type", CAT_GAAN );

						Sequence seq2 = DOTween.Sequence();
						seq2.AppendInterval( 1f );
						seq2.AppendCallback(()=>{
							FailedGameManager.DoFailed( 1 );
						});

					});

			});

			PlaySound.Play( BatCrashSound );

		});

	}


	/// <summary>
	/// param[0] is the area number. A tap passes only that value, while an item use also passes the
	/// slot index and item value, so callers must send one value or three, since two would index
	/// past the end at param[2].
	/// </summary>
	public override void StartAction( params int[] param ){

		int cur_val = param[ 0 ];

		int? _sub_cur_val = null;
		int? _set_val = null;

		if( 1 < param.Length ){
			_sub_cur_val = param[ 1 ];
			_set_val = param[ 2 ];
		}

		if( _set_val == null ){

			if( cur_val == 1 ){

				if( beerType == "top" ){


					// The first take adds 6, 7 and 8 to ItemHistoryList. After that, Contains(6)
					// is true and a take only plays ShaSound.
					int val = 6;


					if( !ItemHistoryList.Contains( val ) ){
						ItemDialogManager.OpenDialog( val );
						ItemHistoryList.Add( val );
						ItemHistoryList.Add( 7 );
						ItemHistoryList.Add( 8 );
						PlaySound.Play( GetItemSound );

					}else{

						PlaySound.Play( ShaSound );

					}

					ItemsManager.SetItem( val );

					SpRendBeerBox.enabled = false;
					Action5_SunGlassAreaObj.SetActive( false );

					beerType = "non";

				}else if( beerType == "bottom" ){

					// Hands out 8 unless the mask has already been taken, in which case it hands
					// out 7. For example, after the area 8 combine sets isMaskGet, the box gives
					// 7.
					int val = 8;

					if(isMaskGet){
						val = 7;
					}

					ItemsManager.SetItem( val );

					SpRendBeerBox.enabled = false;
					Action5_SunGlassAreaObj.SetActive( false );

					beerType = "non";


					PlaySound.Play( ShaSound );

				}

			}else if( cur_val == 7 ){

				// Rotates the viewed item in place. A 6 becomes 7 if the mask was taken and 8 if
				// not, and any other value becomes 6 (so a viewed 8 becomes 6). The new item keeps
				// the old slot's x position before the old object is destroyed.
				GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + selectedViewItemIndex ).gameObject;
				HaveItem _HaveItem = ItemObj.GetComponent<HaveItem>();


				int set_item_num = 6;

				if( _HaveItem.ItemVal == 6 ){

					if(isMaskGet){
						set_item_num = 7;
					}else{
						set_item_num = 8;
					}
				}

				int index = ItemsManager.SetItem( set_item_num, (int)ItemObj.transform.localPosition.x  );
				Destroy( ItemObj );

				OpenViewItem( index, set_item_num );
				PlaySound.Play( RotateSound );

			}else if( cur_val == 2 ){

				Action2_GomiObj.SetActive( false );

				int val = 1;
				ItemDialogManager.OpenDialog( val );
				ItemsManager.SetItem( val );

				PlaySound.Play( GetItemSound );

			}else if( cur_val == 4 ){


				// Swaps the item shown in the view, at slot selectedViewItemIndex, for item 2 in
				// the same x position.
				GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + selectedViewItemIndex ).gameObject;
				int val = 2;
				int index = ItemsManager.SetItem( val, (int)ItemObj.transform.localPosition.x  );
				Destroy( ItemObj );

				OpenViewItem( index, val );
				PlaySound.Play( GetItemSound );


 			}else if( cur_val == 8 ){



				// Reached from the mask area, which SetActionInView positions only for item 8.
				// Item 4 is added as a new item and the viewed item is replaced by 7, so the box
				// then reads as maskless.
				isMaskGet = true;

				int set_item_num = 4;

				ItemsManager.SetItem( set_item_num );


				int val = 7;

				GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + selectedViewItemIndex ).gameObject;
				int index = ItemsManager.SetItem( val, (int)ItemObj.transform.localPosition.x  );
				OpenViewItem( index, val );


				ItemDialogManager.OpenDialog( set_item_num );

				Destroy( ItemObj );
				PlaySound.Play( GetItemSound );





			}else if( cur_val == 10 ){

				// Touch stays off from here, because every WalkGirl path ends in success or
				// failure.
				UtilTouch.isEnabled = false;

				Action10_WalkButtonObj.SetActive (false);
				WalkGirl();

				PlaySound.Play( ClickSound );

			}else if( cur_val == 20 ){

				// Returns the cat's worn accessory to the inventory (4 for the mask, 5 for the
				// glass) before resetting it to CAT_IDLE.
				CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo ( 0 );

				if( CatAnimatorStateInfo.IsName ( "Cat@IdleMask" ) ){
					ItemsManager.SetItem( 4 );
				}

				if( CatAnimatorStateInfo.IsName ( "Cat@IdleGlass" ) ){
					ItemsManager.SetItem( 5 );
				}

				CatAnimator.SetInteger ("type", CAT_IDLE);

				PlaySound.Play( ShaSound );


			}else if( cur_val == 21 ){

				// For the girl wearing both accessories, items 4 and 5 are both returned.
				GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo ( 0 );

				if( GirlAnimatorStateInfo.IsName ( "Girl@IdleMask" )  ){
					
					ItemsManager.SetItem( 4 );

				}else if( GirlAnimatorStateInfo.IsName ( "Girl@IdleGlass" ) ){
					
					ItemsManager.SetItem( 5 );

				}else if( GirlAnimatorStateInfo.IsName ( "Girl@IdleGlassMask" ) ){
					
					ItemsManager.SetItem( 4 );
					ItemsManager.SetItem( 5 );
					
				}

				GirlAnimator.SetInteger ("type", GIRL_IDLE);

				PlaySound.Play( ShaSound );

			}


		}else{


			// Item-use branch: _set_val is the item value and _sub_cur_val is the slot whose
			// object gets consumed.
			if( cur_val == 3 ){

				if( _set_val == 2 ){

					GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo ( 0 );
					// The crash is skipped in the NininbaoriIdle state. The wall collider is
					// turned off so the crash cannot be started a second time.
					if( !GirlAnimatorStateInfo.IsName ( "Girl@NininbaoriIdle" ) ){
						UtilTouch.isEnabled = false;
						BlockHibiColl.enabled = false;
						CrashWall();
					}

				}

			}else if( cur_val == 1 ){


				// Item 6 shows the empty box sprite. Items 7 and 8 show their own sprites and turn
				// the sunglass area back on, which the area 1 take had hidden.
				if( _set_val == 6 ){
					beerType = "top";
					GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + _sub_cur_val ).gameObject;
					SlideLeftItem( ItemObj );
					Destroy( ItemObj );
					SpRendBeerBox.sprite = SpBeerBox;
					SpRendBeerBox.enabled = true;

					PlaySound.Play( PutSound );

				}else if(_set_val == 7 || _set_val == 8){
					beerType = "bottom";
					GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + _sub_cur_val ).gameObject;
					SlideLeftItem( ItemObj );
					Destroy( ItemObj );

					if(_set_val == 7){
						SpRendBeerBox.sprite = SpBeerBoxUra;
					}else if(_set_val == 8){
						SpRendBeerBox.sprite = SpBeerBoxMask;
					}

					SpRendBeerBox.enabled = true;
					Action5_SunGlassAreaObj.SetActive( true );

					PlaySound.Play( PutSound );



				}

			}else if( cur_val == 5 ){

				if( _set_val == 2 ){

					// isGrassGet is set before Tiptoe starts, so a second use of item 2 on area 5
					// does nothing.
					if(!isGrassGet){
						UtilTouch.isEnabled = false;
						isGrassGet = true;
						Tiptoe();
					}
				}

			}else if( cur_val == 20 ){ //CATの顔

				// On a bare cat the mask is put on, and on a cat wearing the glass it starts
				// SetNininbaori. The item is removed from its slot whichever state the cat is in.
				if( _set_val == 4 ){

					CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo ( 0 );

					if( CatAnimatorStateInfo.IsName ( "Cat@Idle" ) ){
						CatAnimator.SetInteger ("type", CAT_IDLE_MASK);
					}
					if( CatAnimatorStateInfo.IsName ( "Cat@IdleGlass" ) ){
						UtilTouch.isEnabled = false;
						SetNininbaori();
					}

					GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + _sub_cur_val ).gameObject;
					SlideLeftItem( ItemObj );
					Destroy( ItemObj );

					PlaySound.Play( SochakuSound );



				}

				// This mirrors the mask case: on a bare cat the glass is put on, and on a masked
				// cat it starts SetNininbaori.
				if( _set_val == 5 ){

					CatAnimatorStateInfo = CatAnimator.GetCurrentAnimatorStateInfo ( 0 );

					if( CatAnimatorStateInfo.IsName ( "Cat@Idle" ) ){
						CatAnimator.SetInteger ("type", CAT_IDLE_GLASS);
					}

					if( CatAnimatorStateInfo.IsName ( "Cat@IdleMask" ) ){
						UtilTouch.isEnabled = false;
						SetNininbaori();
					}



					GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + _sub_cur_val ).gameObject;
					SlideLeftItem( ItemObj );
					Destroy( ItemObj );

					PlaySound.Play( SochakuSound );



				}

			}else if( cur_val == 21 ){ //GIRL の顔


				// The girl's base state is checked as "Girl@IdleOut". With the glass already on,
				// adding the mask moves her to GIRL_IDLE_GLASS_MASK.
				if( _set_val == 4 ){

					
					GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo ( 0 );
				

					if( GirlAnimatorStateInfo.IsName ( "Girl@IdleOut" ) ){
						GirlAnimator.SetInteger ("type", GIRL_IDLE_MASK);
					}

					if( GirlAnimatorStateInfo.IsName ( "Girl@IdleGlass" ) ){
						GirlAnimator.SetInteger ("type", GIRL_IDLE_GLASS_MASK);
					}
						
		

					GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + _sub_cur_val ).gameObject;
					SlideLeftItem( ItemObj );
					Destroy( ItemObj );

					PlaySound.Play( SochakuSound );



				}


				// From "Girl@IdleOut" the glass alone is put on, and from "Girl@IdleMask" both are
				// shown. In any other state the item is still consumed.
				if( _set_val == 5 ){

					GirlAnimatorStateInfo = GirlAnimator.GetCurrentAnimatorStateInfo ( 0 );
					

					if( GirlAnimatorStateInfo.IsName ( "Girl@IdleOut" ) ){
						GirlAnimator.SetInteger ("type", GIRL_IDLE_GLASS);
					}

					if( GirlAnimatorStateInfo.IsName ( "Girl@IdleMask" ) ){
						GirlAnimator.SetInteger ("type", GIRL_IDLE_GLASS_MASK);
					}
						

					GameObject ItemObj = ItemsObj.transform.Find( "HaveItem" + _sub_cur_val ).gameObject;
					SlideLeftItem( ItemObj );
					Destroy( ItemObj );

					PlaySound.Play( SochakuSound );



				}


			}


		}

	}


		/// <summary>
		/// All in-view areas are hidden first. Item value 1 shows the bat area, 6 and 7 show the
		/// box area, 8 shows both the box and mask areas, and any other value shows none. The
		/// stored index is what the area 4, 7 and 8 branches of StartAction look up.
		/// </summary>
		protected override void SetActionInView( int ItemIndex, int ItemVal ){

		HideActionInView();

		switch (ItemVal) {


		case 1:
			ActionInView4_GetBatAreaObj.GetComponent<ActionInViewManager>().SetPosition();
			break;

		case 6:
			ActionInView7_BeerBoxAreaObj.GetComponent<ActionInViewManager>().SetPosition();
			break;

		case 7:
			ActionInView7_BeerBoxAreaObj.GetComponent<ActionInViewManager>().SetPosition();
			break;

		case 8:
			ActionInView7_BeerBoxAreaObj.GetComponent<ActionInViewManager>().SetPosition();
			ActionInView8_MaskAreaObj.GetComponent<ActionInViewManager>().SetPosition();
			break;


		}

		selectedViewItemIndex = ItemIndex;

	}





}
